/*
 * Animation controller given machine settings that runs a wild animation over a list of per-symbol
 * data and takes a completion callback.
 */
using System.Collections.Generic;
using System;


namespace MelriRia {
public interface IConstReelsChangedSideExperienceAnimationController {
        void SetMachineSettings(MachineSettings settings);
        void RunWildAnimation(List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsSideExperienceData, Action onCompletion);
    }
}
