/*
 * Records the centre cell's original symbol and item identifiers before TornadoSlotsSideExperience
 * replaces the cell with a wild or wild-scatter. The flag marks the wild-scatter replacement,
 * which copies the identifiers from the earlier wild step's record.
 */
namespace MelriRia
{
    public class TornadoSlotsMiddleSymbolData : ISideExperienceSymbolData
    {
        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.TORNADO_MIDDLE_SYMBOL_DATA;
            }
        }

        public int originalSymbolIdentifier;
        public string originalItemIdentifier;
        public bool shouldRunStickyTransition;

        public TornadoSlotsMiddleSymbolData(int originalSymbolIdentifier, string originalItemIdentifier, bool runStickyTransition = false)
        {
            this.originalItemIdentifier = originalItemIdentifier;
            this.originalSymbolIdentifier = originalSymbolIdentifier;
            this.shouldRunStickyTransition = runStickyTransition;
        }
    }
}
