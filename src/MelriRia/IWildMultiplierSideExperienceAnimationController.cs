/*
 * Given machine settings; hooks spin start, and on spin end takes the win and a completion
 * callback.
 */
using System;

namespace MelriRia
{
    public interface IWildMultiplierSideExperienceAnimationController
    {
        void SetMachineSettings(MachineSettings settings);
        void OnSpinEndEvent(WildMultiplierSideExperienceWin win, Action onComplete);
        void OnSpinStartEvent();
    }
}
