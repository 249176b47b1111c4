/*
 * Experience-gain animation driven by a float percent, taking a callback named for the animation's
 * end.
 */
using System;


namespace MelriRia {
    public interface IExperienceGainAnimation {
        void ShowExperienceGainAnimation(float percent, Action onEnd);
    }
}
