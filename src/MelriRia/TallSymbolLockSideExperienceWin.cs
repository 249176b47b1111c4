/*
 * Side-experience win that carries the spin's locked-tall-symbol entries for the nudge animation;
 * its amount is always zero. The entries are passed to the constructor, while
 * SideExperienceResultData stays null until a caller sets it.
 */
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class TallSymbolLockSideExperienceWin : IWin, ISideExperienceWin
    {
        /// <summary>
        /// The private setter means only the constructor assigns the list; it stores the list
        /// passed in, and the displayer reads it to drive playAnimation.
        /// </summary>
        public List<TallSymbolLockSideExperienceSymbolData> symbolsSideExperienceData {get; private set;}
        private List<ISideExperienceResultData> _sideExperienceResultData = null;

        public TallSymbolLockSideExperienceWin(List<TallSymbolLockSideExperienceSymbolData> symbolsSideExperienceData)
        {
            this.symbolsSideExperienceData = symbolsSideExperienceData;
        }  
     
        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.TALL_SYMBOL_LOCK_WIN;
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
            get
            {
                return _sideExperienceResultData;
            }
            set
            {
                _sideExperienceResultData = value;
            }
        }

    }
}
