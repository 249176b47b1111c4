/*
 * Carries the result data and display position of one second-strike win to the displayer. It
 * always reports the side-experience type, the second-strike subtype and a win amount of zero.
 */
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

namespace MelriRia
{
    public class SecondStrikeWin : ISideExperienceWin
    {
        public SecondStrikeWin(SideExperienceWinPosition winPosition, SecondStrikeResultData data)
        {
            this.data = data;
            this.winPosition = winPosition;
        }

        public SecondStrikeResultData data { get; private set; }
        public SideExperienceWinPosition winPosition { get; private set; }

        #region ISideExperienceWin implementation

        public WIN_TYPE getWinType ()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount ()
        {
            return 0;
        }

        public List<ISideExperienceResultData> SideExperienceResultData
        {
            get
            {
                // Always returns null, and the setter discards what it is given.
                return null;
            }
            set
            {
            }
        }

        public SIDE_WIN_TYPE getSideWinType ()
        {
            return SIDE_WIN_TYPE.SECOND_STRIKE_WIN;
        }

        #endregion
    }
}
