/*
 * Runs a side-experience animation coroutine over match-any symbol data and exposes float
 * durations and a start delay.
 */
using System.Collections;
using System.Collections.Generic;

namespace MelriRia {
    public interface ISideExperienceAnimationRunner {
        IEnumerator runSideExperienceAnimation(List<MatchAnySideExperienceSymbolData> symbolList);

        float animationDuration{get;}
        float animationStartDelay {get;}
        float wildAnimationDuration{get;}
    }
}
