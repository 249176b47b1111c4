namespace MelriRia
{
	/// <summary>
	/// Marks a spin on which wilds expanded.
	/// </summary>
	public class WildExpandedSideExperienceResultData : ISideExperienceResultData
	{
		public SideExperienceDataType type { get { return SideExperienceDataType.EXPANDED_WILD_EXPERIENCE; } }
	}
}
