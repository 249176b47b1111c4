namespace MelriRia
{
	/// <summary>
	/// The shared multiplier of a spin and the extra it added to the line wins.
	/// </summary>
	public class WildMultiplierSideExperienceResultData : ISideExperienceResultData
	{
		public WildMultiplierSideExperienceResultData(long sharedMultiplier, long addedWinAmount)
		{
			this.sharedMultiplier = sharedMultiplier;
			this.addedWinAmount = addedWinAmount;
		}

		public long sharedMultiplier { get; private set; }
		public long addedWinAmount { get; private set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE; } }
	}
}
