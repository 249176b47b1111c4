namespace MelriRia
{
	/// <summary>
	/// Share of the bet each collected symbol adds to the bar's reward, and how many symbols fill the
	/// bar; machine values until the server sends
	/// {"type":"SYMBOL_SIDE_BAR_EXPERIENCE", "totalBetModifier":f, "goal":n}.
	/// </summary>
	public class SymbolSideBarSideExperienceOdds : ISideExperienceOdds
	{
		public float totalBetModifier { get; private set; }
		public int goal { get; private set; }

		public SymbolSideBarSideExperienceOdds(SymbolSideBarConfiguration configuration)
		{
			totalBetModifier = configuration.totalBetModifier;
			goal = configuration.goal;
		}

		public void Parse(JSONObject jsonObject)
		{
			if (!jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) || jsonObject.GetField("type").str != getOddsUniqueName())
			{
				return;
			}
			if (jsonObject.hasFieldOfType("totalBetModifier", JSONObject.Type.NUMBER))
			{
				totalBetModifier = jsonObject.GetField("totalBetModifier").f;
			}
			if (jsonObject.hasFieldOfType("goal", JSONObject.Type.NUMBER) && jsonObject.GetField("goal").n > 0)
			{
				goal = (int)jsonObject.GetField("goal").n;
			}
		}

		public string getOddsUniqueName() { return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE.ToString(); }
		public SideExperienceDataType getDataType() { return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE; }
		public string getOddsIdentifier() { return null; }
	}
}
