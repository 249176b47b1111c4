/*
 * Shows a timed challenge: a countdown clock, a progress bar and symbol collection, all driven
 * through challengeAnimator. DisplayInitialState sets up the first challenge from the result set,
 * wires getNewChallengeAction and the data's refresh callback, and starts a countdown coroutine
 * that ticks once per second. For each timed-challenge win, winRoutine plays symbol collection and
 * advances the bar. When a challenge is completed, it pays the prize through onWinEnd from the
 * animator's completion callback and requests the next challenge. onTimerOver and
 * onChallengeRefresh each stop the tracked clock before starting a new one. challengeAnimator and
 * settings must be assigned before these paths run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class TimedChallengeSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
    {
        /// <summary>
        /// Receives the countdown as zero-padded mm:ss from showRemainingTimeAsClock.
        /// </summary>
        public TMPro.TextMeshPro timerObject;
        public TMPro.TextMeshPro description;

        /// <summary>
        /// Built in DisplayInitialState around that call's result data. It starts the next
        /// challenge when the guard allows, and winRoutine invokes it after a challenge is
        /// completed.
        /// </summary>
        System.Action getNewChallengeAction;
        System.Action<TimedChallenge> refreshChallenge;

        /// <summary>
        /// Handle of the running countdown, kept so it can be stopped before a replacement starts.
        /// Without that, two coroutines would both write timerObject.
        /// </summary>
        Coroutine clockCoroutine;
        /// <summary>
        /// The challenge the clock and bar currently show. It is read when the countdown reaches
        /// zero and when the bar is reset after a completion.
        /// </summary>
        TimedChallenge currentRunningChallenge;
        private bool isInSpin;
        /// <summary>
        /// Set when a new challenge is requested and cleared only at the end of onTimerOver. A
        /// nested getNewChallengeAction call during startNewChallenge or onTimerOver therefore does
        /// not start a second challenge.
        /// </summary>
        private bool blockNewChallengeStarting;

        /// <summary>
        /// Assigned from outside. Spin start, initial display, win display and challenge changes
        /// all call it without a null check.
        /// </summary>
        public ITimedChallengeAnimator challengeAnimator;

        private MachineSettings settings;
        public TimedChallengeSideExperienceDisplayer()
        {
        }

        /// <summary>
        /// Must be called before a COLLECT_SYMBOL challenge is set up, because its sprite names are
        /// looked up through these settings.
        /// </summary>
        public void setMachineSettings(MachineSettings machineSettings)
        {
            settings = machineSettings;
        }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
        }

        /// <summary>
        /// Starts winRoutine only for SIDE_EXPERIENCE wins of side type TIMED_CHALLENGE_WIN; any
        /// other win gets no onWinEnd call.
        /// </summary>
        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                if (((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.TIMED_CHALLENGE_WIN)
                {
                    TimedChallengeSideExperienceWin winType = win as TimedChallengeSideExperienceWin;
                    StartCoroutine(winRoutine(win, isStopSpinPressed ,onWinEnd));
                }
            }
        }

        /// <summary>
        /// When any timed-challenge entry is completed, the closing onWinEnd(0) is skipped and the
        /// prize is reported from the animator's completion callback instead. Otherwise onWinEnd
        /// receives 0 once the symbol collection has finished.
        /// </summary>
        IEnumerator winRoutine(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            bool runOnWinEnd = true;
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                if (((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.TIMED_CHALLENGE_WIN)
                {
                    TimedChallengeSideExperienceWin timedWin = win as TimedChallengeSideExperienceWin;
                    if (timedWin._sideExperienceResultSymbols != null)
                    {
                        // Symbol collection plays first and is waited for, so the bar only moves
                        // after it.
                        yield return StartCoroutine(challengeAnimator.runSymbolCollection(timedWin._sideExperienceResultSymbols));
                    }
                     
                    foreach (var result in timedWin.SideExperienceResultData)
                    {
                        if (result.type == SideExperienceDataType.TIMED_CHALLENGE_DATA)
                        {
                            TimedChallengeResultData data = result as TimedChallengeResultData;
                            if (data.challenge.challengeType == eTimedChallengeType.FIVE_OF_A_KIND)
                            {
                                    
                            }
                        }
                    }

                    foreach (var result in timedWin.SideExperienceResultData)
                    {
                        if (result.type == SideExperienceDataType.TIMED_CHALLENGE_DATA)
                        {
                            TimedChallengeResultData data = result as TimedChallengeResultData;
                            if (data.challenge.challengeType == eTimedChallengeType.BLACKOUT)
                            {
                                
                            }
                        }
                    }

                    foreach (var result in timedWin.SideExperienceResultData)
                    {
                        if (result.type == SideExperienceDataType.TIMED_CHALLENGE_DATA)
                        {
                            TimedChallengeResultData data = result as TimedChallengeResultData;
                            // A completed challenge waits for the bar to fill before the
                            // animator's completion sequence runs.
                            if (data.challengeCompleted)
                            {
                                runOnWinEnd = false;
                                yield return StartCoroutine(challengeAnimator.setBarProgression(data.challenge.challengeProgress, data.challenge.challengeGoal));
                                // The callback first requests a new challenge, which synchronously
                                // replaces currentRunningChallenge through onTimerOver. It then
                                // pays out, so the final resetBar call receives the new challenge
                                // rather than the completed one.
                                challengeAnimator.onChallengeComplete(data, () =>
                                {
                                    if (getNewChallengeAction != null)
                                    {
                                        getNewChallengeAction();
                                    }
                                    if (onWinEnd != null)
                                    {
                                        long winAmount = 0;
                                        // For example, a prize of 500 with a bonus of 200 pays 700
                                        // when completed in time, and 500 otherwise.
                                        if (data.completedInTime)
                                        {
                                            winAmount = data.challengePrize + data.challengeBonus;
                                        }
                                        else
                                        {
                                            winAmount = data.challengePrize;
                                        }

                                        onWinEnd(winAmount);
                                    }

                                    challengeAnimator.resetBar(currentRunningChallenge);
                                });
                            }
                            else
                            {
                                // This bar animation is not awaited, so onWinEnd(0) can fire while
                                // the bar is still moving.
                                StartCoroutine(challengeAnimator.setBarProgression(data.challenge.challengeProgress, data.challenge.challengeGoal));
                            }
                        }
                    }
                }
            }

            if (onWinEnd != null && runOnWinEnd)
            {
                onWinEnd(0);
            }
        }



        /// <summary>
        /// isInSpin stays true until DisplaySideExperienceOnSpinEnd clears it.
        /// </summary>
        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            challengeAnimator.DisplaySideExperienceOnSpinStart(spinResult);

            isInSpin = true;
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
            isInSpin = false;
        }

        /// <summary>
        /// simulateBarClick runs before the result data is read. Each TIMED_CHALLENGE_DATA entry
        /// replaces getNewChallengeAction with a closure over that entry, so later new challenges
        /// are requested through the last one found.
        /// </summary>
        public void DisplayInitialState(ResultSet spinResult)
        {
            challengeAnimator.simulateBarClick();
            foreach (var result in spinResult.GetSideExperiencesResultData())
            {

                if (result.type == SideExperienceDataType.TIMED_CHALLENGE_DATA)
                {
                    
                    TimedChallengeResultData data = result as TimedChallengeResultData;
                    getNewChallengeAction = () =>
                    {
                        if (!blockNewChallengeStarting)
                        {
                            blockNewChallengeStarting = true;
                            onTimerOver(data.startNewChallenge());
                        }
                        
                    };
                    // Lets the result data push a replacement challenge, which restarts the clock
                    // through onChallengeRefresh.
                    data.refreshChallengeAction = onChallengeRefresh;
                    initialzeChallenge(data as TimedChallengeResultData);
                }
            }
        }

        public void DisplayInitialState(CompositeResultSet compResultSet)
        {
        }

        //this function is responsible for the initial challenge that we have when the game starts, refresh based on BE time left
        private void initialzeChallenge(TimedChallengeResultData timedChallengeResultData)
        {
            // Recorded before the animator is told, so that later timer-over text and bar resets
            // refer to this challenge.
            currentRunningChallenge = timedChallengeResultData.challenge;
            challengeAnimator.OnNewChallenge(timedChallengeResultData.challenge);
            if (timedChallengeResultData.challenge.challengeType == eTimedChallengeType.COLLECT_SYMBOL)
            {
                List<string> spriteList = settings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(timedChallengeResultData.challenge.symbolToCollect);
                // The goal's digit count is passed, for example a goal of 150 gives 3.
                // spriteList[0] requires the symbol to have at least one sprite name.
                challengeAnimator.setSymbolCollectionSprite(spriteList[0], timedChallengeResultData.challenge.challengeGoal.ToString().Length, currentRunningChallenge.remainingDuration);
            }
            else
            {
                challengeAnimator.setNonSymbolCollectChallenge();
            }

            challengeAnimator.setInitialBarProgression(timedChallengeResultData.challenge.challengeProgress, timedChallengeResultData.challenge.challengeGoal);
            // The clock starts from challengeTimeLeftInSeconds, while the sprite setup above
            // receives remainingDuration.
            clockCoroutine = StartCoroutine(timedChallengeTimerIterator(timedChallengeResultData.challengeTimeLeftInSeconds, getNewChallengeAction));
        }

        //this is the iterator timer that runs for a new challange
        public IEnumerator timedChallengeTimerIterator(int secondsToRun, Action onTimerEnd)
        {
            // Counts down one unit per second. For example, 3 shows 00:02, 00:01 and 00:00,
            // followed by the challenge-over text. Zero or less shows 00:00 at once and ends
            // without the challenge-over text.
            int remainingTime = secondsToRun;

            if (remainingTime <= 0)
            {
                showRemainingTimeAsClock(0);
            }

            while (remainingTime > 0)
            {
                // WaitForSeconds follows scaled time, so the clock drifts if Time.timeScale is not
                // 1.
                yield return new WaitForSeconds(1);
                remainingTime--;
                showRemainingTimeAsClock(remainingTime);
                if (remainingTime <= 0)
                {
                    challengeAnimator.setTextChallengeOver(currentRunningChallenge);
                }
            }
        }


        /// <summary>
        /// Zero-pads minutes and seconds: 125 gives 02:05 and 3600 gives 60:00. Minutes above 99
        /// print three digits. Callers pass only values of zero or more.
        /// </summary>
        private void showRemainingTimeAsClock(int remainingTime)
        {
            string minutesString = string.Empty;
            string secondsString = string.Empty;

            int minutes = remainingTime / 60;
            int seconds = remainingTime % 60;

            if (minutes < 10)
            {
                minutesString = "0" + minutes;
            }
            else
            {
                minutesString = minutes.ToString();
            }

            if (seconds < 10)
            {
                secondsString = "0" + seconds;
            }
            else
            {
                secondsString = seconds.ToString();
            }

            timerObject.text = minutesString + ":" + secondsString;
        }

        /// <summary>
        /// Runs synchronously inside getNewChallengeAction. Unlike the other setup paths, it passes
        /// 0 as the duration to setSymbolCollectionSprite. The guard is cleared only after the new
        /// clock has started.
        /// </summary>
        private void onTimerOver(TimedChallenge newChallengeToStart)
        {
            if (clockCoroutine != null)
                StopCoroutine(clockCoroutine);

            currentRunningChallenge = newChallengeToStart;
            // The sprite is set before OnNewChallenge here, which is the reverse of the order in
            // initialzeChallenge.
            if (newChallengeToStart.challengeType == eTimedChallengeType.COLLECT_SYMBOL)
            {
                List<string> spriteList = settings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(newChallengeToStart.symbolToCollect);
                challengeAnimator.setSymbolCollectionSprite(spriteList[0], newChallengeToStart.challengeGoal.ToString().Length, 0);
            }
            else
            {
                challengeAnimator.setNonSymbolCollectChallenge();
            }

            challengeAnimator.OnNewChallenge(newChallengeToStart);
            clockCoroutine = StartCoroutine(timedChallengeTimerIterator(newChallengeToStart.remainingDuration, getNewChallengeAction));
            blockNewChallengeStarting = false;
        }

        /// <summary>
        /// Performs the same restart as onTimerOver, but it is invoked through the data's
        /// refreshChallengeAction and does not touch blockNewChallengeStarting.
        /// </summary>
        private void onChallengeRefresh(TimedChallenge challengeData)
        {
            currentRunningChallenge = challengeData;
            if (clockCoroutine != null)
                StopCoroutine(clockCoroutine);

            if (challengeData.challengeType == eTimedChallengeType.COLLECT_SYMBOL)
            {
                List<string> spriteList = settings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(challengeData.symbolToCollect);
                challengeAnimator.setSymbolCollectionSprite(spriteList[0], challengeData.challengeGoal.ToString().Length, currentRunningChallenge.remainingDuration);
            }
            else
            {
                challengeAnimator.setNonSymbolCollectChallenge();
            }

            challengeAnimator.OnNewChallenge(challengeData);
            clockCoroutine = StartCoroutine(timedChallengeTimerIterator(challengeData.remainingDuration, getNewChallengeAction));
        }

        /// <summary>
        /// Uses the same type checks as DisplaySideExperience, so it returns true exactly for the
        /// wins that method animates.
        /// </summary>
        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                if (((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.TIMED_CHALLENGE_WIN)
                {
                    return true;
                }
            }

            return false;
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        public void OnMachineExit()
        {
        }

        public void onBetUpPressed()
        {
        }

        public void onBetDownPressed()
        { }

        public void onMaxBetPressed()
        { }

        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
        /// <summary>
        /// Auto-properties that start false unless set from outside.
        /// </summary>
        public bool shouldDisableQuickSpin { get; set; }

        public bool shouldDisableStopSpin { get; set; }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
        }
    }
}
