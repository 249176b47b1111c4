/*
 * Stands in for the wild-multiplier animation controller without animating anything.
 * OnSpinEndEvent calls its completion callback at once, so the caller's spin flow continues
 * immediately.
 */
using System;
using UnityEngine;

namespace MelriRia {
public class RetroSevenWildMultiplierAnimator : MonoBehaviour, IWildMultiplierSideExperienceAnimationController {

    #region MonoBehaviour functions

    private void Start() { }

	private void Update() { }

    #endregion

    #region IWildMultiplierSideExperienceAnimationController interface

    public void SetMachineSettings(MachineSettings settings) {}

    public void OnSpinEndEvent(WildMultiplierSideExperienceWin win, Action onComplete) {
        onComplete();
    }

    public void OnSpinStartEvent() {
    }

    #endregion
}
}
