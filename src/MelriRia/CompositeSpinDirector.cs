/*
 * Runs the composite-level end-of-spin sequence: side-experience wins, then big win, then level
 * up, with a pause spot reported before each stage and after each side-experience win. Its own
 * pause state is a set of string keys; any held key makes wasPaused true, and every pause spot
 * waits until all keys are released.
 */
using MelriRia;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public class CompositeSpinDirector : MonoBehaviour
	{
		public delegate void winCallBack(IWin win);
		public event winCallBack onWinCallBack;

		private bool wasPaused = false;
		private List<string> currentPauseKeys = new List<string> ();

		private List<ISideExperienceDirector> sideExperienceDirectors = new List<ISideExperienceDirector>();

		private IMachineView compositeView;

		public Action<ePauseSpotPosition, IMachineView> onPauseSpot { get; set; }

		public void construct(MachineSettings machineSettings, IMachineView view)
		{
			this.compositeView = view;
			// Only the wild-tunes flag adds a director; with it off the list stays empty and
			// runWinRoutine goes straight to the big-win stage.
			if (machineSettings.data.sideExperiencesConfiguration.hasWildTunesSideExperience) {
				this.sideExperienceDirectors.Add ( new WildTunesSideExperienceDirector() );
			}
		}

		public IEnumerator onEndSpinRoutine (ISpinResult compositeSpinResult, CompositeMachineView callerCompositeView)
		{
			// CompositeMachineView does not forward this key to the director, so the children
			// pause while this routine keeps running.
			callerCompositeView.Pause("CompositeDirectorPause");

			yield return StartCoroutine (runWinRoutine (compositeSpinResult));

			callerCompositeView.Continue("CompositeDirectorPause");
		}

		private IEnumerator runWinRoutine(ISpinResult compositeSpinResult)
		{
			List<IWin> wins = new List<IWin>();
			foreach (ISideExperienceDirector sideExperienceDirector in sideExperienceDirectors)
			{
				IWin win = sideExperienceDirector.getExperienceWinAfterLines(compositeSpinResult);
				wins.Add(win);
			}
			// All wins are gathered before any is reported; a null win gets no callback and no
			// pause spot.
			foreach (IWin experienceWin in wins) {
				if (experienceWin != null && this.onWinCallBack != null)
				{
					this.onWinCallBack(experienceWin);
					yield return PauseSpot(ePauseSpotPosition.SIDE_EXPERIENCE_WIN);
				}
			}

			yield return PauseSpot(ePauseSpotPosition.BEFORE_BIG_WIN);

			bool bigWinWasCalled = false;
			bool shouldDisplayBigWin = compositeSpinResult.bigWinType != BIG_WIN_TYPE.NONE;
		  
			// While paused the loop polls every 0.1 s; once unpaused it fires the big win once,
			// waits 1 s, and exits on the next pass unless paused again.
			while (shouldDisplayBigWin == true) {
			  
				if (this.wasPaused == true) 
				{					
				 	yield return new WaitForSeconds(0.1f);
			    } else if (bigWinWasCalled == true)
				{				
					shouldDisplayBigWin = false;
				} else
				{
					BigWin bigwin = new BigWin(compositeSpinResult.winAmount, compositeSpinResult.bigWinType);
					this.onWinCallBack(bigwin);
					bigWinWasCalled = true;

					yield return new WaitForSeconds(1);
				}
			}

			yield return PauseSpot(ePauseSpotPosition.BEFORE_LEVEL_UP);

			bool levelUpWasCalled = false;
			bool shouldCallLevelUp = compositeSpinResult.hasLevelUp;

			while (shouldCallLevelUp == true) {
				if (this.wasPaused == true) 
				{	
					yield return new WaitForSeconds(0.1f);
				} else if (levelUpWasCalled == true)
				{	
					shouldCallLevelUp = false;
				} else
				{
					onWinCallBack(new LevelUp(compositeSpinResult.levelUpAmount));
					levelUpWasCalled = true;
					yield return new WaitForSeconds(1);
				}
			}

			yield return PauseSpot(ePauseSpotPosition.BEFORE_SCATTER);
		}

		public Coroutine PauseSpot(ePauseSpotPosition pauseSpotPosition)
		{
			// When already paused the listener is not told; the returned coroutine still blocks
			// until every key is released.
			if (this.wasPaused == false)
			{
				onPauseSpot(pauseSpotPosition, compositeView);
			}
			return StartCoroutine (PauseRoutine ());
		}

		public IEnumerator PauseRoutine ()
		{
			while (wasPaused == true) {
				yield return new WaitForFixedUpdate ();
			}
		}

		public void Pause(string pauseKey)
		{
			if (!currentPauseKeys.Contains(pauseKey))
			{
				currentPauseKeys.Add(pauseKey);
			  	wasPaused = true;
			}
		}

		public void Continue(string pauseKey)
		{
			// Removes the key if held; wasPaused clears only when no keys remain, even if this key
			// was never added.
			if (currentPauseKeys.Contains(pauseKey))
			{
				currentPauseKeys.Remove(pauseKey);
			}
			if (currentPauseKeys.Count == 0)
				wasPaused = false;
		}
	}
}
