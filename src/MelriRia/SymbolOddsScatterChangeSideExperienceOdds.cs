namespace MelriRia
{
	/// <summary>
	/// Weights of the symbols a scatter may pick (index i is symbol i) and the odds the picked symbol
	/// gets during the free spins; machine values until the server sends
	/// {"type":"SYMBOL_ODDS_SCATTER_CHANGE", "oddsPerSymbol":[...], "oddsIncreaseForChosenSymbol":n}.
	/// </summary>
	public class SymbolOddsScatterChangeSideExperienceOdds : ISideExperienceOdds
	{
		public int[] oddsPerSymbol { get; private set; }
		public float oddsIncreaseForChosenSymbol { get; private set; }

		public SymbolOddsScatterChangeSideExperienceOdds(MachineSettings machineSettings)
		{
			SymbolOddsScatterChangeValues values = machineSettings.data.sideExperiencesConfiguration.symbolOddsScatterChangeValues;
			oddsPerSymbol = values.OddsPerSymbols ?? new int[0];
			oddsIncreaseForChosenSymbol = values.OddsIncreaseForChosenSymbol;
		}

		public void Parse(JSONObject jsonObject)
		{
			if (!jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) || jsonObject.GetField("type").str != getOddsUniqueName())
			{
				return;
			}
			if (jsonObject.hasFieldOfType("oddsPerSymbol", JSONObject.Type.ARRAY) && jsonObject.GetField("oddsPerSymbol").Count > 0)
			{
				JSONObject list = jsonObject.GetField("oddsPerSymbol");
				oddsPerSymbol = new int[list.Count];
				for (int i = 0; i < list.Count; i++)
				{
					oddsPerSymbol[i] = (int)list[i].n;
				}
			}
			if (jsonObject.hasFieldOfType("oddsIncreaseForChosenSymbol", JSONObject.Type.NUMBER))
			{
				oddsIncreaseForChosenSymbol = jsonObject.GetField("oddsIncreaseForChosenSymbol").f;
			}
		}

		public string getOddsUniqueName() { return SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE.ToString(); }
		public SideExperienceDataType getDataType() { return SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE; }
		public string getOddsIdentifier() { return null; }
	}
}
