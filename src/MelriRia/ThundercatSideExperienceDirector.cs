/*
 * Turns a spin result into a thunder-cat win. It scans every result symbol's side-experience
 * entries: every THUNDERCAT_DATA entry goes into the blackout list, and those flagged ShouldExpand
 * also go into the expand list. A win is produced only for the before-line-display point; the
 * after-lines and per-position queries return null. addExperienceDataToWin replaces the win's
 * result data with the thunder-cat entries of the result set.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ThundercatSideExperienceDirector : ISideExperienceDirector
    {
        public ThundercatSideExperienceDirector()
        {
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            List<ResultSymbolData> symbolResults = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();

            // The same data objects can sit in both lists. For example, three thunder-cat symbols
            // with one set to expand give a blackout list of 3 and an expand list of 1.
            List<ThunderCatSideExperienceSymbolData> symbolsToExpandList = new List<ThunderCatSideExperienceSymbolData>();
            List<ThunderCatSideExperienceSymbolData> symbolsToBlackOutList = new List<ThunderCatSideExperienceSymbolData>();

            foreach (ResultSymbolData symbol in symbolResults)
            {
                foreach (ISideExperienceSymbolData scatter in symbol.sideExperiences)
                {
                    if (scatter.type == SideExperienceDataType.THUNDERCAT_DATA)
                    {
                        ThunderCatSideExperienceSymbolData currentSymbol = (ThunderCatSideExperienceSymbolData)scatter;
                        symbolsToBlackOutList.Add(currentSymbol);

                        if (currentSymbol.ShouldExpand)
                        {
                            symbolsToExpandList.Add(currentSymbol);
                        }
                    }
                }
            }

            // Every expanded entry was also added to the blackout list, so this holds exactly when
            // the blackout list is non-empty.
            if (symbolsToBlackOutList.Count > 0 || symbolsToExpandList.Count > 0)
            {
                return new ThundercatSideExperienceWin(symbolsToExpandList, symbolsToBlackOutList);
            }

            // Null tells the caller this spin has no thunder-cat win.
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
            List<ISideExperienceResultData> sideExperinceList = spinResult.resultSet.GetSideExperiencesResultData();
            // Replaces whatever list the win already held, so earlier result data on it is
            // discarded.
            win.SideExperienceResultData = new System.Collections.Generic.List<ISideExperienceResultData>();
            foreach (ISideExperienceResultData sideExperienceResultData in sideExperinceList)
            {
                // Only thunder-cat result entries are copied; other side experiences in the result
                // set are left off the win.
                if (sideExperienceResultData.type == SideExperienceDataType.THUNDERCAT_DATA &&
                    sideExperienceResultData != null)
                {
                    win.SideExperienceResultData.Add(sideExperienceResultData);
                }
            }
        }

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
           return false;
        }
    }
}
