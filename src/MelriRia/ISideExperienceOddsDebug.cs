namespace MelriRia
{
	/// <summary>
	/// Marks an odds parser whose values a debug build may replace.
	/// </summary>
	public interface ISideExperienceOddsDebug
	{
	}
}
