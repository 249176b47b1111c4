/*
 * Serializable flag for whether a bet multiplier applies, and its value.
 */
namespace MelriRia
{
	[System.Serializable]
	public struct QuickHitJackpotBetMultiplierConfig
	{
		public bool hasBetMultiplier;
		public int betMultiplier;
	}
}
