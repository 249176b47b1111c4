/*
 * Holds the result of one wild-path side experience: the win amount and the per-symbol path data,
 * including ordinary symbols. Its type getters always report a side-experience win of type
 * WILD_PATH_WIN, which displayers check before casting to this class.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class WildPathSideExperienceWin : IWin, ISideExperienceWin
    {
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned through
        /// SideExperienceResultData.
        /// </summary>
        private List<ISideExperienceResultData> _sideExperienceResultData;
        private long winAmount;
        private List<WildPathSideExperienceSymbolData> symbolsSideExperienceData;

        public WildPathSideExperienceWin(long winAmount, List<WildPathSideExperienceSymbolData> symbolsSideExperienceData)
        {
            this.winAmount = winAmount;
            this.symbolsSideExperienceData = symbolsSideExperienceData;
        }

        public List<ISideExperienceResultData> SideExperienceResultData {
            get
            {
                return _sideExperienceResultData;
            }
            set
            {
                this._sideExperienceResultData = value;
            }
        }
        
        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.WILD_PATH_WIN;
        }
        

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return winAmount;
        }

        /// <summary>
        /// Returns a new list each call, so callers can change the list without affecting this win;
        /// the symbol data objects are shared.
        /// </summary>
        public List<WildPathSideExperienceSymbolData> getSymbolsSideExperienceData()
        {
            return new List<WildPathSideExperienceSymbolData>(symbolsSideExperienceData);
        }
    }
}
