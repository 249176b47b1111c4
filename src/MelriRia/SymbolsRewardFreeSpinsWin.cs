/*
 * Zero-amount side-experience win that signals a symbols-reward free-spins event; inFreeSpins is
 * set by the director from the spin's remaining free spins.
 */
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class SymbolsRewardFreeSpinsWin : IWin, ISideExperienceWin
    {
        public bool inFreeSpins;

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.SYMBOLS_REWARD_FREE_SPINS_WIN;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return 0;
        }


        public List<ISideExperienceResultData> SideExperienceResultData {get;set;}

    }
}
