/*
 * Respin animation contract configured with machine settings, the machine object and a reel
 * system, running respin stages as coroutines and reporting completion through callbacks.
 * Coroutine methods return IEnumerator, so a Unity caller can start them or yield on them.
 * animateLastRespin and runRespinsLeftPopup take only the remaining spin count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace MelriRia {
    public interface IRespinAnimator {
        /// <summary>
        /// Takes sticky animation objects, a jagged grid of symbol objects for win animations, a
        /// completion callback, the win amount and extra sticky prefabs.
        /// </summary>
        IEnumerator runEndOfExperienceFromStickyExperience(List<GameObject> stickyAnimationsForRespin, GameObject[][] symbolsToUseAsWinAnimations, Action onCompletion, long winAmount, List<GameObject> additionalStickyPrefabs);
        IEnumerator delayBeforeGivingBackControl(List<RespinSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion);
        IEnumerator runEndExperienceAnimation(List<RespinSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion);
        IEnumerator runFirstRunOfExperience(RespinSideExperienceWin win, Action onCompletion, int spinsLeftForExperience);
        /// <summary>
        /// Runs as a plain call, not a coroutine, and still takes a completion callback.
        /// </summary>
        void showWinPopUpIfNeeded(Action onCompletion);
        void setReelSystemForFrame(ReelSystem reelSystem);
        IEnumerator animateLastRespin(int spinsLeftForExperience);
        IEnumerator runRespinsLeftPopup(int spinsLeftForExperience);
        void SetMachineSettings(MachineSettings _machineSettings, GameObject machine);
        void OnSpinStart();
    }
}
