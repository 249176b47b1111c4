/*
 * Reward animation controller initialised with a machine object that animates side-experience
 * result data and takes a completion callback.
 */
using System;
using UnityEngine;


namespace MelriRia {
    public interface IRerwardOnTriggerAnimationController {
        void runRewardAnimation(ISideExperienceResultData sideExperienceResultData, Action onComplete);
        void init(GameObject machine);
    }
}
