/*
 * Hooks for spin start and an enumerator run before scatter display.
 */
using System.Collections;

namespace MelriRia {
    public interface ISymbolsRewardFreeSpinsAnimator {
        IEnumerator OnBeforeScatterDisplayEvent(SymbolsRewardFreeSpinsWin win);
        void OnSpinStart();
    }
}
