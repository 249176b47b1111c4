namespace MelriRia
{
	/// <summary>
	/// A cell the genie turned wild, with what it showed before; the view binds symbol.
	/// </summary>
	public class GenieSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public string origItemIdentifier;
		public int origSymbolIdentifier;
		public Symbol symbol;

		public GenieSideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier)
		{
			this.origItemIdentifier = origItemIdentifier;
			this.origSymbolIdentifier = origSymbolIdentifier;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.GENIE_SIDE_EXPERIENCE; } }
	}
}
