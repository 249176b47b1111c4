/*
 * Holds the five wild dragon probabilities, seeded from WildDragonValues in the constructor and
 * overwritten field by field by Parse. WildDragonSideExperience reads the free-spin display and
 * replace odds in free spins and the other pair otherwise; it reads the build-up odds on any spin.
 */
namespace MelriRia
{
	/// <summary>
	/// Server odds for the wild dragon (type WILD_DRAGON_EXPERIENCE); each field present overrides the
	/// machine's configured WildDragonValues.
	/// </summary>
	public class WildDragonSideExperienceOdds : ISideExperienceOdds
	{
		public WildDragonSideExperienceOdds(WildDragonValues values)
		{
			symbolReplaceOdds = values.SymbolReplaceOdds;
			freeSpinSymbolReplaceOdds = values.FreeSpinSymbolReplaceOdds;
			buildupDisplayOdds = values.BuildupDisplayOdds;
			experienceDisplayOdds = values.ExperienceDisplayOdds;
			freeSpinExperienceDisplayOdds = values.FreeSpinExperienceDisplayOdds;
		}

		public float symbolReplaceOdds { get; private set; }
		public float freeSpinSymbolReplaceOdds { get; private set; }
		public float buildupDisplayOdds { get; private set; }
		public float experienceDisplayOdds { get; private set; }
		public float freeSpinExperienceDisplayOdds { get; private set; }

		public void Parse(JSONObject jsonObject)
		{
			// An object without a string type, or with a type other than WILD_DRAGON_EXPERIENCE,
			// is ignored and changes nothing.
			if (!jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) || jsonObject.GetField("type").str != getOddsUniqueName()) { return; }
			symbolReplaceOdds = read(jsonObject, "symbolReplaceOdds", symbolReplaceOdds);
			freeSpinSymbolReplaceOdds = read(jsonObject, "freeSpinSymbolReplaceOdds", freeSpinSymbolReplaceOdds);
			buildupDisplayOdds = read(jsonObject, "buildupDisplayOdds", buildupDisplayOdds);
			experienceDisplayOdds = read(jsonObject, "experienceDisplayOdds", experienceDisplayOdds);
			freeSpinExperienceDisplayOdds = read(jsonObject, "freeSpinExperienceDisplayOdds", freeSpinExperienceDisplayOdds);
		}

		/// <summary>
		/// A missing or non-number field keeps the current value, so a reply with only type and
		/// buildupDisplayOdds 0.3 changes only the build-up odds. Values are not clamped: above 1
		/// always passes the Random.value checks, and 0 or below never does.
		/// </summary>
		private static float read(JSONObject jsonObject, string field, float current)
		{
			return jsonObject.hasFieldOfType(field, JSONObject.Type.NUMBER) ? jsonObject.GetField(field).f : current;
		}

		public string getOddsUniqueName() { return SideExperienceDataType.WILD_DRAGON_EXPERIENCE.ToString(); }
		public SideExperienceDataType getDataType() { return SideExperienceDataType.WILD_DRAGON_EXPERIENCE; }
		/// <summary>
		/// Returns null; Parse matches on getOddsUniqueName alone.
		/// </summary>
		public string getOddsIdentifier() { return null; }
	}
}
