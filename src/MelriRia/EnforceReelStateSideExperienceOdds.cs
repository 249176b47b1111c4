namespace MelriRia
{
	/// <summary>
	/// Chance of a spin being enforced, spins to wait after one, and the weighted odds tables the
	/// enforced spin is drawn from; machine values until the server sends {"type":"ENFORCED_ODDS_DATA",
	/// "oddsForEnforceExperience":f, "spinsCooldown":n, "enforcedOddsIDArray":[...],
	/// "oddsIDWeightsArray":[...]}. While a spin is enforced getOddsIdentifier names its table.
	/// </summary>
	public class EnforceReelStateSideExperienceOdds : ISideExperienceOdds
	{
		public float oddsForEnforceExperience { get; private set; }
		public int spinsCooldown { get; private set; }
		public string[] enforcedOddsIDArray { get; private set; }
		public int[] oddsIDWeightsArray { get; private set; }
		public string currentOddsIdentifier;

		public EnforceReelStateSideExperienceOdds(EnforceReelStateConfiguration configuration)
		{
			oddsForEnforceExperience = configuration.oddsForEnforceExperience;
			spinsCooldown = configuration.spinsCooldown;
			enforcedOddsIDArray = configuration.enforcedOddsIDArray ?? new string[0];
			oddsIDWeightsArray = configuration.oddsIDWeightsArray ?? new int[0];
		}

		public void Parse(JSONObject jsonObject)
		{
			if (!jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) || jsonObject.GetField("type").str != getOddsUniqueName())
			{
				return;
			}
			if (jsonObject.hasFieldOfType("oddsForEnforceExperience", JSONObject.Type.NUMBER))
			{
				oddsForEnforceExperience = jsonObject.GetField("oddsForEnforceExperience").f;
			}
			if (jsonObject.hasFieldOfType("spinsCooldown", JSONObject.Type.NUMBER))
			{
				spinsCooldown = (int)jsonObject.GetField("spinsCooldown").n;
			}
			string[] ids;
			if (jsonObject.GetStringArraySafe(out ids, "enforcedOddsIDArray") && jsonObject.hasFieldOfType("oddsIDWeightsArray", JSONObject.Type.ARRAY)
				&& jsonObject.GetField("oddsIDWeightsArray").Count == ids.Length)
			{
				JSONObject weights = jsonObject.GetField("oddsIDWeightsArray");
				enforcedOddsIDArray = ids;
				oddsIDWeightsArray = new int[ids.Length];
				for (int i = 0; i < ids.Length; i++)
				{
					oddsIDWeightsArray[i] = (int)weights[i].n;
				}
			}
		}

		// One of the enforced tables by weight, or null when there is none.
		public string drawOddsIdentifier()
		{
			if (enforcedOddsIDArray.Length == 0 || oddsIDWeightsArray.Length != enforcedOddsIDArray.Length)
			{
				return null;
			}
			int index = Tools.getRandomIndexFromWeightsArray(oddsIDWeightsArray);
			return index < 0 ? null : enforcedOddsIDArray[index];
		}

		public string getOddsUniqueName() { return SideExperienceDataType.ENFORCED_ODDS_DATA.ToString(); }
		public SideExperienceDataType getDataType() { return SideExperienceDataType.ENFORCED_ODDS_DATA; }
		public string getOddsIdentifier() { return string.IsNullOrEmpty(currentOddsIdentifier) ? null : currentOddsIdentifier; }
	}
}
