namespace MelriRia
{
	public class WildExpandedSideExperienceResultData : ISideExperienceResultData
	{
		public SideExperienceDataType type { get { return SideExperienceDataType.EXPANDED_WILD_EXPERIENCE; } }
	}
}
