/*
 * Picks a side-experience win for a spin result before line display, after lines or at a given
 * position, attaches experience data to a win, and says whether spin-end lines are disabled.
 */
using UnityEngine;

namespace MelriRia {
    public interface ISideExperienceDirector {

        IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult);

        IWin getExperienceWinAfterLines(ISpinResult spinResult);

        IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition);

        void addExperienceDataToWin(ISpinResult spinResult, IWin win);

        bool disableSpinEndLines(ISpinResult spinResult);
    }
}
