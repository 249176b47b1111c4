/*
 * Passes this side experience's data to a win without ever creating a win. Every win getter
 * returns null and lines at spin end are never disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class SymbolOddsScatterChangeSideExperienceDirector : ISideExperienceDirector
    {
        public SymbolOddsScatterChangeSideExperienceDirector()
        {
        }

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }



        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            return null;
        }
        
        public IWin getExperienceWinAfterLines(ISpinResult spinResult){
            return null;
        }

        public IWin getExperienceWinAfterSpecialSymbolsDisplayed(ISpinResult spinResult)
        {
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
            // Replaces any list already on the win with a new one holding only the
            // SYMBOL_ODDS_SCATTER_CHANGE entries from the result set, in their original order.
            List<ISideExperienceResultData> data = spinResult.resultSet.GetSideExperiencesResultData();
            
            win.SideExperienceResultData = new List<ISideExperienceResultData>();

            foreach (var d in data)
            {
                if (d.type == SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE && d != null)
                {
                    win.SideExperienceResultData.Add(d);
                }
            }
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }
    }
}
