/*
 * Supplies the odds identifier for tornado spins: TORNADO_FOLLOW_UP_ODDS while useEnforceOdds is
 * set and the identifier is non-empty, otherwise null. Parse ignores its JSON, and the unique name
 * is string.Empty.
 */
namespace MelriRia
{
    public class TornadoSlotsSideExperienceOdds : ISideExperienceOdds
    {
        public bool useEnforceOdds = false;
        public string enforeOddsID = "TORNADO_FOLLOW_UP_ODDS";

        public void Parse(JSONObject jsonObject)
        {
        }

        public string getOddsUniqueName()
        {
            return string.Empty;
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.TORNADO_EXPERIENCE_DATA;
        }

        public string getOddsIdentifier()
        {
            if (useEnforceOdds && !string.IsNullOrEmpty(enforeOddsID))
            {
                return enforeOddsID;
            }
            return null;
        }
    }
}
