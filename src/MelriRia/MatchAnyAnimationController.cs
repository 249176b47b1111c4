/*
 * Plays the match-any symbol animation on the runner component of the same GameObject, then calls
 * a completion action. RunMatchAnyAnimation runs two coroutines in turn: the runner's animation
 * followed by the wild animation duration, then the start delay plus the animation duration.
 * SetMachineSettings only stores the settings.
 */
using System.Collections;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public class MatchAnyAnimationController : UnityEngine.MonoBehaviour
	{
		private ISideExperienceAnimationRunner animationRunner;
		private MachineSettings _machineSettings;

		private void Awake()
		{
			// Looked up in Awake, so the runner component must already be on this GameObject at
			// that point.
			animationRunner = (ISideExperienceAnimationRunner)this.gameObject.GetComponent(typeof(ISideExperienceAnimationRunner));
		}

		public void SetMachineSettings(MachineSettings machineSettings)
		{
			_machineSettings = machineSettings;
		}
		
		public void RunMatchAnyAnimation(List<MatchAnySideExperienceSymbolData> symbolsList, Action onCompletion)
		{
			// The second wait starts only in the first one's callback, so completion fires after
			// both delays: the runner's animation, then wild duration plus start delay plus
			// animation duration.
			base.StartCoroutine(PlayWildAnimationCoroutine(symbolsList, () =>
			{
				base.StartCoroutine(runAnimationDelays(onCompletion));
			}));
		}
		
		private IEnumerator PlayWildAnimationCoroutine(List<MatchAnySideExperienceSymbolData> symbolsList, Action onCompletion)
		{
			// Yielding on the started coroutine waits until the runner's animation has fully
			// finished.
			yield return base.StartCoroutine(animationRunner.runSideExperienceAnimation(symbolsList));
			yield return new UnityEngine.WaitForSeconds(animationRunner.wildAnimationDuration);
			if (onCompletion != null)
			{
				onCompletion.Invoke();	
			}
		}

		private IEnumerator runAnimationDelays(Action onCompletion)
		{
			yield return new UnityEngine.WaitForSeconds(animationRunner.animationStartDelay + animationRunner.animationDuration);
			if (onCompletion != null)
			{
				onCompletion.Invoke();
			}
		}
	}
}
