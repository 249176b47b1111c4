/*
 * Collects every TALL_SYMBOL_LOCK entry from the spin's actual symbols into one list and wraps it
 * in a TallSymbolLockSideExperienceWin before lines are shown. When there are no entries it
 * returns null, and the remaining director queries always return null or false.
 */
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class TallSymbolLockSideExperienceDirector : ISideExperienceDirector
    {
        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            List<ResultSymbolData> symbolDataList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();           

            List<TallSymbolLockSideExperienceSymbolData> sideExperienceSymbolData = new List<TallSymbolLockSideExperienceSymbolData>();

            // Entries are added in the order of the actual symbols list, and the nudge controller
            // keeps this order when it groups them by reel.
            foreach (ResultSymbolData symbolData in symbolDataList)
            {
                foreach (ISideExperienceSymbolData sideExpSymbolData in symbolData.sideExperiences)
                {
                    if (sideExpSymbolData.type == SideExperienceDataType.TALL_SYMBOL_LOCK)
                    {
                        TallSymbolLockSideExperienceSymbolData symbolDataCast = (TallSymbolLockSideExperienceSymbolData)sideExpSymbolData;
                        sideExperienceSymbolData.Add(symbolDataCast);
                    }
                }
            }
            
            // An empty list yields null, so spins without locked symbols produce no
            // side-experience win.
            if (sideExperienceSymbolData.Count > 0)
            {
                return new TallSymbolLockSideExperienceWin(sideExperienceSymbolData);
            }

            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
            return;
        }
        
    }
}
