/*
 * Starts from the machine's side-experience configuration and lets Parse overwrite single values,
 * so any field missing from the JSON keeps its configured or previously parsed value.
 * MatchAnySideExperience reads these properties on each spin.
 */
namespace MelriRia
{
	/// <summary>
	/// Server odds for match any (type MATCH_ANY_EXPERIENCE); each field present ("loseOdds",
	/// "wildOdds", "genieOdds", "genieCooldown", "wildsWeights") overrides the configured value.
	/// </summary>
	public class MatchAnySideExperienceOdds : ISideExperienceOdds
	{
		public MatchAnySideExperienceOdds(SideExperiencesConfiguration configuration)
		{
			loseOdds = configuration.matchAnyLoseOdds;
			wildOdds = configuration.matchAnyWildOdds;
			genieOdds = configuration.matchAnyGenieOdds;
			genieCooldown = configuration.matchAnyGenieCooldown;
			// A null weights array becomes {1}, so both a regular and a special event turn at most
			// one cell.
			wildsWeights = configuration.matchAnyWildsWeights ?? new int[] { 1 };
		}

		public float loseOdds { get; private set; }
		public float wildOdds { get; private set; }
		public float genieOdds { get; private set; }
		public int genieCooldown { get; private set; }
		public int[] wildsWeights { get; private set; }

		public void Parse(JSONObject jsonObject)
		{
			// Objects of any other type are skipped entirely.
			if (!jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) || jsonObject.GetField("type").str != getOddsUniqueName()) { return; }
			if (jsonObject.hasFieldOfType("loseOdds", JSONObject.Type.NUMBER)) { loseOdds = jsonObject.GetField("loseOdds").f; }
			if (jsonObject.hasFieldOfType("wildOdds", JSONObject.Type.NUMBER)) { wildOdds = jsonObject.GetField("wildOdds").f; }
			if (jsonObject.hasFieldOfType("genieOdds", JSONObject.Type.NUMBER)) { genieOdds = jsonObject.GetField("genieOdds").f; }
			// The number is cast to int, which drops any fraction.
			if (jsonObject.hasFieldOfType("genieCooldown", JSONObject.Type.NUMBER)) { genieCooldown = (int)jsonObject.GetField("genieCooldown").n; }
			// An empty array is ignored, so parsing never leaves the weights empty; each entry is
			// cast to int.
			if (jsonObject.hasFieldOfType("wildsWeights", JSONObject.Type.ARRAY) && jsonObject.GetField("wildsWeights").Count > 0)
			{
				JSONObject weights = jsonObject.GetField("wildsWeights");
				wildsWeights = new int[weights.Count];
				for (int i = 0; i < wildsWeights.Length; i++) { wildsWeights[i] = (int)weights[i].n; }
			}
		}

		public string getOddsUniqueName() { return SideExperienceDataType.MATCH_ANY_EXPERIENCE.ToString(); }
		public SideExperienceDataType getDataType() { return SideExperienceDataType.MATCH_ANY_EXPERIENCE; }
		public string getOddsIdentifier() { return null; }
	}
}
