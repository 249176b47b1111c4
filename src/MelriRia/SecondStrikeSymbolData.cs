namespace MelriRia
{
	/// <summary>
	/// A cell the second strike turned into the winning symbol, with what it showed before; the view
	/// binds symbol.
	/// </summary>
	public class SecondStrikeSymbolData : ISideExperienceSymbolData
	{
		public int column;
		public int row;
		public string originalItemIdentifier;
		public int originalSymbolIdentifier;
		public Symbol symbol;

		public SecondStrikeSymbolData(int column, int row, string originalItemIdentifier, int originalSymbolIdentifier)
		{
			this.column = column;
			this.row = row;
			this.originalItemIdentifier = originalItemIdentifier;
			this.originalSymbolIdentifier = originalSymbolIdentifier;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.SECOND_STRIKE_DATA; } }
	}
}
