namespace MelriRia
{
	/// <summary>
	/// A cell whose symbol awarded extra free spins; the view binds Symbol and its ReelObject.
	/// </summary>
	public class AdditionalFreeSpinsSymbolDataSideExperience : ISideExperienceSymbolData
	{
		public AdditionalFreeSpinsSymbolDataSideExperience(int additionalFreeSpins)
		{
			AdditionalFreeSpins = additionalFreeSpins;
		}

		public int AdditionalFreeSpins { get; private set; }
		public Symbol Symbol { get; set; }
		public Reel ReelObject { get; set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.ADDITIONAL_FREESPINS_FROM_SYMBOL; } }
	}
}
