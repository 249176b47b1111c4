/*
 * Builds a wild-multiplier side-experience win from a spin result before line wins are shown.
 * Every result symbol's side-experience entries of the wild multiplier type are collected, and the
 * shared multiplier and added win amount come from the first matching entry in the result set's
 * side-experience results. Every other director hook is a no-op, returns false or returns null.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class WildMultiplierSideExperienceDirector : ISideExperienceDirector
    {
        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win){
        }
        
        /// <summary>
        /// Always returns a win, even when no symbol carries multiplier data; then the list is
        /// empty and both values stay 0.
        /// </summary>
        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            
            var resultSymbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
            var symbolsExperienceData = new List<WildMultiplierSideExperienceSymbolData>();
            long sharedMultiplier = 0;
            long addedWinAmount = 0;

            foreach (var resultSymbol in resultSymbols)
            {
                foreach (var sideExperienceSymbolData in resultSymbol.sideExperiences)
                {
                    if (sideExperienceSymbolData.type == SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE)
                    {
                        // The cast relies on every entry tagged WILD_MULTIPLIER_EXPERIENCE being
                        // WildMultiplierSideExperienceSymbolData; any other type throws
                        // InvalidCastException.
                        var castedData = (WildMultiplierSideExperienceSymbolData) sideExperienceSymbolData;
                        symbolsExperienceData.Add(castedData);
                    }
                }
            }

            // Only the first matching result entry is read, because of the break; later entries of
            // the same type are ignored.
            foreach (var sideExperienceResult in spinResult.resultSet.GetSideExperiencesResultData())
            {
                if (sideExperienceResult.type == SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE)
                {
                    sharedMultiplier = ((WildMultiplierSideExperienceResultData) sideExperienceResult).sharedMultiplier;
                    addedWinAmount = ((WildMultiplierSideExperienceResultData) sideExperienceResult).addedWinAmount;
                    break;
                }
            }
            
            // addedWinAmount becomes the win amount that the displayer later reports through
            // onWinEnd.
            return new WildMultiplierSideExperienceWin(sharedMultiplier, addedWinAmount, symbolsExperienceData);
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
