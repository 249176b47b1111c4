/*
 * Tags side-experience result data with a read-only data type.
 */
using MelriRia;


namespace MelriRia {
    public interface ISideExperienceResultData {
        SideExperienceDataType type { get; }
    }
}
