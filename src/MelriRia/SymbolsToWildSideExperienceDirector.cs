/*
 * Builds a SymbolsToWildSideExperienceWin when the result set holds a SYMBOLS_TO_WILD_EXPERIENCE
 * entry. The win copies that entry's shared symbol tag and collects every per-symbol entry of the
 * same type from the actual symbols array. The before-line-display query delegates here with
 * BEFORE_LINE_DISPLAY. The requested position is stored on the win so the displayer can pick the
 * matching animation.
 */
using MelriRia;

namespace MelriRia
{
    public class SymbolsToWildSideExperienceDirector : ISideExperienceDirector
    {
        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false; 
        }
        
        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            return getExperienceWinForPosition(spinResult, SideExperienceWinPosition.BEFORE_LINE_DISPLAY);
        }
        
        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            // When Find returns null the cast also yields null, so no win is built.
            SymbolsToWildSideExperienceResultData sideExpSpinResData = (SymbolsToWildSideExperienceResultData)spinResult.resultSet.GetSideExperiencesResultData().Find(match => (match.type == SideExperienceDataType.SYMBOLS_TO_WILD_EXPERIENCE));
            if (sideExpSpinResData != null)
            {
                SymbolsToWildSideExperienceWin win = new SymbolsToWildSideExperienceWin();
                
                // Symbols without a matching entry add nothing, so symbolsData can be empty even
                // when a win is returned.
                foreach (var symbolData in spinResult.resultSet.actualSymbolsArray.getResultSymbolsList()) 
                {
                    foreach (ISideExperienceSymbolData sideExpSymbolData in symbolData.sideExperiences)
                    {
                        if (sideExpSymbolData.type == SideExperienceDataType.SYMBOLS_TO_WILD_EXPERIENCE)
                        {
                            SymbolsToWildSideExperienceSymbolData symbolDataCast = (SymbolsToWildSideExperienceSymbolData)sideExpSymbolData;
                            win.symbolsData.Add(symbolDataCast);
                        }
                    }
                }
                
                win.sharedSymbolTag = sideExpSpinResData.sharedSymbolTag;
                // The displayer reads this to choose between the spin-end and before-spin-end
                // animations.
                win.winPosition = winPosition;
                
                return win;
            }

            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
            return;
        }
    }
}
