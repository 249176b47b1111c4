/*
 * The constructor takes its values from the machine settings, and Parse replaces them only as a
 * whole pair. drawNumber reads whichever pair of arrays is current each time it is called.
 */
namespace MelriRia
{
	/// <summary>
	/// The free-spin counts a scatter may draw and their weights (paired by index); machine values
	/// until the server sends {"type":"FREE_SPIN_NUMBER_GENERATOR", "numbers":[...], "oddsPerNumber":[...]}.
	/// </summary>
	public class FreeSpinNumberGeneratorOdds : ISideExperienceOdds
	{
		public int[] numbers { get; private set; }
		public int[] oddsPerNumber { get; private set; }

		public FreeSpinNumberGeneratorOdds(FreeSpinNumberGeneratorValues values)
		{
			numbers = values.Numbers ?? new int[0];
			oddsPerNumber = values.OddsPerNumber ?? new int[0];
		}

		public void Parse(JSONObject jsonObject)
		{
			if (!jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) || jsonObject.GetField("type").str != getOddsUniqueName())
			{
				return;
			}
			// Both arrays must exist and match in length; otherwise the error is logged and the
			// earlier values stay.
			if (!jsonObject.hasFieldOfType("numbers", JSONObject.Type.ARRAY) || !jsonObject.hasFieldOfType("oddsPerNumber", JSONObject.Type.ARRAY)
				|| jsonObject.GetField("numbers").Count != jsonObject.GetField("oddsPerNumber").Count)
			{
				LogManager.sharedManager.LogError("Could Not Parse Free Spin Number Generator Odds!");
				return;
			}
			JSONObject numberList = jsonObject.GetField("numbers");
			JSONObject oddsList = jsonObject.GetField("oddsPerNumber");
			numbers = new int[numberList.Count];
			oddsPerNumber = new int[numberList.Count];
			for (int i = 0; i < numbers.Length; i++)
			{
				// Values are cast to int, so 2.7 becomes 2.
				numbers[i] = (int)numberList[i].n;
				oddsPerNumber[i] = (int)oddsList[i].n;
			}
		}

		// A count drawn by the weights; 0 when there is none to draw.
		public int drawNumber()
		{
			// The machine values never pass through Parse and can differ in length, so the pairing
			// is checked here too.
			if (numbers.Length == 0 || oddsPerNumber.Length != numbers.Length)
			{
				return 0;
			}
			int index = Tools.getRandomIndexFromWeightsArray(oddsPerNumber);
			// A negative index from the weights helper gives 0 instead of a count.
			return index < 0 ? 0 : numbers[index];
		}

		public string getOddsUniqueName() { return SideExperienceDataType.FREE_SPIN_NUMBER_GENERATOR.ToString(); }
		public SideExperienceDataType getDataType() { return SideExperienceDataType.FREE_SPIN_NUMBER_GENERATOR; }
		public string getOddsIdentifier() { return null; }
	}
}
