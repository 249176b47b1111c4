namespace MelriRia
{
	/// <summary>
	/// A target symbol cell and its multiplier; the view binds symbol and reelObject.
	/// </summary>
	public class WildMultiplierSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public int multiplier;
		public string origItemIdentifier;
		public Symbol symbol;
		public Reel reelObject;

		public WildMultiplierSideExperienceSymbolData(int multiplier, string origItemIdentifier)
		{
			this.multiplier = multiplier;
			this.origItemIdentifier = origItemIdentifier;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE; } }
	}
}
