namespace MelriRia
{
	/// <summary>
	/// A cell of a column an expanding wild covered, with what it showed before; isMiddle marks the column's middle cell.
	/// </summary>
	public class WildExpandedSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public string origItemIdentifier;
		public int origSymbolIdentifier;
		public bool isMiddle;
		public int column;
		public Symbol symbol;
		public Reel reel;

		public WildExpandedSideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier, bool isMiddle, int column)
		{
			this.origItemIdentifier = origItemIdentifier;
			this.origSymbolIdentifier = origSymbolIdentifier;
			this.isMiddle = isMiddle;
			this.column = column;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.EXPANDED_WILD_EXPERIENCE; } }
	}
}
