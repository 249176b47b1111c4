/*
 * Tags per-symbol side-experience data with a read-only data type.
 */
using MelriRia;


namespace MelriRia {
    public interface ISideExperienceSymbolData {
        SideExperienceDataType type {
            get;
        }
    }
}
