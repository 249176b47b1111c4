namespace MelriRia
{
	[System.Serializable]
	public struct QuickHitJackpotParams
	{
		/// <summary>
		/// type of the Jackpot
		/// </summary>
		public eJackpotType jackpotType;
		/// <summary>
		/// Number of matched symbols to win this Jackpot
		/// </summary>
		public int numOfMatches;
		/// <summary>
		/// Initial value of the Jackpot -> arrives from the server 
		/// </summary>
		public int initialJackpot;
		/// <summary>
		/// How much to rise for each spin
		/// </summary>
		public int jackpotRisePerTick;
		/// <summary>
		/// Minimum bet value to play this Jackpot
		/// </summary>
		public int minimumBet;
		/// <summary>
		/// Bet multiplier for awarding the Jankpot
		/// </summary>
		public QuickHitJackpotBetMultiplierConfig QuickHitJackpotBetMultiplierConfig;
		/// <summary>
		/// Config for visual properties of the Jackpot (such as flashing)
		/// </summary>
		public QuickHitJackpotDisplayConfig QuickHitJackpotDisplayConfig;
	}
}
