/*
 * Produces a SymbolsRewardFreeSpinsWin only when asked about the BEFORE_SCATTER_DISPLAY position
 * and the result set holds a SYMBOLS_REWARD_FREE_SPINS entry; the other queries return null or
 * false.
 */
using MelriRia;

namespace MelriRia
{
    public class SymbolsRewardFreeSpinsSideExperienceDirector : ISideExperienceDirector
    {
        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            if (winPosition == SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY)
            {
                // Find yields the first matching entry or null; only whether one exists matters,
                // since none of its fields are read.
                var sideWin = spinResult.resultSet.GetSideExperiencesResultData().Find((resultData) =>
                {
                    return resultData.type == SideExperienceDataType.SYMBOLS_REWARD_FREE_SPINS;
                });
                if (sideWin != null)
                {
                    // inFreeSpins is true when the spin still has free spins left, e.g. freeSpins
                    // 3 gives true and 0 gives false.
                    return new SymbolsRewardFreeSpinsWin
                    {
                        inFreeSpins = spinResult.freeSpins > 0
                    };
                }
            }
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
            return;
        }
    }
}
