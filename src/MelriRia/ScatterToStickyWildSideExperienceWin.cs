/*
 * Carries a scatter-to-sticky-wild side-experience win from result calculation to display. It is
 * built from per-symbol records plus one result record and reports the side-experience win type
 * with a zero amount. Each request for the symbol records gets a fresh list copy.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ScatterToStickyWildSideExperienceWin : ISideExperienceWin
    {
        private long winAmount;
        private List<ScatterToStickyWildSideExperienceSymbolData> symbolsSideExperienceData;

        private ScatterToStickyWildSideExperienceResultData resultData;

        public ScatterToStickyWildSideExperienceWin(List<ScatterToStickyWildSideExperienceSymbolData> symbolsSideExperienceData, ScatterToStickyWildSideExperienceResultData resultData)
        {
            this.symbolsSideExperienceData = symbolsSideExperienceData;
            this.resultData = resultData;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return 0;
        }

        public List<ISideExperienceResultData> SideExperienceResultData
        {
            get;
            set;
        }

        public List<ScatterToStickyWildSideExperienceSymbolData> getSymbolsSideExperienceData()
        {
            // A new list lets callers add or remove entries without changing the stored list; the
            // records inside are still the same objects.
            return new List<ScatterToStickyWildSideExperienceSymbolData>(symbolsSideExperienceData);
        }

        public ScatterToStickyWildSideExperienceResultData getResultData()
        {
            return resultData;
        }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.SCATTER_TO_STICKY_WILD;
        }
    }
}
