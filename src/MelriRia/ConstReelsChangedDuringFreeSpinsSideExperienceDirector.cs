/*
 * Turns the symbols changed by the constant-reels experience into one side-experience win shown
 * before line display. getExperienceWinBeforeLineDisplay scans every result symbol for attached
 * data of type SCATTER_CHANGE_REEL_EXPERIENCE and returns null when none is found. The other
 * positions never produce a win.
 */
using System.Collections.Generic;

namespace MelriRia
{

    /// <summary>
    /// This class is the director for the side experience. it creates the side experience win.
    /// </summary>
    public class ConstReelsChangedDuringFreeSpinsSideExperienceDirector : ISideExperienceDirector
    {

        #region ConstractAndDestract

        public ConstReelsChangedDuringFreeSpinsSideExperienceDirector() { }

        #endregion

        #region ImplementInterface

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            List<ResultSymbolData> rsd = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsSideExperienceData = new List<ConstReelsChangedDuringFreeSpinsSymbolData>();
            foreach (ResultSymbolData resultSymbol in rsd)
            {
                foreach (ISideExperienceSymbolData data in resultSymbol.sideExperiences)
                {
                    // Only entries of this type are cast, so other side-experience data on the
                    // same symbol is skipped.
                    if (data.type == SideExperienceDataType.SCATTER_CHANGE_REEL_EXPERIENCE)
                    {
                        ConstReelsChangedDuringFreeSpinsSymbolData constReelsSymbol = (ConstReelsChangedDuringFreeSpinsSymbolData)data;
                        symbolsSideExperienceData.Add(constReelsSymbol);
                    }
                }
              
            }
            if (symbolsSideExperienceData.Count > 0)
            {
                // The win amount is taken from spinResult.sideExperincesWins; the collected list
                // travels with the win for the animation.
                return new ConstReelsChangedDuringFreeSpinsSideExperienceWin(spinResult.sideExperincesWins, symbolsSideExperienceData);
            }
            return null;
            

        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
            
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }

        #endregion

    }
}
