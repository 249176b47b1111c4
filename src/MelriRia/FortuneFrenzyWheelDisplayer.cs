/*
 * Drives the wheel visuals for the bonus. SetupWheel clones the template slice into a 16-slice
 * rewards wheel and stores the multiplier values and two callbacks. SpinWheel then turns the
 * rewards wheel to the result's RewardIndex and, for REGULAR or BONUS results, relabels and spins
 * the five-slot second wheel. A BONUS result ends by passing its data to the bonus-display
 * callback, while EndExperience counts up the win text and then calls the completion callback. The
 * looped tick sound handle is shared between spins and is stopped when each tween completes and
 * again at the end.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System.Collections.Generic;
using System;

namespace MelriRia
{
    public class FortuneFrenzyWheelDisplayer : MonoBehaviour 
    {
        [SerializeField]
        private GameObject m_Slice;
        [SerializeField]
        private GameObject m_MultiplierSlice;

        [SerializeField]
        private GameObject RewardsWheel;
        [SerializeField]
        private GameObject MultiplierWheel;
        [SerializeField]
        private TextMeshPro[] m_MultiplierValuesText;

        float RANDOM_OFFSET;

        [SerializeField]
        private AudioClip m_WheelSound;
        [SerializeField]
        private AudioClip m_wheeLSpinSoundEffect;
        AudioSource m_WheelSpinTickSound;

        private int[] m_MultiplierValues;

        private int m_CurrentBigWheelIndex;
        private int m_CurrentSmallWheelIndex;

        private System.Action m_OnComplete;
        private System.Action<FortuneFrenzyWheelResultData> m_OnBonusDisplay;

        private Quaternion m_OriginalZrotation;

        [SerializeField]
        private TextMeshPro m_WinText;

        [SerializeField]
        private GameObject m_WinTextContainter;

        int m_Score = 0;

        /// <summary>
        /// Setting the value rewrites the win text. The tweens in endExperienceCoroutine and
        /// addScore name this property by the string "ScoreProp", so renaming it would detach them.
        /// </summary>
        public int ScoreProp
        {
            get
            {
                return m_Score;
            }

            set
            {
                m_Score = value;
                m_WinText.text = Tools.getNumericFormatString(m_Score);
            }
        }

        void Awake()
	    {
            // The win text stays hidden until endExperienceCoroutine shows it.
            m_WinTextContainter.SetActive(false);
        }

        public void SetupWheel(FortuneFrenzyBonusScoreGenerator.FortuneFrenzyWheelResult[] wheelRewards, int[] multiplierValues, System.Action onComplete, System.Action<FortuneFrenzyWheelResultData> onBonusDisplay)
        {
            SoundManager.sharedManager().crossInBackgroundMusic(m_wheeLSpinSoundEffect);

            m_OnComplete = onComplete;
            m_MultiplierValues = multiplierValues;
            m_OnBonusDisplay = onBonusDisplay;

            // The template slice itself becomes slice 0 at its own rotation; only the clones get
            // the 22.5-degree steps.
            FortuneFrenzyWheelSlice currentWheel = m_Slice.GetComponent<FortuneFrenzyWheelSlice>();

            // Slice 0 shows the raw Reward through ToString, without the formatting or the BONUS
            // check that the other slices get.
            currentWheel.m_Text.text = wheelRewards[0].Reward.ToString();

            for (int i = 1; i < wheelRewards.Length; i++)
            {
                GameObject slice = GameObject.Instantiate(m_Slice);
                currentWheel = slice.GetComponent<FortuneFrenzyWheelSlice>();

                if (wheelRewards[i].Type != FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.BONUS)
                {
                    currentWheel.m_Text.text = Tools.convetToThreeDigitWithEnding(wheelRewards[i].Reward);
                }
                else
                {
                    currentWheel.m_Text.text = "B";
                }

                // Passing false keeps the clone's local transform relative to the wheel instead of
                // its world placement.
                slice.transform.SetParent(RewardsWheel.transform, false);
                // Each clone sits 22.5 degrees (360/16) past the previous one, offset by the
                // template's z. Slice 4 lands 90 degrees from slice 0, which matches the step
                // spinWheelObject uses for RewardIndex.
                Vector3 angle = new Vector3(0f, 0f, i * 22.5f + m_Slice.transform.localRotation.eulerAngles.z);
                slice.transform.localRotation = Quaternion.Euler(angle);
                m_OriginalZrotation = RewardsWheel.transform.rotation;

            }

            for (int i = 0; i < m_MultiplierValuesText.Length; i++)
            {
                // Labels stay blank until a relabel animation fills them for the current result.
                m_MultiplierValuesText[i].text = string.Empty;
            }
        }

        public IEnumerator SpinWheel(FortuneFrenzyWheelResultData wheelData)
        {
            // The 16 must match the number of rewards laid out in SetupWheel, or stops land on the
            // wrong slice.
            yield return StartCoroutine(spinWheelObject(RewardsWheel, 16, wheelData.BigWheelPrize.RewardIndex, 6f, 1));

            if (wheelData.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.REGULAR)
            {
                yield return StartCoroutine(changeMultiplierValuesAnimation());

                int indexOfMultiplier = -1;
                // Finds the slot by value, so the multiplier values need to be distinct; with 2,
                // 3, 4, 5, 0, a respin stops at slot 4.
                for (int i = 0; i < m_MultiplierValues.Length; i++)
                {
                    if (wheelData.MultiplierReward == m_MultiplierValues[i])
                    {
                        indexOfMultiplier = i;
                        break;
                    }
                }

                int SmallWheelStopIndex = indexOfMultiplier;
                yield return new WaitForSeconds(0.5f);
                // The five-slot wheel relies on m_MultiplierValues and m_MultiplierValuesText each
                // having five entries in matching order.
                yield return StartCoroutine(spinWheelObject(MultiplierWheel, 5, SmallWheelStopIndex, 6f, 1));
                if (m_WheelSpinTickSound != null)
                {
                    SoundManager.sharedManager().StopEffectLooped(m_WheelSpinTickSound);
                }

            }


            if (wheelData.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.BONUS)
            {
                yield return StartCoroutine(changeMultiplierValuesToPickValuesAnimation(wheelData));

                int indexOfPickes = -1;
                for (int i = 0; i < wheelData.PicksArray.Length; i++)
                {
                    if (wheelData.PicksArray[i] == wheelData.Picks)
                    {
                        indexOfPickes = i;
                        break;
                    }
                }

                yield return new WaitForSeconds(0.5f);
                yield return StartCoroutine(spinWheelObject(MultiplierWheel, 5, indexOfPickes, 6f, 1));

                if (m_WheelSpinTickSound != null)
                {
                    SoundManager.sharedManager().StopEffectLooped(m_WheelSpinTickSound);
                }

                // Fades the music started in SetupWheel before the bonus-display callback takes
                // over.
                SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
                m_OnBonusDisplay(wheelData);
            }
        }

        private IEnumerator spinWheelObject(GameObject objectToSpin, int numberOfSlices, int indexToStop, float duration, int numOfSpins)
        {
            // Float division: 16 slices give 22.5 degrees and 5 slices give 72.
            var angle = 360f/numberOfSlices;

            // The current Euler angle is subtracted so the relative tween undoes it. With one spin,
            // 16 slices and index 3 from rest the target is 360 - 67.5 + 360 = 652.5.
            var finalZPos = 360*numOfSpins - indexToStop*(angle) + (360 - objectToSpin.transform.localRotation.eulerAngles.z);

            // The handle is kept in a field so SpinWheel and endExperienceCoroutine can also stop
            // it; each spin replaces the previous handle.
            m_WheelSpinTickSound = SoundManager.sharedManager().PlayEffectLooped(m_WheelSound);

            var rotation = objectToSpin.transform.localRotationTo(duration, new Vector3(0f, 0f, finalZPos), true);
            rotation.easeType = GoEaseType.QuadOut;

            rotation.setOnCompleteHandler((t) =>
            {
                SoundManager.sharedManager().StopEffectLooped(m_WheelSpinTickSound);
             });

            Go.addTween(rotation);

            // Waits 1.5 seconds past the tween's end, so callers resume 7.5 seconds after a
            // 6-second spin.
            yield return new WaitForSeconds(duration + 1.5f);
        }

        private IEnumerator changeMultiplierValuesToPickValuesAnimation(FortuneFrenzyWheelResultData wheelData)
        {
            // Pulses the wheel to a scale of 1.01 over 0.2s with BackIn and swaps the labels at
            // that point, then returns it to scale 1 over 0.3s.
            var scaleDownTween = MultiplierWheel.transform.scaleTo(0.2f, Vector3.one * 1.01f);
            scaleDownTween.easeType = GoEaseType.BackIn;
            scaleDownTween.play();

            yield return new WaitForSeconds(0.2f);

            for (int i = 0; i < wheelData.PicksArray.Length; i++)
            {
                    // Writes one label per entry in PicksArray, for example "20 Picks", so
                    // m_MultiplierValuesText needs at least that many entries.
                    m_MultiplierValuesText[i].text =  wheelData.PicksArray[i] + " Picks";
            }

            var scaleUpTween = MultiplierWheel.transform.scaleTo(0.3f, Vector3.one);
            scaleUpTween.easeType = GoEaseType.BackOut;
            scaleUpTween.play();

            yield return new WaitForSeconds(0.3f);
        }

        private IEnumerator changeMultiplierValuesAnimation()
        {
            var scaleDownTween = MultiplierWheel.transform.scaleTo(0.2f, Vector3.one * 1.01f);
            scaleDownTween.easeType = GoEaseType.BackIn;
            scaleDownTween.play();

            yield return new WaitForSeconds(0.2f);

            for (int i = 0; i < m_MultiplierValues.Length; i++)
            {
                // Zero is the generator's respin value, so it is shown as RESPIN instead of "X0".
                if (m_MultiplierValues[i] != 0)
                {
                    m_MultiplierValuesText[i].text = "X" + m_MultiplierValues[i];
                }
                else
                {
                    m_MultiplierValuesText[i].text = "RESPIN";
                }
            }

            var scaleUpTween = MultiplierWheel.transform.scaleTo(0.3f, Vector3.one);
            scaleUpTween.easeType = GoEaseType.BackOut;
            scaleUpTween.play();

            yield return new WaitForSeconds(0.3f);
        }

        public void EndExperience(int score)
        {
            // Fades the music started in SetupWheel before the win count-up.
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            StartCoroutine(endExperienceCoroutine(score));
        }

        IEnumerator endExperienceCoroutine(int score)
        {
            if (m_WheelSpinTickSound != null)
            {
                SoundManager.sharedManager().StopEffectLooped(m_WheelSpinTickSound);
            }

            m_WinTextContainter.SetActive(true);
            // Starts from zero scale so the tween grows the container to twice its size over one
            // second.
            m_WinTextContainter.transform.localScale = Vector3.zero;
            ScoreProp = 0;

            var scaleTween = m_WinTextContainter.transform.scaleTo(1f, Vector3.one * 2);
            GoTweenConfig configuration = new GoTweenConfig();
            // Counts the displayed score from 0 up to score over 2 seconds through the ScoreProp
            // setter.
            IntTweenProperty tweenProp = new IntTweenProperty("ScoreProp", score);
            configuration.addTweenProperty(tweenProp);

            GoTween tween = new GoTween(this, 2f, configuration);
            tween.setOnCompleteHandler((tweenRef) =>
            {
            });

            Go.addTween(tween);
            Go.addTween(scaleTween);

            // The 4-second wait covers both tweens before the completion callback closes the
            // bonus.
            yield return new WaitForSeconds(4);

            m_OnComplete();
        }

        private void addScore(int scoreToAdd)
        {
            GoTweenConfig configuration = new GoTweenConfig();
            // The true argument makes the tween relative, so the display counts up by scoreToAdd
            // from its current value over one second.
            IntTweenProperty tweenProp = new IntTweenProperty("ScoreProp", scoreToAdd, true);
            configuration.addTweenProperty(tweenProp);

            GoTween tween = new GoTween(this, 1f, configuration);
            tween.setOnCompleteHandler((tweenRef) =>
            {
            });

            Go.addTween(tween);
        }
    }
}
