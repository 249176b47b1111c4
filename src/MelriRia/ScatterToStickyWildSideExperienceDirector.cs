/*
 * Builds the display win for scatter-to-sticky-wild. For the BEFORE_SPIN_END position, it gathers
 * every SCATTER_TO_STICKY_WILD entry from the result symbols plus the matching result data and
 * wraps them in a ScatterToStickyWildSideExperienceWin. The before-line and after-line getters
 * pass other positions and so receive null. No state is kept between calls.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ScatterToStickyWildSideExperienceDirector : ISideExperienceDirector
    {
        public ScatterToStickyWildSideExperienceDirector()
        {
        }
        
        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            return getExperienceWinForPosition(spinResult, SideExperienceWinPosition.BEFORE_LINE_DISPLAY);
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return getExperienceWinForPosition(spinResult, SideExperienceWinPosition.AFTER_LINE_DISPLAY);
        }
        
        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            // BEFORE_SPIN_END is the only position that yields a win; every other position falls
            // through to null.
            if (winPosition == SideExperienceWinPosition.BEFORE_SPIN_END)
            {
                //get all scatter to sticky wild symbols
                List<ResultSymbolData> resultSymbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
                List<ScatterToStickyWildSideExperienceSymbolData> wildTunesSymbolData = new List<ScatterToStickyWildSideExperienceSymbolData>();
                foreach (ResultSymbolData resultSymbol in resultSymbols)
                {
                    foreach (ISideExperienceSymbolData sideExp in resultSymbol.sideExperiences)
                    {
                        if (sideExp.type == SideExperienceDataType.SCATTER_TO_STICKY_WILD)
                        {
                            // The cast relies on the SCATTER_TO_STICKY_WILD tag matching the
                            // concrete symbol data class.
                            ScatterToStickyWildSideExperienceSymbolData scatterToStickyWild = (ScatterToStickyWildSideExperienceSymbolData)sideExp;
                            wildTunesSymbolData.Add(scatterToStickyWild);
                        }
                    }
                }
                
                //get result data information
                ScatterToStickyWildSideExperienceResultData resultData = new ScatterToStickyWildSideExperienceResultData();
                // If no matching entry exists, the fresh default object made above is kept, so the
                // win never receives null result data. When several exist, the first one wins
                // because of the break.
                foreach (ISideExperienceResultData result in spinResult.resultSet.GetSideExperiencesResultData())
                {
                    if (result.type == SideExperienceDataType.SCATTER_TO_STICKY_WILD)
                    {
                        resultData = (ScatterToStickyWildSideExperienceResultData)result;
                        break;
                    }
                }
                // A win is returned even when no symbol entries were found, with an empty list.
                return new ScatterToStickyWildSideExperienceWin(wildTunesSymbolData, resultData);
            }
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
            
        }

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            // Always false, so spin-end lines stay enabled for this experience.
            return false;
        }
    }
}
