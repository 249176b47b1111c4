/*
 * Shows a slot machine's win amount in a text component, counting up to each new win and flashing
 * two light sprites. setWinTextComponent must come before anything that writes text, since winText
 * is used without a null check. setWinAmount starts a 0.8 s cubic-out GoTween on winAmountProp,
 * whose setter reformats the label at every step; onSpinStart finishes any running count, stops
 * the lights and blanks the label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class HollyWoodBlitzSlotsMachineGUIWinBoxComponent : MonoBehaviour, IMachineGUIWinBoxComponent
    {
        public SpriteRenderer winLights1;
        public SpriteRenderer winLights2;

        /// <summary>
        /// Set by setWinAmount and cleared only in onSpinStart, so it stays non-null after the
        /// count has finished.
        /// </summary>
        private GoTween amountTween = null;

        private Coroutine winningLightsAnimation;

        private ITextComponent winText;

        private long winAmount;

        /// <summary>
        /// Tweened by name through LongTweenProperty, so renaming it breaks the count-up; every set
        /// also rewrites the label.
        /// </summary>
        public long winAmountProp
        {
            get { return winAmount; }
            set
            {
                winAmount = value;
                winText.text = Tools.getNumericFormatString(winAmount);
            }
        }

        public void initializeWinBoxComponent(MachineSettings machineSettings)
        {
            winLights1.gameObject.SetActive(false);
            winLights2.gameObject.SetActive(false);
        }

        public void setWinTextComponent(ITextComponent winText)
        {
            this.winText = winText;
        }

        public void setInitialWinLabelText()
        {
            winText.text = string.Empty;
        }

        public void onSpinStart()
        {
            if (amountTween != null)
            {
                // Completing snaps the count to its final value; winAmount is then zeroed
                // directly, bypassing the setter, and the label is blanked at the end.
                amountTween.complete();
                amountTween = null;
            }

            winAmount = 0;

            if (winningLightsAnimation != null)
            {
                StopCoroutine(winningLightsAnimation);
                winningLightsAnimation = null;
                winLights1.gameObject.SetActive(false);
                winLights2.gameObject.SetActive(false);
            }

            winText.text = string.Empty;
        }


        public void resetWinAmount(long currentWinAmount)
        {

        }

        /// <summary>
        /// Keeps the first light on for about 0.8 s while the second blinks four times, 0.1 s on
        /// and 0.1 s off, matching the count-up duration.
        /// </summary>
        IEnumerator animateWinningLightsCoRoutine()
        {
            int i = 0;
            winLights1.gameObject.SetActive(true);

            while (i < 4)
            {
                winLights2.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.1f);
                winLights2.gameObject.SetActive(false);
                yield return new WaitForSeconds(0.1f);
                i += 1;
            }

            winLights1.gameObject.SetActive(false);
        }

        public void setWinAmount(long win, long totalBet)
        {
            //if no win
            if (win == 0)
            {
                // A zero win blanks the label only when no count has run since the last spin
                // start.
                if (amountTween == null)
                {
                    setInitialWinLabelText();
                }
            }
            else
            {
                if (amountTween != null)
                {
                    // The old tween is destroyed first so that two tweens do not both write
                    // winAmountProp.
                    amountTween.destroy();
                }

                //play win anim
                if (win > 0)
                {
                    // The handle is kept so onSpinStart can stop the lights early.
                    winningLightsAnimation = StartCoroutine(animateWinningLightsCoRoutine());

                    float duration = 0.8f;

                    var tweenConfig = new GoTweenConfig();
                    // Not relative: the count runs from the current winAmount up to win, not by
                    // win.
                    LongTweenProperty property = new LongTweenProperty("winAmountProp", win, false);
                    tweenConfig.addTweenProperty(property);

                    amountTween = new GoTween(this, duration, tweenConfig, t =>
                    {
                    });

                    amountTween.easeType = GoEaseType.CubicOut;

                    Go.addTween(amountTween);
                }
            }
        }
    }
}
