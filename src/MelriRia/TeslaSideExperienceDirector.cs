/*
 * Collects every TESLA_DATA entry from the spin's actual symbols and, if any exist, wraps them
 * with the spin result's sideExperincesWins into a win before lines are shown. The remaining
 * director queries always return null or false.
 */
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class TeslaSideExperienceDirector : ISideExperienceDirector
    {

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            List<ResultSymbolData> symbolDataList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();

            List<TeslaSideExperienceSymbolData> sideExperienceSymbolData = new List<TeslaSideExperienceSymbolData>();

            // Entries are gathered in the order of the actual symbols list, across all symbols.
            foreach (ResultSymbolData symbolData in symbolDataList)
            {
                foreach (ISideExperienceSymbolData sideExpSymbolData in symbolData.sideExperiences)
                {
                    if (sideExpSymbolData.type == SideExperienceDataType.TESLA_DATA)
                    {
                        TeslaSideExperienceSymbolData symbolDataCast = (TeslaSideExperienceSymbolData)sideExpSymbolData;
                        sideExperienceSymbolData.Add(symbolDataCast);
                    }
                }
            }

            // With no matching entries no win is created, so nothing is displayed for this
            // experience.
            if (sideExperienceSymbolData.Count > 0)
            {
                // Both collections are passed to the win constructor as they are.
                return new TeslaSideExperienceWin(spinResult.sideExperincesWins, sideExperienceSymbolData);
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

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

    }
}
