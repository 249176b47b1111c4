/*
 * Carries a timed-challenge win from the director to the displayer. It holds the spin's
 * side-experience win amount, the timed-challenge symbol entries and the position the win was
 * created for. It identifies itself as a SIDE_EXPERIENCE win of side type TIMED_CHALLENGE_WIN.
 * SideExperienceResultData is assigned after construction.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class TimedChallengeSideExperienceWin : IWin, ISideExperienceWin
    {
        private long winAmount;
        /// <summary>
        /// Read by the displayer to drive symbol collection. When no symbol had timed-challenge
        /// data, the director passes an empty list.
        /// </summary>
        public List<TimedChallengeSideExperienceSymbolData> _sideExperienceResultSymbols;

        public TimedChallengeSideExperienceWin(long sideExperincesWins, List<TimedChallengeSideExperienceSymbolData> symbolsSideExperienceData, SideExperienceWinPosition position)
        {
            winAmount = sideExperincesWins;
            _sideExperienceResultSymbols = symbolsSideExperienceData;
            this.position = position;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public SideExperienceWinPosition position { get; private set; }

        public long getWinAmount()
        {
            // Returns the amount passed to the constructor, unchanged.
            return winAmount;
        }

        public List<ISideExperienceResultData> SideExperienceResultData { get; set; }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.TIMED_CHALLENGE_WIN;
        }
    }
}
