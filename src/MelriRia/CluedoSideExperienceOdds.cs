/*
 * Exposes the Cluedo odds identifier, which CluedoSideExperience sets to its special table while a
 * game runs and back to null when it ends.
 */
namespace MelriRia
{
    public class CluedoSideExperienceOdds : ISideExperienceOdds
    {
        public CluedoSideExperienceOdds()
        {
        }

        public string OddsIdentifier { get; set; }

        /// <summary>
        /// Reads nothing from the JSON object, so only the setter changes the identifier.
        /// </summary>
        public void Parse(JSONObject jsonObject)
        {
        }

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.CLUEDO.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.CLUEDO;
        }

        public string getOddsIdentifier()
        {
            return OddsIdentifier;
        }
    }
}
