/*
 * Builds a wild dragon win before lines are shown. It gathers every WILD_DRAGON_EXPERIENCE entry
 * across all result symbols and wraps them with the spin's side experience wins, returning null
 * when there are none. The other hooks return false or null, or do nothing, so this experience
 * produces no after-lines or position-based win.
 */
namespace MelriRia
{
    using System.Collections.Generic;

    public class WildDragonSideExperienceDirector : ISideExperienceDirector
    {
        public bool disableSpinEndLines(ISpinResult spinResult){
            return false;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win){
            
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult){
            List<ResultSymbolData> resultSymbolList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            List<WildDragonSideExperienceSymbolData> datalist = new List<WildDragonSideExperienceSymbolData>();

            foreach (ResultSymbolData resultSymboldata in resultSymbolList)
            {
                foreach (ISideExperienceSymbolData sideExperienceData in resultSymboldata.sideExperiences)
                {
                    if (sideExperienceData.type == SideExperienceDataType.WILD_DRAGON_EXPERIENCE)
                    {
                        // The cast needs every entry tagged WILD_DRAGON_EXPERIENCE to be a
                        // WildDragonSideExperienceSymbolData. One symbol may add several entries.
                        WildDragonSideExperienceSymbolData data = (WildDragonSideExperienceSymbolData)sideExperienceData;

                        datalist.Add(data);
                    }
                }
            }

            if (datalist.Count > 0)
                return new WildDragonSideExperienceWin(spinResult.sideExperincesWins, datalist);

            return null;
        }
        public IWin getExperienceWinAfterLines(ISpinResult spinResult){
            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition){
            return null;
        }
    }
}
