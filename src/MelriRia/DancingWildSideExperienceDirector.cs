/*
 * Builds the dancing-wild win for a spin. Both the before-line and after-line requests return a
 * DancingWildSideExperienceWin tagged with their position. It holds the spin's DANCINGWILD_DATA
 * result data, or null when the spin has none.
 */
using UnityEngine;

namespace MelriRia
{
    public sealed class DancingWildSideExperienceDirector : ISideExperienceDirector
    {
        #region ConstractAndDestract
        public DancingWildSideExperienceDirector()
        {

        }
        #endregion

        #region ImplementInterface

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            return getExperienceWinForPosition(spinResult, SideExperienceWinPosition.BEFORE_LINE_DISPLAY);
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return getExperienceWinForPosition(spinResult, SideExperienceWinPosition.AFTER_LINE_DISPLAY);
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            // List.Find returns null when no entry has this type, and the as-cast gives null for
            // any other class. Either way the win is still created, with null data.
            DancingWildSideExperienceResultData data = spinResult.resultSet.GetSideExperiencesResultData().Find(m => m.type == SideExperienceDataType.DANCINGWILD_DATA) as DancingWildSideExperienceResultData;
            return new DancingWildSideExperienceWin()
            {
                position = winPosition,
                data = data,
            };
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
            return;
        }

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }
        #endregion
    }
}
