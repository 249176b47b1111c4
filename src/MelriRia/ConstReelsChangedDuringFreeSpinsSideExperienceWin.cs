/*
 * Win object for the constant-reels experience. It carries a fixed amount and the list of
 * changed-symbol data, and it reports its side-win type as SCATTER_CHANGE_REEL_WIN.
 */
using System.Collections.Generic;
namespace MelriRia
{
    public class ConstReelsChangedDuringFreeSpinsSideExperienceWin : IWin, ISideExperienceWin
    {
        public ISpinResult spinResult;
        private List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsSideExperienceData;


        public ConstReelsChangedDuringFreeSpinsSideExperienceWin(long winAmount, List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsSideExperienceData)
        {
            // The list passed in is stored as is; only the getter below hands out copies.
            this.symbolsSideExperienceData = symbolsSideExperienceData;
            this.winAmount = winAmount;
        }


        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.SCATTER_CHANGE_REEL_WIN;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return winAmount;
        }

        private long winAmount;

        private List<ISideExperienceResultData> _sideExperienceResultData;
        public List<ISideExperienceResultData> SideExperienceResultData
        {
            get
            {
                return _sideExperienceResultData;
            }
            set
            {
                _sideExperienceResultData = value;
            }
        }

        public List<ConstReelsChangedDuringFreeSpinsSymbolData> getSymbolsSideExperienceData()
        {
            // Returns a new list holding the same elements, so callers can add or remove entries
            // without altering the stored list.
            return new List<ConstReelsChangedDuringFreeSpinsSymbolData>(symbolsSideExperienceData);

        }
    }
}
