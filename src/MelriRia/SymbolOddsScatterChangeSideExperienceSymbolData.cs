namespace MelriRia
{
	/// <summary>
	/// Put on each reel's first cell during the free spins so the reel strip shows more of the chosen
	/// symbol (an OddsData.SYMBOLS value).
	/// </summary>
	public class SymbolOddsScatterChangeSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public int ChosenSymbol { get; private set; }
		public int OddsIncreaseForSymbol { get; private set; }

		public SymbolOddsScatterChangeSideExperienceSymbolData(int chosenSymbol, int oddsIncreaseForSymbol)
		{
			ChosenSymbol = chosenSymbol;
			OddsIncreaseForSymbol = oddsIncreaseForSymbol;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE; } }
	}
}
