/*
 * Plays border-light animations on a machine frame made of four arrays of bar sprites around a
 * background sprite. Every win and scatter entry point funnels into runOnWinAnimation, which
 * starts one animation per win sequence until onWinCoroutineStart clears the block. Each run picks
 * one of five coroutines at random, and if the previous one is still playing, it is stopped and
 * the lights are reset first. Every loop indexes all four arrays by upperYellowBars.Length, so the
 * other three must be at least that long. At rest the bars are inactive over a light grey
 * background, and each animation returns to that state.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    public class RetroMachineLightsAnimator : MonoBehaviour,IEntryPointsAnimator
    {
        #pragma warning disable 0649
        /// <summary>
        /// The alpha is overwritten on each use: 1 for a lit bar and 0.5 for a dim one.
        /// </summary>
        [SerializeField] Color m_LightsColor;
        public SpriteRenderer[] upperYellowBars;
        public SpriteRenderer[] lowerYellowBars;
        public SpriteRenderer[] leftYellowBars;
        public SpriteRenderer[] rightYellowBars;
        [SerializeField] SpriteRenderer m_Bg;
        #pragma warning restore 0649


        /// <summary>
        /// Starts false, so the first request plays even before onWinCoroutineStart has been
        /// called.
        /// </summary>
        bool blockAnimationFromRunningAgain;

        /// <summary>
        /// Handle of the running coroutine, kept so that a new run can stop it.
        /// </summary>
        Coroutine previousAnimationCoroutine;
        /// <summary>
        /// Set just before a coroutine starts, and cleared by that coroutine just before it turns
        /// the lights off.
        /// </summary>
        bool isPreviousAnimationRunning;

        public void onWinCoroutineStart()
        {
            // Re-arms runOnWinAnimation for the next win sequence.
            blockAnimationFromRunningAgain = false;
        }

        /// <summary>
        /// All of these entry points share one gate, so the kind of win does not affect which
        /// animation plays.
        /// </summary>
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

        public bool ShouldAnimateOnScatterSpin { get; set; }

        public void runScatterSpinAnimation()
        {
            runOnWinAnimation();
        }

        public void runWinLinesAnimation(ISpinResult spinResult)
        {
            runOnWinAnimation();
        }

        void runOnWinAnimation()
        {
            // Only the first call between two onWinCoroutineStart calls starts an animation, and
            // later calls in the same sequence do nothing.
            if (!blockAnimationFromRunningAgain)
            {
                blockAnimationFromRunningAgain = true;
                runStageWinAnimation();
            }
        }

        /// <summary>
        /// Nothing is reset here; the block flag is re-armed only by onWinCoroutineStart.
        /// </summary>
        public void resetEntryPointsData()
        {
        }

        void Awake()
        {
            // Hides every bar so the frame starts with its lights off.
            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                upperYellowBars[i].gameObject.SetActive(false);
                rightYellowBars[i].gameObject.SetActive(false);
                lowerYellowBars[i].gameObject.SetActive(false);
                leftYellowBars[i].gameObject.SetActive(false);
            }
        }

        void runStageWinAnimation()
        {
            //always run the basic animation when the spin starts.
            m_Bg.color = Color.gray;
            // Turns every bar on. If the branch below runs it turns them off again, and the chosen
            // coroutine then turns them back on.
            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                upperYellowBars[i].gameObject.SetActive(true);
                rightYellowBars[i].gameObject.SetActive(true);
                lowerYellowBars[i].gameObject.SetActive(true);
                leftYellowBars[i].gameObject.SetActive(true);
            }

            // Half alpha, the dim state, which only the reset branch uses.
            var c = m_LightsColor;
            c.a = .5f;
            // A run still playing is stopped partway, so its own cleanup never runs and this
            // branch does that cleanup instead.
            if (isPreviousAnimationRunning)
            {
                //this means other animation is already finishing up..
                //we stop it..
                StopCoroutine(previousAnimationCoroutine);

                //and we set all the backgrounds as off
                m_Bg.color = new Color(.75f, .75f, .75f, 1);
                for (int i = 0; i < upperYellowBars.Length; i++)
                {
                    upperYellowBars[i].gameObject.SetActive(false);
                    rightYellowBars[i].gameObject.SetActive(false);
                    lowerYellowBars[i].gameObject.SetActive(false);
                    leftYellowBars[i].gameObject.SetActive(false);
                }

                //and set all the bars to the "on" state(but with 50% alpha)
                for (int i = 0; i < upperYellowBars.Length; i++)
                {
                    upperYellowBars[i].color = c;
                    rightYellowBars[i].color = c;
                    lowerYellowBars[i].color = c;
                    leftYellowBars[i].color = c;
                }

                for (int i = 0; i < upperYellowBars.Length; i++)
                {
                    upperYellowBars[i].color = c;
                    rightYellowBars[i].color = c;
                    lowerYellowBars[i].color = c;
                    leftYellowBars[i].color = c;
                }
            }

            // Set before StartCoroutine, because the coroutine's code up to its first yield runs
            // inside that call.
            isPreviousAnimationRunning = true;
            //and we run the new animation
            int animationIndexToRun = Random.Range(0, 5);
            switch (animationIndexToRun)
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
        /// All bars flash at full for 0.2 s, then alternate full and half four times with waits of
        /// 0.6, 0.2, 0.6 and 0.6 s, about 2.2 s in total, before turning off.
        /// </summary>
        IEnumerator runBlinkAnimation()
        {
            m_Bg.color = Color.gray;

            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                upperYellowBars[i].gameObject.SetActive(true);
                rightYellowBars[i].gameObject.SetActive(true);
                lowerYellowBars[i].gameObject.SetActive(true);
                leftYellowBars[i].gameObject.SetActive(true);
            }

            //blink them fast for easy animation
            var c = m_LightsColor;
            // c is a copy of m_LightsColor, so setting its alpha leaves the serialized color
            // unchanged.
            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                //blink yellow lights
                c.a = 1;
                upperYellowBars[i].color = c;
                rightYellowBars[i].color = c;
                lowerYellowBars[i].color = c;
                leftYellowBars[i].color = c;
            }

            yield return new WaitForSeconds(.2f);

            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                c.a = .5f;
                upperYellowBars[i].color = c;
                rightYellowBars[i].color = c;
                lowerYellowBars[i].color = c;
                leftYellowBars[i].color = c;
            }

            bool isOn = true;
            // isOn flips after each step, so steps 0 and 2 are full and steps 1 and 3 are half.
            for (int i = 0; i < 4; i++)
            {
                c.a = isOn ? 1 : .5f;
                for (int barIndex = 0; barIndex < upperYellowBars.Length; barIndex++)
                {
                    upperYellowBars[barIndex].color = c;
                    rightYellowBars[barIndex].color = c;
                    lowerYellowBars[barIndex].color = c;
                    leftYellowBars[barIndex].color = c;
                }

                for (int barIndex = 0; barIndex < upperYellowBars.Length; barIndex++)
                {
                    upperYellowBars[barIndex].color = c;
                    rightYellowBars[barIndex].color = c;
                    lowerYellowBars[barIndex].color = c;
                    leftYellowBars[barIndex].color = c;
                }

                isOn = !isOn;

                float timeToWait = 0;
                // Only the second step, which is the first dim one, is short.
                if (i == 1)
                {
                    timeToWait = .2f;
                }
                else
                {
                    timeToWait = .6f;
                }
                yield return new WaitForSeconds(timeToWait);
            }


            // Cleared before the lights go off; the reset below restores the same idle state that
            // Awake leaves.
            isPreviousAnimationRunning = false;

            //and turn it off
            //and we set all the backgrounds as off
            m_Bg.color = new Color(.75f, .75f, .75f, 1);
            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                upperYellowBars[i].gameObject.SetActive(false);
                rightYellowBars[i].gameObject.SetActive(false);
                lowerYellowBars[i].gameObject.SetActive(false);
                leftYellowBars[i].gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Checkerboard pattern: after a 0.5 s full flash, six 0.2 s steps alternate the even and
        /// odd bars between full and half, 1.7 s in all.
        /// </summary>
        IEnumerator runSporadicBlinkAnimation()
        {
            m_Bg.color = Color.gray;

            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                upperYellowBars[i].gameObject.SetActive(true);
                rightYellowBars[i].gameObject.SetActive(true);
                lowerYellowBars[i].gameObject.SetActive(true);
                leftYellowBars[i].gameObject.SetActive(true);
            }

            //blink them fast for easy animation
            var c = m_LightsColor;
            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                //blink yellow lights
                c.a = 1;
                upperYellowBars[i].color = c;
                rightYellowBars[i].color = c;
                lowerYellowBars[i].color = c;
                leftYellowBars[i].color = c;
            }

            yield return new WaitForSeconds(.5f);

            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                c.a = .5f;
                upperYellowBars[i].color = c;
                rightYellowBars[i].color = c;
                lowerYellowBars[i].color = c;
                leftYellowBars[i].color = c;
            }

            for (int i = 0; i < 6; i++)
            {
                bool isOn = false;
                // Even steps light the even-indexed bars and dim the odd ones, and odd steps swap
                // them. With 6 bars, step 0 lights 0, 2 and 4, and step 1 lights 1, 3 and 5.
                if (i % 2 == 0)
                {
                    isOn = true;
                }
                for (int j = 0; j < upperYellowBars.Length; j++)
                {
                    //for each bar..turn it on/off..

                    if (j % 2 == 0)
                    {
                        c.a = isOn ? 1 : .5f;
                        upperYellowBars[j].color = c;
                        rightYellowBars[j].color = c;
                        lowerYellowBars[j].color = c;
                        leftYellowBars[j].color = c;
                    }
                    else
                    {
                        c.a = !isOn ? 1 : .5f;
                        upperYellowBars[j].color = c;
                        rightYellowBars[j].color = c;
                        lowerYellowBars[j].color = c;
                        leftYellowBars[j].color = c;
                    }
                }

                yield return new WaitForSeconds(.2f);
            }


            // Returns every bar to half alpha before deactivating, so the next activation starts
            // from the dim color.
            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                c.a = .5f;
                upperYellowBars[i].color = c;
                rightYellowBars[i].color = c;
                lowerYellowBars[i].color = c;
                leftYellowBars[i].color = c;
            }


            isPreviousAnimationRunning = false;

            //and turn it off
            //and we set all the backgrounds as off
            m_Bg.color = new Color(.75f, .75f, .75f, 1);
            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                upperYellowBars[i].gameObject.SetActive(false);
                rightYellowBars[i].gameObject.SetActive(false);
                lowerYellowBars[i].gameObject.SetActive(false);
                leftYellowBars[i].gameObject.SetActive(false);
            }

        }


        /// <summary>
        /// Chase pattern: after a 0.5 s flash, bars i, i - 2 and i - 4 are lit for 0.05 s as i
        /// walks to the last index, then a tail loop finishes the group; with 8 bars this takes
        /// about 1.1 s.
        /// </summary>
        IEnumerator runRunningRightLightsAnimation()
        {
            m_Bg.color = Color.gray;

            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                upperYellowBars[i].gameObject.SetActive(true);
                rightYellowBars[i].gameObject.SetActive(true);
                lowerYellowBars[i].gameObject.SetActive(true);
                leftYellowBars[i].gameObject.SetActive(true);
            }

            var c = m_LightsColor;
            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                //blink yellow lights
                c.a = 1;
                upperYellowBars[i].color = c;
                rightYellowBars[i].color = c;
                lowerYellowBars[i].color = c;
                leftYellowBars[i].color = c;
            }

            yield return new WaitForSeconds(.5f);

            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                c.a = .5f;
                upperYellowBars[i].color = c;
                rightYellowBars[i].color = c;
                lowerYellowBars[i].color = c;
                leftYellowBars[i].color = c;
            }

            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                c.a = 1;
                upperYellowBars[i].color = c;
                rightYellowBars[i].color = c;
                lowerYellowBars[i].color = c;
                leftYellowBars[i].color = c;

                // With i = 5 the lit bars are 5, 3 and 1, and a bar whose index would be below
                // zero is skipped.
                if (i >= 2)
                {
                    upperYellowBars[i - 2].color = c;
                    lowerYellowBars[i - 2].color = c;
                    rightYellowBars[i - 2].color = c;
                    leftYellowBars[i - 2].color = c;
                }
                if (i >= 4)
                {
                    upperYellowBars[i - 4].color = c;
                    lowerYellowBars[i - 4].color = c;
                    rightYellowBars[i - 4].color = c;
                    leftYellowBars[i - 4].color = c;
                }
                yield return new WaitForSeconds(.05f);

                c.a = .5f;
                upperYellowBars[i].color = c;
                rightYellowBars[i].color = c;
                lowerYellowBars[i].color = c;
                leftYellowBars[i].color = c;

                if (i >= 2)
                {
                    upperYellowBars[i - 2].color = c;
                    rightYellowBars[i - 2].color = c;
                    lowerYellowBars[i - 2].color = c;
                    leftYellowBars[i - 2].color = c;
                }
                if (i >= 4)
                {
                    upperYellowBars[i - 4].color = c;
                    rightYellowBars[i - 4].color = c;
                    lowerYellowBars[i - 4].color = c;
                    leftYellowBars[i - 4].color = c;
                }

            }

            // Walks the group off the end. With 8 bars, i = 4 lights 4 and 6, i = 3 lights 5 and
            // 7, i = 2 lights 6, and i = 1 lights 7. This needs at least 4 bars so that Length - 4
            // is a valid index.
            for (int i = 4; i > 0; i--)
            {
                c.a = 1;
                upperYellowBars[upperYellowBars.Length - (i)].color = c;
                rightYellowBars[upperYellowBars.Length - (i)].color = c;
                lowerYellowBars[upperYellowBars.Length - (i)].color = c;
                leftYellowBars[upperYellowBars.Length - (i)].color = c;

                // The second bar is two indices past Length - i, and it is added only for i of 3
                // and 4, which keeps it inside the array.
                if (i > 2)
                {
                    upperYellowBars[upperYellowBars.Length - i + 2].color = c;
                    lowerYellowBars[upperYellowBars.Length - i + 2].color = c;
                    leftYellowBars[upperYellowBars.Length - i + 2].color = c;
                    rightYellowBars[upperYellowBars.Length - i + 2].color = c;
                }
                yield return new WaitForSeconds(.05f);

                c.a = .5f;
                upperYellowBars[upperYellowBars.Length - (i)].color = c;
                lowerYellowBars[upperYellowBars.Length - (i)].color = c;
                leftYellowBars[upperYellowBars.Length - (i)].color = c;
                rightYellowBars[upperYellowBars.Length - (i)].color = c;

                if (i > 2)
                {
                    upperYellowBars[upperYellowBars.Length - i + 2].color = c;
                    lowerYellowBars[upperYellowBars.Length - i + 2].color = c;
                    leftYellowBars[upperYellowBars.Length - i + 2].color = c;
                    rightYellowBars[upperYellowBars.Length - i + 2].color = c;
                }
            }

            isPreviousAnimationRunning = false;

            //and turn it off
            //and we set all the backgrounds as off
            m_Bg.color = new Color(.75f, .75f, .75f, 1);
            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                upperYellowBars[i].gameObject.SetActive(false);
                rightYellowBars[i].gameObject.SetActive(false);
                lowerYellowBars[i].gameObject.SetActive(false);
                leftYellowBars[i].gameObject.SetActive(false);
            }


        }

        /// <summary>
        /// Two sweeps run in opposite directions: the upper and right bars go from index 0 upward
        /// while the lower and left bars go from the last index down. Each bar is lit for 0.025 s,
        /// with a 0.2 s pause after each sweep, for 1.3 s in all with 8 bars.
        /// </summary>
        IEnumerator runUpperRightLowerLeftAnimation()
        {
            m_Bg.color = Color.gray;

            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                upperYellowBars[i].gameObject.SetActive(true);
                rightYellowBars[i].gameObject.SetActive(true);
                lowerYellowBars[i].gameObject.SetActive(true);
                leftYellowBars[i].gameObject.SetActive(true);
            }

            var c = m_LightsColor;
            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                //blink yellow lights
                c.a = 1;
                upperYellowBars[i].color = c;
                rightYellowBars[i].color = c;
                lowerYellowBars[i].color = c;
                leftYellowBars[i].color = c;
            }

            yield return new WaitForSeconds(.5f);

            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                c.a = .5f;
                upperYellowBars[i].color = c;
                rightYellowBars[i].color = c;
                lowerYellowBars[i].color = c;
                leftYellowBars[i].color = c;
            }

            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < upperYellowBars.Length; j++)
                {
                    c.a = 1;
                    upperYellowBars[j].color = c;
                    rightYellowBars[j].color = c;
                    // With 8 bars, j = 0 lights upper and right bar 0 together with lower and left
                    // bar 7.
                    lowerYellowBars[upperYellowBars.Length - 1 - j].color = c;
                    leftYellowBars[upperYellowBars.Length - 1 - j].color = c;
                    yield return new WaitForSeconds(.025f);

                    c.a = .5f;
                    upperYellowBars[j].color = c;
                    rightYellowBars[j].color = c;
                    lowerYellowBars[upperYellowBars.Length - 1 - j].color = c;
                    leftYellowBars[upperYellowBars.Length - 1 - j].color = c;
                }
                yield return new WaitForSeconds(.2f);
            }


            isPreviousAnimationRunning = false;

            //and turn it off
            //and we set all the backgrounds as off
            m_Bg.color = new Color(.75f, .75f, .75f, 1);
            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                upperYellowBars[i].gameObject.SetActive(false);
                rightYellowBars[i].gameObject.SetActive(false);
                lowerYellowBars[i].gameObject.SetActive(false);
                leftYellowBars[i].gameObject.SetActive(false);
            }


        }


        /// <summary>
        /// Two lights per side start at both ends and move toward each other, crossing in the
        /// middle, with the same timing as the opposite sweep.
        /// </summary>
        IEnumerator runCrossLightAnimation()
        {
            m_Bg.color = Color.gray;

            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                upperYellowBars[i].gameObject.SetActive(true);
                rightYellowBars[i].gameObject.SetActive(true);
                lowerYellowBars[i].gameObject.SetActive(true);
                leftYellowBars[i].gameObject.SetActive(true);
            }

            var c = m_LightsColor;
            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                //blink yellow lights
                c.a = 1;
                upperYellowBars[i].color = c;
                rightYellowBars[i].color = c;
                lowerYellowBars[i].color = c;
                leftYellowBars[i].color = c;
            }



            yield return new WaitForSeconds(.5f);

            for (int i = 0; i < upperYellowBars.Length; i++)
            {

                c.a = .5f;
                upperYellowBars[i].color = c;
                rightYellowBars[i].color = c;
                lowerYellowBars[i].color = c;
                leftYellowBars[i].color = c;
            }


            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < upperYellowBars.Length; j++)
                {
                    //blink yellow lights
                    c.a = 1;
                    upperYellowBars[j].color = c;
                    rightYellowBars[j].color = c;
                    lowerYellowBars[j].color = c;
                    leftYellowBars[j].color = c;

                    // Length - 1 - j mirrors j: with 8 bars, j = 0 lights bars 0 and 7 and j = 3
                    // lights bars 3 and 4. With an odd length, the middle bar is set twice.
                    upperYellowBars[upperYellowBars.Length - 1 - j].color = c;
                    rightYellowBars[upperYellowBars.Length - 1 - j].color = c;
                    lowerYellowBars[upperYellowBars.Length - 1 - j].color = c;
                    leftYellowBars[upperYellowBars.Length - 1 - j].color = c;
                    yield return new WaitForSeconds(.025f);

                    c.a = .5f;
                    upperYellowBars[j].color = c;
                    rightYellowBars[j].color = c;
                    lowerYellowBars[j].color = c;
                    leftYellowBars[j].color = c;

                    upperYellowBars[upperYellowBars.Length - 1 - j].color = c;
                    rightYellowBars[upperYellowBars.Length - 1 - j].color = c;
                    lowerYellowBars[upperYellowBars.Length - 1 - j].color = c;
                    leftYellowBars[upperYellowBars.Length - 1 - j].color = c;

                }
                yield return new WaitForSeconds(.2f);
            }


            isPreviousAnimationRunning = false;

            //and turn it off
            //and we set all the backgrounds as off
            m_Bg.color = new Color(.75f, .75f, .75f, 1);
            for (int i = 0; i < upperYellowBars.Length; i++)
            {
                upperYellowBars[i].gameObject.SetActive(false);
                rightYellowBars[i].gameObject.SetActive(false);
                lowerYellowBars[i].gameObject.SetActive(false);
                leftYellowBars[i].gameObject.SetActive(false);
            }



        }


        /// <summary>
        /// Big wins start no light animation in this class.
        /// </summary>
        public void runBigWinAnimation(IWin win)
        {
        }
    }
}
