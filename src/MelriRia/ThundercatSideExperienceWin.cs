/*
 * Carries the director's expand and blackout lists of thunder-cat symbol data to the displayer. It
 * identifies itself as a SIDE_EXPERIENCE win of side type THUNDERCAT_WIN so displayers can route
 * it. Its win amount is always 0.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ThundercatSideExperienceWin : IWin, ISideExperienceWin
    {
        /// <summary>
        /// Takes the expand list first and the blackout list second; the lists are stored as given,
        /// not copied.
        /// </summary>
        public ThundercatSideExperienceWin(List<ThunderCatSideExperienceSymbolData> symbolsToExpandList, List<ThunderCatSideExperienceSymbolData> symbolsToBlackOutList)
        {
            SymbolsToExpandList = symbolsToExpandList;
            SymbolsToBlackOutList = symbolsToBlackOutList;
        }

        public List<ThunderCatSideExperienceSymbolData> SymbolsToExpandList { get; private set; }

        public List<ThunderCatSideExperienceSymbolData> SymbolsToBlackOutList { get; private set; }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return 0;
        }

        /// <summary>
        /// Left unset by the constructor and filled later by the director's addExperienceDataToWin.
        /// </summary>
        public List<ISideExperienceResultData> SideExperienceResultData { get; set; }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.THUNDERCAT_WIN;
        }
    }
}
