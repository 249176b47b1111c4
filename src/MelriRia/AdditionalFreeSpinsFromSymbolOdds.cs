/*
 * Holds the table of possible extra-spin counts and their weights, starting from built-in
 * defaults. A server object of the matching type can replace that table through Parse.
 * drawFreeSpins then picks one count for each landed symbol.
 */
namespace MelriRia
{
	/// <summary>
	/// How many extra free spins a landed symbol gives: one of freeSpinsValues, drawn by
	/// freeSpinsWeights; the server may send
	/// {"type":"ADDITIONAL_FREESPINS_FROM_SYMBOL", "freeSpinsValues":[...], "freeSpinsWeights":[...]}.
	/// </summary>
	public class AdditionalFreeSpinsFromSymbolOdds : ISideExperienceOdds
	{
		public int[] freeSpinsValues { get; private set; }
		public int[] freeSpinsWeights { get; private set; }

		public AdditionalFreeSpinsFromSymbolOdds()
		{
			freeSpinsValues = new int[] { 1, 2, 3 };
			freeSpinsWeights = new int[] { 3, 2, 1 };
		}

		public void Parse(JSONObject jsonObject)
		{
			// Objects of another side-experience type are skipped quietly, and the current table
			// stays as it is.
			if (!jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) || jsonObject.GetField("type").str != getOddsUniqueName())
			{
				return;
			}
			int[] values = readInts(jsonObject, "freeSpinsValues");
			int[] weights = readInts(jsonObject, "freeSpinsWeights");
			// Both arrays are replaced together or not at all, so each weight stays paired with
			// the value at the same index. A list of 3 values with 2 weights keeps the old table
			// and logs an error.
			if (values != null && weights != null && values.Length == weights.Length && values.Length > 0)
			{
				freeSpinsValues = values;
				freeSpinsWeights = weights;
			}
			else
			{
				LogManager.sharedManager.LogError("Could Not Parse Additional Free Spins Odds!");
			}
		}

		// A value drawn by the weights; 0 when every weight is 0.
		public int drawFreeSpins()
		{
			int index = Tools.getRandomIndexFromWeightsArray(freeSpinsWeights);
			// A negative index from the weight picker is mapped to 0 spins rather than used to
			// index the values.
			return index < 0 ? 0 : freeSpinsValues[index];
		}

		private static int[] readInts(JSONObject jsonObject, string field)
		{
			if (!jsonObject.hasFieldOfType(field, JSONObject.Type.ARRAY))
			{
				return null;
			}
			JSONObject list = jsonObject.GetField(field);
			int[] values = new int[list.Count];
			for (int i = 0; i < values.Length; i++)
			{
				// The cast truncates toward zero, so a JSON number of 2.7 becomes 2.
				values[i] = (int)list[i].n;
			}
			return values;
		}

		public string getOddsUniqueName() { return SideExperienceDataType.ADDITIONAL_FREESPINS_FROM_SYMBOL.ToString(); }
		public SideExperienceDataType getDataType() { return SideExperienceDataType.ADDITIONAL_FREESPINS_FROM_SYMBOL; }
		public string getOddsIdentifier() { return null; }
	}
}
