/*
 * Holds the coin rain trigger frequency and prize multiplier, starting from defaults. Parse
 * overwrites them from a JSON object whose type field matches getOddsUniqueName, and falls back to
 * both defaults if either number is missing.
 */
namespace MelriRia
{
    public class CoinRainSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
    {
        public CoinRainSideExperienceOdds()
        {
            LoadDefaultOdds();
        }

        public int onceEveryXSpins { get; private set; }
        public float totalBetModifier { get; private set; }

        private int origianlOnceEveryXSpins;
        private float originalTotalBetModifier;

        /// <summary>
        /// A missing or different type leaves succeedParsingOdds true, so the current values are
        /// kept and no error is logged.
        /// </summary>
        public void Parse(JSONObject jsonObject)
        {
            bool succeedParsingOdds = true;
            if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) &&
                string.Equals(jsonObject.GetField("type").str, getOddsUniqueName()))
            {
                if (jsonObject.hasFieldOfType("onceEveryXSpins", JSONObject.Type.NUMBER))
                {
                    // The JSON number is truncated toward zero, so 250.9 becomes 250.
                    onceEveryXSpins = (int) jsonObject.GetField("onceEveryXSpins").n;
                }
                else
                {
                    succeedParsingOdds = false;
                }

                if (jsonObject.hasFieldOfType("totalBetModifier", JSONObject.Type.NUMBER))
                {
                    totalBetModifier = jsonObject.GetField("totalBetModifier").f;
                }
                else
                {
                    succeedParsingOdds = false;
                }
            }

            if (!succeedParsingOdds)
            {
                LogManager.sharedManager.LogError("Could Not Parse Coin Rain Odds!");
                // Defaults replace both values, discarding one that did parse.
                LoadDefaultOdds();
            }

            // The original copies are taken after every Parse, including after a fallback to
            // defaults or an ignored type.
            origianlOnceEveryXSpins = onceEveryXSpins;
            originalTotalBetModifier = totalBetModifier;
        }

        private void LoadDefaultOdds()
        {
            onceEveryXSpins =  300;
            totalBetModifier =  3;
        }

        public string getOddsUniqueName()
        {
            return MelriRia.SideExperienceDataType.COIN_RAIN.ToString();
        }

        public MelriRia.SideExperienceDataType getDataType()
        {
            return MelriRia.SideExperienceDataType.COIN_RAIN;
        }

        public string getOddsIdentifier()
        {
            return null;
        }
    }
}
