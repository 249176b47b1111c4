/*
 * Holds the result of one wild-multiplier side experience: the shared multiplier, the added win
 * amount and the per-symbol multiplier data. Its type getters always report a side-experience win
 * of type MULTIPLIER_WILDS_WIN, which is what displayers check before casting to this class.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class WildMultiplierSideExperienceWin : IWin, ISideExperienceWin
    {
        private long winAmount;
        public long sharedMultiplier;
        private List<WildMultiplierSideExperienceSymbolData> symbolsSideExperienceData;
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned through
        /// SideExperienceResultData.
        /// </summary>
        private List<ISideExperienceResultData> _sideExperienceResultData;

            
        public WildMultiplierSideExperienceWin(long sharedMultiplier, long winAmount, List<WildMultiplierSideExperienceSymbolData> symbolsSideExperienceData)
        {
            this.sharedMultiplier = sharedMultiplier;
            this.winAmount = winAmount;
            this.symbolsSideExperienceData = symbolsSideExperienceData;
        }


        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.MULTIPLIER_WILDS_WIN;
        }


        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return winAmount;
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
        
        /// <summary>
        /// Returns a new list each call, so callers can add or remove entries without affecting
        /// this win; the symbol data objects themselves are shared.
        /// </summary>
        public List<WildMultiplierSideExperienceSymbolData> getSymbolsSideExperienceData()
        {
            return new List<WildMultiplierSideExperienceSymbolData>(symbolsSideExperienceData);
        }

    }
}
