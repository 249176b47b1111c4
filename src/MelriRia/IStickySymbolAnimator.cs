/*
 * Animator for sticky symbols: runs an animation over symbol data with a completion callback,
 * yields an enumerator after line display, and is given machine settings and a reel system.
 */
using System.Collections.Generic;
using System;

namespace MelriRia
{
    public interface IStickySymbolAnimator
    {
        void RunStickySymbolsAnimation(List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion);
        System.Collections.IEnumerator OnAfterLinesDisplay(StickySymbolsSideExperienceWin win);
        void SetMachineSettings(MachineSettings machineSettings);
        void setReelSystemForAnimation(ReelSystem reelsystem);
        void OnSpinEnd();
    }

}
