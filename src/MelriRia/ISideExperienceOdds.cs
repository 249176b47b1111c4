/*
 * Odds parser filled from a JSON object, exposing a unique name, an identifier and its data type.
 */
namespace MelriRia {
    public interface ISideExperienceOdds {
        void Parse(JSONObject jsonObject);

        string getOddsUniqueName();

        SideExperienceDataType getDataType();

        string getOddsIdentifier();
    }
}
