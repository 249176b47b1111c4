/*
 * Set up with machine settings; gives enumerators for spin start, before spin end and spin end,
 * the last two told whether stop was pressed.
 */
using System.Collections;

namespace MelriRia {
    public interface ISymbolsToWildSideExperienceAnimationController {
        void Setup(MachineSettings settings);
        IEnumerator OnSpinStart();
        IEnumerator OnSpinEnd(SymbolsToWildSideExperienceWin win, bool wasStopSpinPressed);
        IEnumerator OnBeforeSpinEnd(SymbolsToWildSideExperienceWin win, bool wasStopSpinPressed);
    }
}
