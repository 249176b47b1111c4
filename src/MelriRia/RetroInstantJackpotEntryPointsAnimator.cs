/*
 * Lights the yellow and purple bars above and below the reels in one of five randomly chosen
 * patterns when a win is shown. Every win entry point funnels into runOnWinAnimation, which lets
 * only the first call after onWinCoroutineStart through; starting a pattern stops a still-flagged
 * earlier one and switches all bars off first. The patterns treat the yellow bars followed by the
 * purple bars as one row per side and toggle GameObjects on and off between timed waits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public class RetroInstantJackpotEntryPointsAnimator : MonoBehaviour, IEntryPointsAnimator
	{
		public bool ShouldAnimateOnScatterSpin { get; set; }

		public GameObject[] upperYellowBars;
		public GameObject[] lowerYellowBars;
		public GameObject[] upperPurpleBars;
		public GameObject[] lowerPurpleBars;

		/// <summary>
		/// Cleared by onWinCoroutineStart and set by the first animation request after it, so later
		/// requests in the same cycle are ignored.
		/// </summary>
		private bool blockAnimationFromRunningAgain;

		/// <summary>
		/// Handle of the last pattern started, kept so runStageWinAnimation can stop it.
		/// </summary>
		private Coroutine previousAnimationCoroutine;
		/// <summary>
		/// While true, runStageWinAnimation stops the stored coroutine and turns every bar off
		/// before starting a new pattern.
		/// </summary>
		private bool isPreviousAnimationRunning;

		public void onWinCoroutineStart()
		{
			blockAnimationFromRunningAgain = false;
		}

		public void beforeAllLinesShow()
		{
			runOnWinAnimation();
		}

		public void runScatterWinAnimation()
		{
			runOnWinAnimation();
		}

		public void runBonusWinAnimation()
		{
			runOnWinAnimation();
		}

		public void runJackpotWinAnimation()
		{
			runOnWinAnimation();
		}

		public void runScatterSpinAnimation()
		{
			runOnWinAnimation();
		}

		public void runWinLinesAnimation(ISpinResult spinResult)
		{
			runOnWinAnimation();
		}

		/// <summary>
		/// These two do nothing; the block flag is reset only by onWinCoroutineStart.
		/// </summary>
		public void resetEntryPointsData() { }

		public void runBigWinAnimation(IWin win) { }

		private void runOnWinAnimation()
		{
			if (!blockAnimationFromRunningAgain)
			{
				blockAnimationFromRunningAgain = true;
				runStageWinAnimation();
			}
		}

		private void runStageWinAnimation()
		{
			if (isPreviousAnimationRunning)
			{
				StopCoroutine(previousAnimationCoroutine);
				// Turns every bar off so the stopped pattern leaves nothing lit; the lower arrays
				// are indexed with the upper arrays' lengths, so each lower array needs at least
				// as many entries as its upper one.
				for (int i = 0; i < upperPurpleBars.Length; i++)
				{
					upperPurpleBars[i].SetActive(false);
					lowerPurpleBars[i].SetActive(false);
				}
				for (int i = 0; i < upperYellowBars.Length; i++)
				{
					upperYellowBars[i].SetActive(false);
					lowerYellowBars[i].SetActive(false);
				}
			}

			isPreviousAnimationRunning = true;

			// Integer Random.Range excludes 5, so the value is 0 to 4, each case is reachable and
			// the default never runs.
			switch (Random.Range(0, 5))
			{
				case 0:
					previousAnimationCoroutine = StartCoroutine(runBlinkAnimation());
					break;
				case 1:
					previousAnimationCoroutine = StartCoroutine(runUpperRightLowerLeftAnimation());
					break;
				case 2:
					previousAnimationCoroutine = StartCoroutine(runRunningRightLightsAnimation());
					break;
				case 3:
					previousAnimationCoroutine = StartCoroutine(runSporadicBlinkAnimation());
					break;
				case 4:
					previousAnimationCoroutine = StartCoroutine(runCrossLightAnimation());
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Flashes all bars on and off twice: the steps set on, off, on, off and wait 0.6, 0.2, 0.6
		/// and 0.6 s, about 2 s in all, ending with everything off.
		/// </summary>
		private IEnumerator runBlinkAnimation()
		{
			bool isOn = true;
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < upperYellowBars.Length; j++)
				{
					upperYellowBars[j].SetActive(isOn);
					lowerYellowBars[j].SetActive(isOn);
				}
				for (int j = 0; j < upperPurpleBars.Length; j++)
				{
					upperPurpleBars[j].SetActive(isOn);
					lowerPurpleBars[j].SetActive(isOn);
				}
				isOn = !isOn;
				float timeToWait = 0f;
				if (i == 1)
				{
					timeToWait = 0.2f;
				}
				else
				{
					timeToWait = 0.6f;
				}
				yield return new WaitForSeconds(timeToWait);
			}

			isPreviousAnimationRunning = false;
		}

		private IEnumerator runSporadicBlinkAnimation()
		{
			// Yellow bars come first and purple after, so index 0 is the first yellow bar; the
			// other patterns build the same combined rows.
			GameObject[] upperBarToUse = new GameObject[upperPurpleBars.Length + upperYellowBars.Length];
			GameObject[] lowerBarToUse = new GameObject[lowerPurpleBars.Length + lowerYellowBars.Length];
			for (int i = 0; i < upperBarToUse.Length; i++)
			{
				if (i < upperYellowBars.Length)
				{
					upperBarToUse[i] = upperYellowBars[i];
					lowerBarToUse[i] = lowerYellowBars[i];
				}
				else
				{
					upperBarToUse[i] = upperPurpleBars[i - upperYellowBars.Length];
					lowerBarToUse[i] = lowerPurpleBars[i - upperYellowBars.Length];
				}
			}
			// Six 0.2 s frames alternate a checkerboard: on even frames even positions are lit and
			// odd positions dark, odd frames swap them, and all bars are switched off at the end.
			for (int i = 0; i < 6; i++)
			{
				bool isOn = false;
				if (i % 2 == 0)
				{
					isOn = true;
				}
				for (int j = 0; j < upperBarToUse.Length; j++)
				{
					if (j % 2 == 0)
					{
						upperBarToUse[j].SetActive(isOn);
						lowerBarToUse[j].SetActive(isOn);
					}
					else
					{
						upperBarToUse[j].SetActive(!isOn);
						lowerBarToUse[j].SetActive(!isOn);
					}
				}

				yield return new WaitForSeconds(0.2f);
			}
			for (int i = 0; i < upperBarToUse.Length; i++)
			{
				upperBarToUse[i].SetActive(false);
				lowerBarToUse[i].SetActive(false);
			}
		}

		/// <summary>
		/// Runs a light from left to right with trailing lights two and four positions behind, each
		/// frame lasting 0.05 s; e.g. with six bars, step 5 lights positions 5, 3 and 1.
		/// </summary>
		private IEnumerator runRunningRightLightsAnimation()
		{
			GameObject[] upperBarToUse = new GameObject[upperPurpleBars.Length + upperYellowBars.Length];
			GameObject[] lowerBarToUse = new GameObject[lowerPurpleBars.Length + lowerYellowBars.Length];
			for (int i = 0; i < upperBarToUse.Length; i++)
			{
				if (i < upperYellowBars.Length)
				{
					upperBarToUse[i] = upperYellowBars[i];
					lowerBarToUse[i] = lowerYellowBars[i];
				}
				else
				{
					upperBarToUse[i] = upperPurpleBars[i - upperYellowBars.Length];
					lowerBarToUse[i] = lowerPurpleBars[i - upperYellowBars.Length];
				}
			}
			for (int i = 0; i < upperBarToUse.Length; i++)
			{
				upperBarToUse[i].SetActive(true);
				lowerBarToUse[i].SetActive(true);
				if (i >= 2)
				{
					upperBarToUse[i - 2].SetActive(true);
					lowerBarToUse[i - 2].SetActive(true);
				}
				if (i >= 4)
				{
					upperBarToUse[i - 4].SetActive(true);
					lowerBarToUse[i - 4].SetActive(true);
				}

				yield return new WaitForSeconds(0.05f);

				upperBarToUse[i].SetActive(false);
				lowerBarToUse[i].SetActive(false);
				if (i >= 2)
				{
					upperBarToUse[i - 2].SetActive(false);
					lowerBarToUse[i - 2].SetActive(false);
				}
				if (i >= 4)
				{
					upperBarToUse[i - 4].SetActive(false);
					lowerBarToUse[i - 4].SetActive(false);
				}

			}
			// The tail lets the trailing lights leave the row: with six bars the steps light 2 and
			// 4, then 3 and 5, then 4, then 5; this needs at least four bars in total.
			for (int i = 4; i > 0; i--)
			{
				upperBarToUse[upperBarToUse.Length - i].SetActive(true);
				lowerBarToUse[upperBarToUse.Length - i].SetActive(true);
				if (i > 2)
				{
					upperBarToUse[upperBarToUse.Length - i + 2].SetActive(true);
					lowerBarToUse[upperBarToUse.Length - i + 2].SetActive(true);
				}

				yield return new WaitForSeconds(0.05f);

				upperBarToUse[upperBarToUse.Length - i].SetActive(false);
				lowerBarToUse[upperBarToUse.Length - i].SetActive(false);
				if (i > 2)
				{
					upperBarToUse[upperBarToUse.Length - i + 2].SetActive(false);
					lowerBarToUse[upperBarToUse.Length - i + 2].SetActive(false);
				}
			}

			isPreviousAnimationRunning = false;
		}

		/// <summary>
		/// Two sweeps of 0.025 s per bar with a 0.2 s pause after each: the first runs the upper
		/// row left to right while the lower row runs right to left, and swapping the arrays makes
		/// the second sweep run the opposite way on each row.
		/// </summary>
		private IEnumerator runUpperRightLowerLeftAnimation()
		{
			GameObject[] upperBarToUse = new GameObject[upperPurpleBars.Length + upperYellowBars.Length];
			GameObject[] lowerBarToUse = new GameObject[lowerPurpleBars.Length + lowerYellowBars.Length];
			for (int i = 0; i < upperBarToUse.Length; i++)
			{
				if (i < upperYellowBars.Length)
				{
					upperBarToUse[i] = upperYellowBars[i];
					lowerBarToUse[i] = lowerYellowBars[i];
				}
				else
				{
					upperBarToUse[i] = upperPurpleBars[i - upperYellowBars.Length];
					lowerBarToUse[i] = lowerPurpleBars[i - upperYellowBars.Length];
				}
			}
			for (int i = 0; i < 2; i++)
			{
				if (i == 1)
				{
					GameObject[] tmpUpperBarToUse = upperBarToUse;
					upperBarToUse = lowerBarToUse;
					lowerBarToUse = tmpUpperBarToUse;
				}
				for (int j = 0; j < upperBarToUse.Length; j++)
				{
					upperBarToUse[j].SetActive(true);
					lowerBarToUse[upperBarToUse.Length - 1 - j].SetActive(true);
					yield return new WaitForSeconds(0.025f);
					upperBarToUse[j].SetActive(false);
					lowerBarToUse[upperBarToUse.Length - 1 - j].SetActive(false);
				}
				yield return new WaitForSeconds(0.2f);
			}
		}

		/// <summary>
		/// Two lights start at both ends of each row, meet and pass in the middle, lit on both rows
		/// at once for 0.025 s per step, with a 0.2 s pause after each of the two sweeps.
		/// </summary>
		private IEnumerator runCrossLightAnimation()
		{
			GameObject[] upperBarToUse = new GameObject[upperPurpleBars.Length + upperYellowBars.Length];
			GameObject[] lowerBarToUse = new GameObject[lowerPurpleBars.Length + lowerYellowBars.Length];
			for (int i = 0; i < upperBarToUse.Length; i++)
			{
				if (i < upperYellowBars.Length)
				{
					upperBarToUse[i] = upperYellowBars[i];
					lowerBarToUse[i] = lowerYellowBars[i];
				}
				else
				{
					upperBarToUse[i] = upperPurpleBars[i - upperYellowBars.Length];
					lowerBarToUse[i] = lowerPurpleBars[i - upperYellowBars.Length];
				}
			}
			for (int i = 0; i < 2; i++)
			{
				if (i == 1)
				{
					GameObject[] tmpUpperBarToUse = upperBarToUse;
					upperBarToUse = lowerBarToUse;
					lowerBarToUse = tmpUpperBarToUse;
				}
				for (int j = 0; j < upperBarToUse.Length; j++)
				{
					upperBarToUse[j].SetActive(true);
					lowerBarToUse[j].SetActive(true);
					upperBarToUse[upperBarToUse.Length - 1 - j].SetActive(true);
					lowerBarToUse[upperBarToUse.Length - 1 - j].SetActive(true);
					yield return new WaitForSeconds(0.025f);
					upperBarToUse[j].SetActive(false);
					lowerBarToUse[j].SetActive(false);
					upperBarToUse[upperBarToUse.Length - 1 - j].SetActive(false);
					lowerBarToUse[upperBarToUse.Length - 1 - j].SetActive(false);
				}
				yield return new WaitForSeconds(0.2f);
			}
		}
	}
}
