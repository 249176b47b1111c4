/*
 * Serializable jackpot settings: type, match count, initial value, rise per tick, minimum bet.
 */
namespace MelriRia
{
	[System.Serializable]
	public struct ProgressiveJackpotParams
	{
		public eJackpotType jackpotType;
		public int numOfMatches;
		public int initialJackpot;
		public int jackpotRisePerTick;
		public int minimumBet;
	}
}
