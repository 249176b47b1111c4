using System;
using System.Collections.Generic;

namespace MelriRia
{
    /// <summary>
    /// Plays the tall-symbol lock animation for one machine, identified by machineTag.
    /// </summary>
    public interface ITallSymbolLockAnimationController
    {
        void playAnimation(List<TallSymbolLockSideExperienceSymbolData> symbolsList, Action onComplete,string machineTag);
    }
}
