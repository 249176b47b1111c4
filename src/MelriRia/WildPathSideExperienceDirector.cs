/*
 * Builds a wild-path side-experience win before line wins are shown. It collects every result
 * symbol's side-experience entries of the wild path type, and takes the win amount from the spin
 * result's side-experience wins total. Every other director hook is a no-op, returns false or
 * returns null.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class WildPathSideExperienceDirector : ISideExperienceDirector
    {
        
        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }
        
        public void addExperienceDataToWin(ISpinResult spinResult, IWin win){
        }
        
        /// <summary>
        /// Returns null when no symbol carries wild-path data, so no wild-path win is produced for
        /// that spin.
        /// </summary>
        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            var resultSymbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            var symbolsExperienceData = new List<WildPathSideExperienceSymbolData>();

            foreach (var resultSymbol in resultSymbols)
            {
                foreach (var sideExperienceSymbolData in resultSymbol.sideExperiences)
                {
                    if (sideExperienceSymbolData.type == SideExperienceDataType.WILD_PATH_EXPERIENCE)
                    {
                        // The cast relies on entries tagged WILD_PATH_EXPERIENCE being
                        // WildPathSideExperienceSymbolData; any other type throws
                        // InvalidCastException.
                        var castedData = (WildPathSideExperienceSymbolData) sideExperienceSymbolData;

                        symbolsExperienceData.Add(castedData);
                    }
                }
            }

            if (symbolsExperienceData.Count > 0)
                {
                    // The list passed in holds both path symbols and ordinary symbols; the
                    // animation controller separates them with isWildPathSymbol.
                    return new WildPathSideExperienceWin(spinResult.sideExperincesWins, symbolsExperienceData);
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
    }
}
