namespace MelriRia
{
	/// <summary>
	/// A second strike: the symbol the board stopped on (SecondStrikeSideExperience.LOSING_SYMBOL_TYPE
	/// when it missed), the other symbols placed on the board, and the cells that turned into the
	/// winning symbol.
	/// </summary>
	public class SecondStrikeResultData : ISideExperienceResultData
	{
		public SecondStrikeResultData(int winningSymbol, int[] otherSymbols, SecondStrikeSymbolData[] symbolData)
		{
			this.winningSymbol = winningSymbol;
			this.otherSymbols = otherSymbols;
			this.symbolData = symbolData;
		}

		public int winningSymbol { get; private set; }
		public int[] otherSymbols { get; private set; }
		public SecondStrikeSymbolData[] symbolData { get; private set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.SECOND_STRIKE_DATA; } }
	}
}
