/*
 * Pulses a light over each reel, in one randomly chosen color, when beforeAllLinesShow is called;
 * every other entry point does nothing. Each pulse staggers the reels by DELAY_BETWEEN_REEL,
 * fading each light up to half alpha and back to zero, and NUM_OF_PULSES pulses run one after
 * another.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class RedWhiteBlueEntryPointsAnimator : MonoBehaviour, IEntryPointsAnimator
	{
		public bool ShouldAnimateOnScatterSpin { get; set; }

		public SpriteRenderer[] ReelsLights;
		public Color[] ReelsColors;
		public float FADE_IN_DURATION = 0.25f;
		public float FADE_OUT_DURATION = 0.25f;
		public int NUM_OF_PULSES = 2;
		public float DELAY_BETWEEN_REEL = 0.1f;

		private AbstractGoTween pulseAnimation(Color fadeInColor)
		{
			GoTweenFlow flow = new GoTweenFlow();
			// With the defaults and five lights, the last fade-in starts at 0.4 s, so one pulse
			// lasts 0.4 + 0.25 + 0.25 = 0.9 s.
			for (int i = 0; i < ReelsLights.Length; i++)
			{
				SpriteRenderer reel = ReelsLights[i];
				flow.insert(i * DELAY_BETWEEN_REEL, getChangeLightTween(reel, fadeInColor, 0.5f, FADE_IN_DURATION));
				// Each fade-out starts when that reel's staggered fade-in ends.
				flow.insert(i * DELAY_BETWEEN_REEL + FADE_IN_DURATION, getChangeLightTween(reel, fadeInColor, 0, FADE_OUT_DURATION));
			}
			return flow;
		}

		private IEnumerator playAnimation()
		{
			// Integer Random.Range excludes its upper bound, so any listed color can be chosen; an
			// empty ReelsColors array makes this index throw.
			Color fadeInColor = ReelsColors[Random.Range(0, ReelsColors.Length)];
			for (int i = 0; i < NUM_OF_PULSES; i++)
			{
				AbstractGoTween animation = pulseAnimation(fadeInColor);
				animation.play();
				yield return StartCoroutine(animation.waitForCompletion());
				// DELAY_BETWEEN_REEL doubles as the gap between pulses.
				yield return new WaitForSeconds(DELAY_BETWEEN_REEL);
			}
		}

		private AbstractGoTween getChangeLightTween(SpriteRenderer light, Color color, float alpha, float duration)
		{
			GoTweenConfig config1 = new GoTweenConfig();
			// Keeps the chosen color's RGB and sets only the target alpha.
			ColorTweenProperty colorProperty = new ColorTweenProperty("color", new Color(color.r, color.g, color.b, alpha));
			config1.addTweenProperty(colorProperty);
			return new GoTween(light, duration, config1, null);
		}

		public void beforeAllLinesShow()
		{
			StartCoroutine(playAnimation());
		}

		public void onWinCoroutineStart() { }

		public void runScatterWinAnimation() { }

		public void runBonusWinAnimation() { }

		public void runJackpotWinAnimation() { }

		public void runScatterSpinAnimation() { }

		public void runWinLinesAnimation(ISpinResult spinResult) { }

		public void resetEntryPointsData() { }

		public void runBigWinAnimation(IWin win) { }

	}
}
