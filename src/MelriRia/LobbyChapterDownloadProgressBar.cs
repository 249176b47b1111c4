/*
 * Full-screen chapter download indicator. StartDownloadSequence zeroes the bar and bounces the
 * dimmed bar and the label in from zero scale, then starts endless gentle pulsing on the bar group
 * and label. SetProgress clips the bar to the given fraction. FinishDownloadSequence stops those
 * flows and shrinks both elements to zero over one second, then closes the Screen and calls
 * OnClose. OnDestroy tears down the flows and the remaining tweens on these transforms.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MelriRia;
using Stores;
using SmartLocalization;

using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class LobbyChapterDownloadProgressBar : MonoBehaviour
	{
		public GameObject _barsGroup;
		public tk2dSprite _dimmedProgressBar;
		public tk2dClippedSprite _progressBar;
		public TMPro.TextMeshPro _downloadingText;
		public Action OnClose;

		private Screen _screen;
		private GoTweenFlow _scaleOutTweenFlow;
		private GoTweenFlow _barsGroupsScaleTweenFlow;
		private GoTweenFlow _downloadingTextScaleTweenFlow;

		void Start() 
		{
			_screen = GetComponent<Screen>();
        }

		void Update() 
		{
		}

		public void SetProgress(float progress)
		{
			var progressBarCliprect = _progressBar.ClipRect;
			// Progress is clamped to 0..1 and used as the clip rect height, so 0.3 leaves 30% of
			// the clip height and 1.7 counts as full.
			progressBarCliprect.height = Mathf.Clamp (progress, 0f, 1f);
			_progressBar.ClipRect = progressBarCliprect;
		}

		private void OnDestroy()
		{
			if (_barsGroupsScaleTweenFlow != null)
			{
				_barsGroupsScaleTweenFlow.destroy();
			}

			if (_downloadingTextScaleTweenFlow != null)
			{
				_downloadingTextScaleTweenFlow.destroy();
			}

			if (_scaleOutTweenFlow != null)
			{
				_scaleOutTweenFlow.destroy();
			}

			Go.killAllTweensWithTarget(_dimmedProgressBar.transform);
			Go.killAllTweensWithTarget(_downloadingText.transform);
		}

		public void StartDownloadSequence()
		{
			FadeIn();
		}

		public void FinishDownloadSequence()
		{
			FadeOut(() => 
			{
				_screen.Close();

				if (OnClose != null)
				{
					OnClose();
				}
			});
		}

		private void FadeIn()
		{
			SetProgress(0f);

			var scaleInGoTween = GetScaleTween (_dimmedProgressBar.gameObject, Vector3.zero, Vector3.one, 1f, GoEaseType.BounceOut);			
        	var textcaleOutGoTween = GetScaleTween (_downloadingText.gameObject, Vector3.zero, Vector3.one, 1f, GoEaseType.BounceOut);

        	_scaleOutTweenFlow = new GoTweenFlow ();
        	_scaleOutTweenFlow.insert (0f, scaleInGoTween);
        	// The label starts half a second after the bar, and each bounces in over one second.
        	_scaleOutTweenFlow.insert (0.5f, textcaleOutGoTween);
        	_scaleOutTweenFlow.play ();

			_scaleOutTweenFlow.setOnCompleteHandler((tween) =>
			{
				// setIterations(-1) repeats indefinitely. Each flow grows to 1.05 and returns to
				// 1, so these flows have to be destroyed before fading out and on destroy.
				_barsGroupsScaleTweenFlow = new GoTweenFlow (new GoTweenCollectionConfig ().setIterations (-1));
        		_barsGroupsScaleTweenFlow.insert (0f, _barsGroup.transform.scaleTo (1.5f, new Vector3 (1.05f, 1.05f, 1f)));
        		_barsGroupsScaleTweenFlow.insert (1f, _barsGroup.transform.scaleTo (1.5f, new Vector3 (1f,1f,1f)));
        		_barsGroupsScaleTweenFlow.play ();

				_downloadingTextScaleTweenFlow = new GoTweenFlow (new GoTweenCollectionConfig ().setIterations (-1));
        		_downloadingTextScaleTweenFlow.insert (0f, _downloadingText.transform.scaleTo (1f, new Vector3 (1.05f, 1.05f, 1f)));
        		_downloadingTextScaleTweenFlow.insert (1f, _downloadingText.transform.scaleTo (1f, new Vector3 (1f,1f,1f)));
        		_downloadingTextScaleTweenFlow.play ();
			});
		}

		/// <summary>
		/// Sets the starting scale immediately, then builds an unstarted tween toward scaleTo with
		/// the given easing; the caller adds it to a flow or to Go to run it.
		/// </summary>
		private GoTween GetScaleTween (GameObject obj, Vector3 scaleFrom, Vector3 scaleTo, float duration, GoEaseType easeType)
    	{
    	    obj.transform.localScale = scaleFrom;

    	    var scaleProperty = new ScaleTweenProperty (scaleTo, false);
    	    var scaleConfig = new GoTweenConfig ();
    	    scaleConfig.addTweenProperty (scaleProperty);
    	    scaleProperty.setEaseType (easeType);
    	    var goTween = new GoTween (obj.transform, duration, scaleConfig, t => { });

    	    return goTween;
    	}

		private void FadeOut(Action onCompletion)
		{
			StartCoroutine(FadeOutCoroutine(onCompletion));
		}
		
		private	IEnumerator FadeOutCoroutine(Action onCompletion)
		{
			if (_barsGroupsScaleTweenFlow != null)
			{
				_barsGroupsScaleTweenFlow.destroy ();
			}
			if (_downloadingTextScaleTweenFlow != null)
			{
				_downloadingTextScaleTweenFlow.destroy ();
			}
			if (_scaleOutTweenFlow != null)
			{
				_scaleOutTweenFlow.destroy ();
				// Nulling _scaleOutTweenFlow keeps OnDestroy from destroying it a second time.
				_scaleOutTweenFlow = null;
			}

			// The shrinks start from the current scale, so a fade-out during the bounce-in
			// continues from wherever the bounce stopped.
			var dimmedProgressBarScaleTween = GetScaleTween (_dimmedProgressBar.gameObject, _dimmedProgressBar.transform.localScale, Vector3.zero, 1f, GoEaseType.SineIn);
			var downloadingTextScaleTween = GetScaleTween (_downloadingText.gameObject, _downloadingText.transform.localScale, Vector3.zero, 1f, GoEaseType.SineIn);

			Go.addTween (dimmedProgressBarScaleTween);
    		Go.addTween (downloadingTextScaleTween);

			// Matches the one-second shrink before closing the screen.
			yield return new WaitForSeconds(1f);

			if (onCompletion != null)
			{
				onCompletion();
			}
		}
	}
}
