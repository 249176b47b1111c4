/*
 * Side-experience win that carries the per-symbol symbols-to-wild entries, the shared symbol tag
 * and the position it was requested for; its amount is always zero. symbolsData starts as an empty
 * list so the director can add to it directly, while SideExperienceResultData stays null until a
 * caller sets it.
 */
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class SymbolsToWildSideExperienceWin : IWin, ISideExperienceWin
    {
        public SideExperienceWinPosition winPosition;
        public string sharedSymbolTag;

        private List<ISideExperienceResultData> _sideExperienceResultData = null;
        /// <summary>
        /// Filled by SymbolsToWildSideExperienceDirector from the actual symbols array.
        /// </summary>
        public List<SymbolsToWildSideExperienceSymbolData> symbolsData = new List<SymbolsToWildSideExperienceSymbolData>();
        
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

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.SYMBOLS_TO_WILD_WIN;
        }
    }
}
