/*
 * Carries the golden reels result data and triggering symbol data from the director to the
 * displayer, tagged as a golden reels side experience win.
 */
using System.Collections.Generic;

namespace MelriRia {
    public class GoldenReelsWin : IWin, ISideExperienceWin {
        public GoldenReelsResultData data;
        public GoldenReelsSymbolData[] triggeringSymbols;

        public long win;

        public GoldenReelsWin(GoldenReelsResultData data, GoldenReelsSymbolData[] triggeringSymbols) {
            this.data = data;
            this.triggeringSymbols = triggeringSymbols;
        }

        public SIDE_WIN_TYPE getSideWinType() {
            return SIDE_WIN_TYPE.GOLDEN_REELS_WIN;
        }

        public WIN_TYPE getWinType() {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount() {
            // Reports 0; the displayer hands data.win to its onWinEnd callback instead.
            return 0;
        }

        public List<ISideExperienceResultData> SideExperienceResultData {
            get { return null; }
            set { }
        }
    }
}
