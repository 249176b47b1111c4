namespace MelriRia
{
	/// <summary>
	/// A cell the wild dragon burnt into a wild (or a build-up cell), with what it showed before; the view binds symbol.
	/// </summary>
	public class WildDragonSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public string origItemIdentifier;
		public int origSymbolIdentifier;
		public bool isBuildUp;
		public Symbol symbol;

		public WildDragonSideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier, bool isBuildUp)
		{
			this.origItemIdentifier = origItemIdentifier;
			this.origSymbolIdentifier = origSymbolIdentifier;
			this.isBuildUp = isBuildUp;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.WILD_DRAGON_EXPERIENCE; } }
	}
}
