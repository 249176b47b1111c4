using System.Collections;
using System.Collections.Generic;


namespace MelriRia {
    /// <summary>
    /// Coroutines run at spin start, spin end and after symbols transform, in that order.
    /// </summary>
    public interface IJumpingWildsSideExperienceAnimationController {
        /// <summary>
        /// The caller yields each coroutine, so the next phase waits until it finishes.
        /// </summary>
        IEnumerator SpinStartEvent(JumpingWildsSideExperienceWin win);
        IEnumerator SpinEndEvent(JumpingWildsSideExperienceWin win);
        IEnumerator PostSymbolsTransformedEvent(JumpingWildsSideExperienceWin win);
    }
}
