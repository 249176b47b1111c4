/*
 * Win object for the dancing-wild experience. It carries its display position and result data,
 * always reports a zero amount and always reports null result data.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public sealed class DancingWildSideExperienceWin : IWin, ISideExperienceWin
    {
        public SideExperienceWinPosition position;
        public DancingWildSideExperienceResultData data;

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            return 0;
        }

        public List<ISideExperienceResultData> SideExperienceResultData
        {
            get { return null; }
            // Assignments are ignored, so the getter always returns null.
            set { }
        }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.DANCINGWILD_WIN;
        }
    }
}
