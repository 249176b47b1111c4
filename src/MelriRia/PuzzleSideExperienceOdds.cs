/*
 * Holds the puzzle odds: the one-in-N chance of getting a piece and the multiplier applied to the
 * summed bets, with defaults of 10 and 0.01. Parse reads both from JSON only when its type field
 * equals PUZZLE_EXPERIENCE. If either number is missing, it logs an error and restores both
 * defaults.
 */
namespace MelriRia
{
    public class PuzzleSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
    {
        private const string TYPE_FIELD = "type";
        private const string PIECES_CHANCE_FIELD = "chanceToGetPiece";
        private const string TOTAL_BETS_MODIFIER = "totalBetModifier";
        public int chanceToGetPiece { get; private set; }
        public float totalBetModifier { get; private set; }

        private int originalChanceToGetPiece;
        private float originalTotalBetModifier;

        public PuzzleSideExperienceOdds()
        {
            LoadDefaultOdds();
        }

        private void LoadDefaultOdds()
        {
            chanceToGetPiece = 10;
            totalBetModifier = 0.01f;
        }

        public void Parse(JSONObject jsonObject)
        {
            bool success = true;

            // When the type field is missing or names another experience, success stays true, so
            // the current values are kept without any error.
            if (JSONObjectExtensions.hasFieldOfType(jsonObject, TYPE_FIELD, JSONObject.Type.STRING) &&
                string.Equals(jsonObject.GetField(TYPE_FIELD).str, getOddsUniqueName()))
            {
				if (JSONObjectExtensions.hasFieldOfType(jsonObject, PIECES_CHANCE_FIELD, JSONObject.Type.NUMBER))
				{
					// The JSON number is cast to int, which drops any fraction, for example 12.7
					// becomes 12.
					chanceToGetPiece = (int)jsonObject.GetField(PIECES_CHANCE_FIELD).n;
				}
				else
				{
					success = false;
				}

				if (JSONObjectExtensions.hasFieldOfType(jsonObject, TOTAL_BETS_MODIFIER, JSONObject.Type.NUMBER))
				{
					totalBetModifier = jsonObject.GetField(TOTAL_BETS_MODIFIER).f;
				}
				else
				{
					success = false;
				}
			}

			if (!success)
            {
                LogManager.sharedManager.LogError("Could Not Parse Puzzle Odds!");
                LoadDefaultOdds();
            }

            // Recorded after any fallback to defaults, so these hold the values actually in effect
            // after Parse.
            originalChanceToGetPiece = chanceToGetPiece;
            originalTotalBetModifier = totalBetModifier;
        }

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.PUZZLE_EXPERIENCE.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.PUZZLE_EXPERIENCE;
        }

        public string getOddsIdentifier()
        {
            return null;
        }
    }
}
