namespace MelriRia
{
	/// <summary>
	/// Server odds for the genie (type GENIE_SIDE_EXPERIENCE): the chance per spin, "genieOdds", once
	/// "genieCooldown" spins have passed since the last genie. The defaults come to about one genie per
	/// 130 spins.
	/// </summary>
	public class GenieSideExperienceOdds : ISideExperienceOdds
	{
		public float genieOdds { get; private set; }
		public int genieCooldown { get; private set; }

		public GenieSideExperienceOdds()
		{
			genieOdds = 0.00769f;
			genieCooldown = 65;
		}

		public void Parse(JSONObject jsonObject)
		{
			if (!jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) || jsonObject.GetField("type").str != getOddsUniqueName()) { return; }
			if (jsonObject.hasFieldOfType("genieOdds", JSONObject.Type.NUMBER)) { genieOdds = jsonObject.GetField("genieOdds").f; }
			if (jsonObject.hasFieldOfType("genieCooldown", JSONObject.Type.NUMBER)) { genieCooldown = (int)jsonObject.GetField("genieCooldown").n; }
		}

		public string getOddsUniqueName() { return SideExperienceDataType.GENIE_SIDE_EXPERIENCE.ToString(); }
		public SideExperienceDataType getDataType() { return SideExperienceDataType.GENIE_SIDE_EXPERIENCE; }
		public string getOddsIdentifier() { return null; }
	}
}
