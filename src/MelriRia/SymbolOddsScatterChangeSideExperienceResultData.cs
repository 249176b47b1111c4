namespace MelriRia
{
	/// <summary>
	/// The symbol a scatter picked (counted from 1) and the odds it gets during the free spins.
	/// </summary>
	public class SymbolOddsScatterChangeSideExperienceResultData : ISideExperienceResultData
	{
		public int ChosenSymbol { get; set; }
		public int OddsIncreaseForChosenSymbol { get; set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE; } }
	}
}
