/*
 * Holds the data records for the scatter-to-sticky-wild side experience: a per-spin result record
 * carrying the last-free-spin flag, and a per-symbol record linking a reel and symbol to whether
 * it should turn wild. Both records report the same data type tag.
 */
namespace MelriRia
{
    public class ScatterToStickyWildSideExperienceResultData : ISideExperienceResultData
    {
        public bool isLastFreeSpin;

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.SCATTER_TO_STICKY_WILD;
            }
        }
    }

    public class ScatterToStickyWildSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public Reel reelObject;
        public Symbol symbol;
        public bool shouldTurnWild;

        public string originalItemIdentifier;
        public int originalSymbolIdentifier;
        public bool isWildButShouldLookNormal;

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.SCATTER_TO_STICKY_WILD;
            }
        }
    }
}
