/*
 * Holds the weighted multipliers of the wild multiplier side experience and replaces them with a
 * server JSON entry of its own type. OddService hands Parse each side-experience entry whose
 * "type" matches getOddsUniqueName.
 */
namespace MelriRia
{
	/// <summary>
	/// Server odds for the wild multiplier (type WILD_MULTIPLIER_EXPERIENCE): the arrays
	/// "multiplierValues" and "multiplierWeights", of equal length, replace the configured weighted
	/// multipliers.
	/// </summary>
	public class WildMultiplierSideExperienceOdds : ISideExperienceOdds
	{
		public WildMultiplierSideExperienceOdds(WeightedValue[] multiplierValues)
		{
			// A null argument becomes an empty array, so readers never get null.
			this.multiplierValues = multiplierValues ?? new WeightedValue[0];
		}

		public WeightedValue[] multiplierValues { get; private set; }

		public void Parse(JSONObject jsonObject)
		{
			if (!jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) || jsonObject.GetField("type").str != getOddsUniqueName()) { return; }
			if (!jsonObject.hasFieldOfType("multiplierValues", JSONObject.Type.ARRAY) || !jsonObject.hasFieldOfType("multiplierWeights", JSONObject.Type.ARRAY)) { return; }
			JSONObject values = jsonObject.GetField("multiplierValues");
			JSONObject weights = jsonObject.GetField("multiplierWeights");
			// An empty pair, or arrays of different lengths, logs an error and keeps the previous
			// multipliers.
			if (values.Count == 0 || values.Count != weights.Count)
			{
				LogManager.sharedManager.LogError("Could Not Parse Wild Multiplier Odds!");
				return;
			}
			WeightedValue[] parsed = new WeightedValue[values.Count];
			for (int i = 0; i < parsed.Length; i++)
			{
				// Numbers are truncated to int; values [2, 3] with weights [70, 30] give (2, 70)
				// and (3, 30).
				parsed[i] = new WeightedValue { value = (int)values[i].n, weight = (int)weights[i].n };
			}
			multiplierValues = parsed;
		}

		public string getOddsUniqueName() { return SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE.ToString(); }
		public SideExperienceDataType getDataType() { return SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE; }
		public string getOddsIdentifier() { return null; }
	}
}
