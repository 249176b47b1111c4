namespace MelriRia
{
	/// <summary>
	/// Server odds for the all ways wild (type ALL_WAYS_WILD_EXPERIENCE): the chance per spin,
	/// "odds", and in free spins, "freeSpinsOdds", that a reel turns wild.
	/// </summary>
	public class AllWaysWildSideExperienceOdds : ISideExperienceOdds
	{
		public float odds { get; private set; }
		public float freeSpinsOdds { get; private set; }

		public AllWaysWildSideExperienceOdds()
		{
			odds = 0.05f;
			freeSpinsOdds = 0.25f;
		}

		public void Parse(JSONObject jsonObject)
		{
			if (!jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) || jsonObject.GetField("type").str != getOddsUniqueName()) { return; }
			if (jsonObject.hasFieldOfType("odds", JSONObject.Type.NUMBER)) { odds = jsonObject.GetField("odds").f; }
			if (jsonObject.hasFieldOfType("freeSpinsOdds", JSONObject.Type.NUMBER)) { freeSpinsOdds = jsonObject.GetField("freeSpinsOdds").f; }
		}

		public string getOddsUniqueName() { return SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE.ToString(); }
		public SideExperienceDataType getDataType() { return SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE; }
		public string getOddsIdentifier() { return null; }
	}
}
