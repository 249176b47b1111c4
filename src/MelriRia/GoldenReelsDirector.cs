/*
 * Builds a GoldenReelsWin after line wins are shown. It takes the golden reels entry from the
 * result set's side experience data and gathers the golden reels data of every symbol within the
 * visible dimensions. Every other hook returns null or false or does nothing, so
 * getExperienceWinAfterLines is the only one here that yields a win.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelriRia {
    public class GoldenReelsDirector : ISideExperienceDirector {

        public bool disableSpinEndLines(ISpinResult spinResult) {
            return false;
        }
        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult) {
            return null;
        }
        public IWin getExperienceWinAfterLines(ISpinResult spinResult) {
            ISideExperienceResultData data = spinResult.resultSet.GetSideExperiencesResultData().Find(match => match.type == SideExperienceDataType.GOLDEN_REELS_DATA);
            List<GoldenReelsSymbolData> symbolsData = new List<GoldenReelsSymbolData>();
            foreach(ResultSymbolData result_symbol in spinResult.resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions()) {
                ISideExperienceSymbolData symbol_data = result_symbol.sideExperiences.Find(match => match.type == SideExperienceDataType.GOLDEN_REELS_DATA);
                if(symbol_data != null) {
                    symbolsData.Add((GoldenReelsSymbolData)symbol_data);
                }
            }
            // Symbols are collected even without result data, but a win is made only when the
            // result data is found; otherwise null means no feature on this spin.
            if(data != null) {
                return new GoldenReelsWin(
                    (GoldenReelsResultData)data,
                    symbolsData.ToArray()
                );
            }
            return null;
        }
        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition) {
            return null;
        }
        public void addExperienceDataToWin(ISpinResult spinResult, IWin win) {
        }
    }
}
