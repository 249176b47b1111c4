namespace MelriRia
{
	/// <summary>
	/// A cell holding the respin symbol: set on the spin that won the respins, held during them, and
	/// turned into symbolToTurnInto on the last one. The view binds symbol.
	/// </summary>
	public class RespinSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public int column;
		public int row;
		public string respinSymbol;
		public string symbolToTurnInto;
		public bool isTurned;
		public Symbol symbol;

		public RespinSideExperienceSymbolData(int column, int row, string respinSymbol, string symbolToTurnInto, bool isTurned)
		{
			this.column = column;
			this.row = row;
			this.respinSymbol = respinSymbol;
			this.symbolToTurnInto = symbolToTurnInto;
			this.isTurned = isTurned;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.RESPIN_EXPERIENCE; } }
	}
}
