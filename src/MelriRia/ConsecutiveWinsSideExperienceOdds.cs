/*
 * Exposes the odds identifier chosen by ConsecutiveWinsSideExperience under the CONSECUTIVE_WINS
 * type.
 */
namespace MelriRia
{
    public class ConsecutiveWinsSideExperienceOdds : ISideExperienceOdds
    {
        public ConsecutiveWinsSideExperienceOdds() { }

        public string OddsIdentifier { get; set; }

        /// <summary>
        /// Reads nothing from the JSON object, so the identifier changes only through the public
        /// setter.
        /// </summary>
        public void Parse(JSONObject jsonObject)
        {

        }

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.CONSECUTIVE_WINS.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.CONSECUTIVE_WINS;
        }

        public string getOddsIdentifier()
        {
            return OddsIdentifier;
        }
    }
}
