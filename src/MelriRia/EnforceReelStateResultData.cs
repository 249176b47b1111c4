/*
 * Wraps a whole ResultSet as result data tagged as the enforce reel state type.
 */
namespace MelriRia
{
    public class EnforceReelStateResultData : ISideExperienceResultData
    {
        public ResultSet resultSet;

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.ENFORCE_REEL_STATE; }
        }
    }
}
