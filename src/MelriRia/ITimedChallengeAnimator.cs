/*
 * Drives a timed challenge's display: bar progress against a goal, symbol collection, the
 * challenge-complete screen with its close callback, resets on a new challenge, and spin-start
 * display.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace MelriRia
{
    public interface ITimedChallengeAnimator
    {
        /// <summary>
        /// Enumerator form for animated progress; setInitialBarProgression sets the starting value
        /// as a plain call.
        /// </summary>
        IEnumerator setBarProgression(int challengeProgress, int challengeGoal);
        IEnumerator runSymbolCollection(List<TimedChallengeSideExperienceSymbolData> _sideExperienceResultSymbols);
        void setInitialBarProgression(int challengeProgress, int challengeGoal);
        void onChallengeComplete(TimedChallengeResultData challengeData, System.Action onWinScreenClose);
        /// <summary>
        /// Takes a sprite name, a digit count and the remaining duration.
        /// </summary>
        void setSymbolCollectionSprite(string spriteName,int numberOfDigits,int remainingDuration);
        void setNonSymbolCollectChallenge();
        void resetBar(TimedChallenge challenge);
        void OnNewChallenge(TimedChallenge challenge);
        void simulateBarClick();
        void DisplaySideExperienceOnSpinStart(ISpinResult spinResult);
        void setTextChallengeOver(TimedChallenge challenge);
    }
}
