namespace MelriRia
{
	// Marks an odds parser whose values a debug build may replace (LuckyCallOdds has SetOddsToDebug
	// and ResetOddsToOriginal); nothing in the game calls through the interface.
	public interface ISideExperienceOddsDebug
	{
	}
}
