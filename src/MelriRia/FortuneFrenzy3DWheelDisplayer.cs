/*
 * Drives a two-stage 3D prize wheel: a 16-slice rewards wheel, and a 5-slice inner wheel that
 * shows either multipliers or pick counts. SetupWheel fills the big slices and stores the
 * callbacks and animator. OnWheelIntro shows the spin button. SpinWheel then runs as a coroutine:
 * it spins the big wheel to the chosen index, then for a regular or bonus prize labels and spins
 * the inner wheel, and otherwise sends the reels back. Both spins use relative GoKit rotation
 * tweens eased by the serialized curve, and highlight the slice under the needle on every update.
 * The m_Animator given to SetupWheel is used by every later step, so SetupWheel must run before
 * ResetWheel, SpinWheel or EndExperience.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

namespace MelriRia
{
   

    public class FortuneFrenzy3DWheelDisplayer : MonoBehaviour
    {
        /// <summary>
        /// Slices of the outer wheel; slice i rests at 360 - i * 22.5 degrees, and both the landing
        /// maths and the needle highlighting depend on that order.
        /// </summary>
        [SerializeField]
        FortuneFrenzyWheelSlice[] m_BigWheelSlices;
        /// <summary>
        /// Inner-wheel slices; index i matches m_MultiplierValues[i], the result's PicksArray[i]
        /// and m_MultiplierSlicesMeshRenderer[i].
        /// </summary>
        [SerializeField]
        FortuneFrenzyWheelSlice[] m_MultiplierSlices;
        [SerializeField]
        GameObject RewardsWheel;
        [SerializeField]
        GameObject MultiplierWheel;
        [SerializeField]
        GameObject SmallWheelCap;
        [SerializeField]
        GameObject WheelNeedle;
        [SerializeField]
        AudioClip m_WheelSound;
        [SerializeField]
        AudioClip m_WinSoundEffect;
        [SerializeField]
        AudioClip m_wheelSpinSoundEffect;
        [SerializeField]
        Material SmallWheelBonusMat;
        [SerializeField]
        Material SmallWheelMultMat;
        [SerializeField]
        Material SmallWheelRespinMat;
        [SerializeField]
        GameObject WheelScreen;
        [SerializeField]
        GameObject SpotLight;
        [SerializeField]
        tk2dUIItem SpinButton;
        /// <summary>
        /// Easing curve shared by both spin tweens; it shapes how the wheel slows down, while the
        /// final angle is fixed by the spin maths.
        /// </summary>
        [SerializeField]
        AnimationCurve curve;
        [SerializeField]
        GameObject wheelButtonObject;
        [SerializeField]
        GameObject onLandSmallParticleEffect;
        [SerializeField]
        GameObject onLandParticleEffect;
        [SerializeField]
        GameObject m_SpinTextObject;
        [SerializeField]
        GameObject m_FrenzyTextObject;
        [SerializeField]
        ParticleSystem m_MultiplierAddParticlePrefab;
        [SerializeField]
        AudioClip m_NeedleHitSound;

        [SerializeField]
        ParticleSystem m_ButtonParticle;

        [SerializeField]
        ParticleSystem m_ButtonReadyParticle;

        
        /// <summary>
        /// Raised once per spin-button press, after the button has already been hidden.
        /// </summary>
        public Action OnWheelSpinSoundClicked;

        /// <summary>
        /// Filled in Awake in the same order as m_MultiplierSlices, so material swaps can index
        /// both arrays alike.
        /// </summary>
        MeshRenderer[] m_MultiplierSlicesMeshRenderer;

        AudioSource m_WheelSpinTickSound;


        float RANDOM_OFFSET;

        int[] m_MultiplierValues;

        int m_CurrentBigWheelIndex;
        int m_CurrentSmallWheelIndex;

        Action m_OnComplete;

        Action<FortuneFrenzyWheelResultData> m_OnBonusDisplay;

        Quaternion m_OriginalZrotation;

        /// <summary>
        /// The cap's starting local Euler angles, taken in Awake; SetupWheel and ResetWheel use
        /// them to close the cap after revealSmallWheelValuesAnimation has rotated it open.
        /// </summary>
        Vector3 m_originalRotationSmallWheelCap;


        Animator m_Animator;
        Animator spinButtonAnimator;

        #region Score Tweening

        int m_Score;
        /// <summary>
        /// A property so that GoKit's IntTweenProperty can drive m_Score by name from addScore.
        /// </summary>
        public int ScoreProp
        {
            get {return m_Score;}
            set {m_Score = value;}
        }

        #endregion

        void Awake()
        {
            m_originalRotationSmallWheelCap = SmallWheelCap.transform.localRotation.eulerAngles;
            m_MultiplierSlicesMeshRenderer = new MeshRenderer[m_MultiplierSlices.Length];
            for (int i = 0; i < m_MultiplierSlices.Length; i++)
            {
                m_MultiplierSlicesMeshRenderer[i] = m_MultiplierSlices[i].gameObject.GetComponent<MeshRenderer>();
            }
            SpinButton.OnClick += onSpinButtonClicked;
            // The button stays hidden until OnWheelIntro enables it again.
            SpinButton.gameObject.SetActive(false);
            
            spinButtonAnimator = wheelButtonObject.GetComponent<Animator>();
        }

        public void OnWheelIntro()
        {
            m_SpinTextObject.SetActive(true);
            m_FrenzyTextObject.SetActive(false);

            SpinButton.enabled = true;
            SpinButton.gameObject.SetActive(true);
            AnimateSpinButtonHighlight(true);
            WheelScreen.SetActive(true);

            m_ButtonReadyParticle.Play();
        }

        void AnimateSpinButtonHighlight(bool shouldAnimate)
        {
        }

        /// <summary>
        /// Prepares one spin. wheelRewards must hold at least as many entries as m_BigWheelSlices.
        /// Regular rewards become slice scores, and any other reward type clears that slice's text.
        /// </summary>
        public void SetupWheel(FortuneFrenzyBonusScoreGenerator.FortuneFrenzyWheelResult[] wheelRewards, int[] multiplierValues, Action onComplete, Action<FortuneFrenzyWheelResultData> onBonusDisplay, Animator animator)
        {
            m_SpinTextObject.SetActive(true);
            m_FrenzyTextObject.SetActive(false);

            SpotLight.SetActive(true);
            
            m_Animator = animator;

            // Snaps the cap shut at once, unlike ResetWheel, which tweens it back over one second.
            SmallWheelCap.transform.localRotation = Quaternion.Euler(m_originalRotationSmallWheelCap);
            SoundManager.sharedManager().crossInBackgroundMusic(m_wheelSpinSoundEffect);
            m_OnComplete = onComplete;
            m_MultiplierValues = multiplierValues;
            m_OnBonusDisplay = onBonusDisplay;            
            for (int i = 0; i < m_BigWheelSlices.Length; i++)
            {
                if (wheelRewards[i].Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.REGULAR)
                {
                    m_BigWheelSlices[i].score = (int)wheelRewards[i].Reward;
                }
                else
                {
                    m_BigWheelSlices[i].m_Text.text = string.Empty;
                }
                m_OriginalZrotation = RewardsWheel.transform.rotation;
            }
        }

        /// <summary>
        /// Clears triggers left set by the last spin, because an Animator trigger stays pending
        /// until a transition consumes it. Then it requests the focus on the big wheel.
        /// </summary>
        public void ResetWheel()
        {
            m_Animator.ResetTrigger("FocusOnBigWheel");

            m_Animator.ResetTrigger("WheelReelsReturn");
            m_Animator.SetTrigger("FocusOnBigWheel");
            m_Animator.ResetTrigger("SmallWheelToBigWheelMultiplier");
            m_Animator.ResetTrigger("ExitBigWheelMultiplier");

            m_SpinTextObject.SetActive(true);
            m_FrenzyTextObject.SetActive(false);

            SmallWheelCap.transform.localRotationTo(1f, m_originalRotationSmallWheelCap);
            m_ButtonReadyParticle.Stop();
        }

        /// <summary>
        /// One second after the animator trigger, a particle is spawned under the landed big slice
        /// and its score is replaced by wheelData.Reward; the value is taken as given, not computed
        /// here. After another second the exit trigger fires.
        /// </summary>
        IEnumerator multiplyWheelValueRoutine(FortuneFrenzyWheelResultData wheelData, int indexToStop)
        {
            m_Animator.SetTrigger("SmallWheelToBigWheelMultiplier");

            yield return new WaitForSeconds(1f);

            ParticleSystem particle = (ParticleSystem)Instantiate(m_MultiplierAddParticlePrefab);
            particle.transform.SetParent(m_BigWheelSlices[indexToStop].transform, false);

            m_BigWheelSlices[indexToStop].score = wheelData.Reward;

            yield return new WaitForSeconds(1f);
            m_Animator.SetTrigger("ExitBigWheelMultiplier");
        }

        /// <summary>
        /// The caller yields on this coroutine; it ends once the full sequence for the result's
        /// prize type has played.
        /// </summary>
        public IEnumerator SpinWheel(FortuneFrenzyWheelResultData wheelData)
        {
            m_SpinTextObject.SetActive(false);
            m_FrenzyTextObject.SetActive(true);

            m_Animator.SetTrigger("ZoomInWheel");

            // 16 slices, 15 seconds, and two full turns before landing on the prize index.
            yield return StartCoroutine(spinBigWheelObject(RewardsWheel, 16, wheelData.BigWheelPrize.RewardIndex,15f, 2));

            if (wheelData.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.REGULAR)
            {
                setMultiplierValues();

                yield return StartCoroutine(revealSmallWheelValuesAnimation());
                // Takes the first inner slice whose multiplier equals the result. For example,
                // values {0,2,3,5,10} with a result of 3 give index 2.
                int indexOfMultiplier = -1;
                for (int i = 0; i < m_MultiplierValues.Length;i++)
                {
                    if (wheelData.MultiplierReward == m_MultiplierValues[i])
                    {
                        indexOfMultiplier = i;
                        break;
                    }
                }
                int smallWheelStopIndex = indexOfMultiplier;

                yield return new WaitForSeconds(.5f);
                yield return StartCoroutine(spinWheelObject(MultiplierWheel, 5, smallWheelStopIndex, 8f, 3));

                // A zero multiplier shows as a blank respin slice, so only a positive one updates
                // the big slice.
                if (wheelData.MultiplierReward > 0)
                {
                    yield return StartCoroutine(multiplyWheelValueRoutine(wheelData, wheelData.BigWheelPrize.RewardIndex));
                }

                if (m_WheelSpinTickSound != null)
                {
                    SoundManager.sharedManager().StopEffectLooped(m_WheelSpinTickSound);
                }
            }
            else if (wheelData.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.BONUS)
            {
                // Bonus path: the inner slices show pick counts instead. After landing, the wheel
                // screen is hidden and m_OnBonusDisplay takes over.
                setPicksValues(wheelData);

                yield return StartCoroutine(revealSmallWheelValuesAnimation());
                // The landing slot is the first index in PicksArray that equals the awarded Picks.
                int indexOfPickes = -1;
                for (int i = 0; i < wheelData.PicksArray.Length; i++)
                {
                    if (wheelData.PicksArray[i] == wheelData.Picks)
                    {
                        indexOfPickes = i;
                        break;
                    }
                }
                yield return new WaitForSeconds(.5f);
                yield return StartCoroutine(spinWheelObject(MultiplierWheel, 5, indexOfPickes, 8f, 3));

                if (m_WheelSpinTickSound != null)
                {
                    SoundManager.sharedManager().StopEffectLooped(m_WheelSpinTickSound);
                }

                SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
                WheelScreen.SetActive(false);
                SpotLight.SetActive(true);
                m_OnBonusDisplay(wheelData);
            }
            else
            {
                // Any other prize type ends here by sending the reels back.
                m_Animator.SetTrigger("WheelReelsReturn");
            }

            yield break;
        }

        /// <summary>
        /// Spins objectToSpin about local Y so that slice indexToStop ends under the needle. It
        /// drives the needle flick and slice highlight on every tween update, then marks the landed
        /// slice once the duration has passed.
        /// </summary>
        IEnumerator spinBigWheelObject(GameObject objectToSpin, int numberOfSlices, int indexToStop, float duration, int numOfSpins)
        {
            // This is float division, so the slice count need not divide 360 evenly.
            // 16 gives 22.5, so each landing angle falls on its slice.
            float angle = 360f / numberOfSlices;
            // The target angle is absolute: slice i rests at 360 - i*angle, so index 3 of 16 rests
            // at 292.5.
            float angleToStop = (360f - (indexToStop * angle));
            // The tween is relative, so the last term first turns the wheel from its current angle
            // back to 0, then adds the full turns and angleToStop. From 90 degrees with index 3
            // and two spins: 270 + 720 + 292.5 = 1282.5, which ends at 292.5.
            float finalPos = ((360 * numOfSpins) + angleToStop) + (360f - (objectToSpin.transform.localEulerAngles.y % 360f));
            
            GoTween rotation = objectToSpin.transform.localEulerAnglesTo(duration, new Vector3(0, finalPos, 0f), true);
            rotation.easeCurve = curve;
            rotation.easeType = GoEaseType.AnimationCurve;

            

            float needleRange = 0f;
            bool lastUpdateWasHit = false;

            rotation.setOnUpdateHandler((_t) =>
                {
                    float b = 0.3f;
                    // Maps the position within the current slice, shifted by b of a slice, to a
                    // value from 0 to 1. The fraction's distance from 0.5, minus 0.25, is clamped
                    // to 0..0.25 and multiplied by 4. So it peaks at 1 where the shifted fraction
                    // wraps through 0, and stays 0 over the middle half of each slice.
                    float offset = Mathf.Clamp(Mathf.Abs((objectToSpin.transform.localRotation.eulerAngles.y / angle + b) % 1f - 0.5f) - .25f, 0f, 1f) * 4f;
                    
                    // The needle only rises to a new peak. The tick sound plays on the first
                    // update of each rise, not on every update while it keeps rising.
                    if (needleRange < offset)
                    {
                        needleRange = offset;
                        if (!lastUpdateWasHit)
                        {
                            SoundManager.sharedManager().playEffectFromClip(m_NeedleHitSound);
                        }
                        lastUpdateWasHit = true;
                    }
                    else
                    {
                        lastUpdateWasHit = false;
                    }

                    // Finds the slice under the needle with the inverse of the landing formula: at
                    // 292.5 degrees, 16 - 13 = 3.
                    int index = (m_BigWheelSlices.Length - (int)(objectToSpin.transform.localRotation.eulerAngles.y / angle)) % m_BigWheelSlices.Length;

                    SliceHighlighter sliceHighlighter = m_BigWheelSlices[index].GetComponent<SliceHighlighter>();

                    // As the angle grows the index falls, so index + 1 is the slice just left
                    // behind; dimming it moves the highlight along.
                    int nextIndex = (index + 1) % m_BigWheelSlices.Length;
                    SliceHighlighter nextsliceHighlighter = m_BigWheelSlices[nextIndex].GetComponent<SliceHighlighter>();

                    sliceHighlighter.Highlight();
                    nextsliceHighlighter.Dim();

                    // Decays the needle by 5% per update so it eases back between ticks; the 0..1
                    // range maps to 0..-75 degrees of Y rotation.
                    needleRange *= .95f;

                    Vector3 zeroRotation = new Vector3(0f, 0f, 0f);
                    Vector3 maxRotation = new Vector3(0f, -75f, 0f);
                    Vector3 rot = Vector3.Lerp(zeroRotation, maxRotation, needleRange);
                    WheelNeedle.transform.localRotation = Quaternion.Euler(rot);
                });

            Go.addTween(rotation);


            // Waits for the tween's own duration rather than a completion event, so the landing
            // effects start as the tween ends.
            yield return new WaitForSeconds(duration);

            //create Particle effect
            GameObject particleEffect = (GameObject)GameObject.Instantiate(onLandParticleEffect);
			particleEffect.transform.parent = m_BigWheelSlices[indexToStop].transform;
			particleEffect.transform.localPosition = Vector3.zero;
			particleEffect.transform.localRotation = Quaternion.identity;

            // Ten highlight/dim pairs 0.2 seconds apart, giving about two seconds of flashing on
            // the landed slice.
            for (int i = 0; i < 10; i++)
            {
                SliceHighlighter propertyBlockHolder = m_BigWheelSlices[indexToStop].GetComponent<SliceHighlighter>();
                propertyBlockHolder.Highlight();
                propertyBlockHolder.Dim();

                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Uses the same landing maths and per-update highlighting as spinBigWheelObject, but for
        /// the inner wheel and with no needle motion or tick sound. The slice width uses integer
        /// division, which is exact for the five slices it is called with (72 degrees).
        /// </summary>
        IEnumerator spinWheelObject(GameObject objectToSpin, int numberOfSlices, int indexToStop, float duration, int numOfSpins)
        {
            float angle = 360 / numberOfSlices;
            float angleToStop = (360f - (indexToStop * angle));
            float finalPos = ((360 * numOfSpins) + angleToStop) + (360f - (objectToSpin.transform.localEulerAngles.y % 360f));
            
            GoTween rotation = objectToSpin.transform.localEulerAnglesTo(duration, new Vector3(0, finalPos, 0f), true);
            rotation.easeCurve = curve;
            rotation.easeType = GoEaseType.AnimationCurve;

            rotation.setOnUpdateHandler((_t) =>
            {
                
                int sliceAngle = 360 / numberOfSlices;
                int index = (m_MultiplierSlices.Length - (int)(objectToSpin.transform.localRotation.eulerAngles.y / sliceAngle)) % m_MultiplierSlices.Length;
                SliceHighlighter sliceHighlighter = m_MultiplierSlices[index].GetComponent<SliceHighlighter>();

                int nextIndex = (index + 1) % m_MultiplierSlices.Length;
                SliceHighlighter nextsliceHighlighter = m_MultiplierSlices[nextIndex].GetComponent<SliceHighlighter>();

                sliceHighlighter.Highlight();
                nextsliceHighlighter.Dim();
            });

            Go.addTween(rotation);

            yield return new WaitForSeconds(duration);

            //create Particle effect
            GameObject particleEffect = (GameObject)GameObject.Instantiate(onLandSmallParticleEffect);
			particleEffect.transform.parent = m_MultiplierSlices[indexToStop].transform;
			particleEffect.transform.localPosition = Vector3.zero;
			particleEffect.transform.localRotation = Quaternion.identity;
           
            for (int i = 0; i < 10; i++)
            {
                SliceHighlighter propertyBlockHolder = m_MultiplierSlices[indexToStop].GetComponent<SliceHighlighter>();
                propertyBlockHolder.Highlight();
                propertyBlockHolder.Dim();

                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Opens the cap over one second and cues the camera close-up; the 1.5-second wait lets
        /// both settle before the inner wheel spins.
        /// </summary>
        IEnumerator revealSmallWheelValuesAnimation()
        {
            SmallWheelCap.transform.localRotationTo(1f, new Vector3(-180f, -30f, 0f));
            m_Animator.ResetTrigger("CameraCloseUp");
            m_Animator.SetTrigger("CameraCloseUp");
            yield return new WaitForSeconds(1.5f);
        }

        /// <summary>
        /// Closes the wheel stage: hides the screen, fades the secondary music and sends the reels
        /// back. The trigger is reset before it is set again.
        /// </summary>
        public void EndExperience(int score)
        {
            WheelScreen.SetActive(false);
            SpotLight.SetActive(true);
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            m_Animator.ResetTrigger("WheelReelsReturn");
            m_Animator.SetTrigger("WheelReelsReturn");
        }

        /// <summary>
        /// Tweens ScoreProp by scoreToAdd over one second. The IntTweenProperty is relative, so 100
        /// plus 50 counts up to 150.
        /// </summary>
        void addScore(int scoreToAdd)
        {
            GoTweenConfig config = new GoTweenConfig();
            
            IntTweenProperty scoreTween = new IntTweenProperty("ScoreProp", scoreToAdd, true);
            config.addTweenProperty(scoreTween);
            
            GoTween tween = new GoTween(this, 1f, config, (tweenRef) =>
            {
            });

            Go.addTween(tween);
        }

        /// <summary>
        /// Labels each inner slice from m_MultiplierValues, which must be no longer than the slice
        /// arrays. A nonzero value such as 3 becomes "X3" with the multiplier material; 0 gets no
        /// text and the respin material.
        /// </summary>
        void setMultiplierValues()
        {
            for (int i = 0; i < m_MultiplierValues.Length; i++)
            {
                if (m_MultiplierValues[i] != 0)
                {
                    m_MultiplierSlices[i].m_Text.text = "X" + m_MultiplierValues[i];
                    m_MultiplierSlicesMeshRenderer[i].material = SmallWheelMultMat;
                }
                else
                {
                    m_MultiplierSlices[i].m_Text.text = string.Empty;
                    m_MultiplierSlicesMeshRenderer[i].material = SmallWheelRespinMat;
                }
            }
        }

        /// <summary>
        /// Gives every inner slice its pick count and the bonus material. The loop runs over
        /// m_MultiplierValues, so PicksArray must be at least that long.
        /// </summary>
        void setPicksValues(FortuneFrenzyWheelResultData wheelData)
        {
            for (int i = 0; i < m_MultiplierValues.Length; i++)
            {
                m_MultiplierSlices[i].m_Text.text = wheelData.PicksArray[i] + " PICKS";
                m_MultiplierSlicesMeshRenderer[i].material = SmallWheelBonusMat;
            }
        }

        /// <summary>
        /// Hides and disables the button at once, so no second press can fire before the next
        /// OnWheelIntro. It then plays the press particles and the cap squash, and raises
        /// OnWheelSpinSoundClicked if it has subscribers.
        /// </summary>
        void onSpinButtonClicked()
        {
            m_ButtonParticle.gameObject.SetActive(true);
            m_ButtonParticle.Play();

            m_ButtonReadyParticle.Stop();
            playSpinButtonTween();
            SpinButton.enabled = false;
            SpinButton.gameObject.SetActive(false);
            AnimateSpinButtonHighlight(false);

            if (OnWheelSpinSoundClicked != null)
            {
                OnWheelSpinSoundClicked();
            }
        }

        /// <summary>
        /// Builds an endlessly ping-ponging needle swing to -20 degrees on Y, returned unplayed.
        /// The wheel sound plays only on forward iterations, so once per full swing.
        /// </summary>
        GoTweenChain getNeedleTween(float duration)
        {
            GoTweenCollectionConfig config = new GoTweenCollectionConfig();
            config.setIterations(-1, GoLoopType.PingPong);

            GoTween rotation = WheelNeedle.transform.localRotationTo(duration, new Vector3(0, -20f, 0f));

            GoTweenChain chain = new GoTweenChain(config);
            chain.setonIterationStartHandler((t) =>
            {
                if (!t.isLoopingBackOnPingPong)
                {
                    SoundManager.sharedManager().playEffect(m_WheelSound);
                }
                
            });
            chain.append(rotation);
            return chain;
        }

        /// <summary>
        /// Squashes the cap to 95% in 0.1 s and springs it back in 0.05 s. baseScale is read before
        /// either tween, so the cap returns to the size it had.
        /// </summary>
        void playSpinButtonTween()
        {
            GoTweenCollectionConfig config = new GoTweenCollectionConfig();
            config.setIterations(1, GoLoopType.RestartFromBeginning);

            Vector3 baseScale = SmallWheelCap.transform.localScale;
            GoTween shrink = SmallWheelCap.transform.scaleTo(0.1f, baseScale * 0.95f);
            GoTween spring = SmallWheelCap.transform.scaleTo(0.05f, baseScale);

            GoTweenChain chain = new GoTweenChain(config);
            chain.append(shrink);
            chain.append(spring);
            chain.play();
        }

        /// <summary>
        /// Runs a fast 0.1 s needle swing for duration, then a slower 0.4 s swing for
        /// slowDownDuration. Each chain loops forever on its own, so it is destroyed and the needle
        /// zeroed before moving on.
        /// </summary>
        IEnumerator WheelNeedleCoroutine(float duration, float slowDownDuration)
        {
            GoTweenChain tween = getNeedleTween(.1f);
            tween.play();
            yield return new WaitForSeconds(duration);
            
            tween.destroy();
            WheelNeedle.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            tween = getNeedleTween(.4f);
            tween.play();
            yield return new WaitForSeconds(slowDownDuration);

            tween.destroy();
            WheelNeedle.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        }

        /// <summary>
        /// Plays the win sound if one is set, starts a looping ping-pong of the material's
        /// _HighLightC colour toward white every 0.25 s, then waits for duration.
        /// </summary>
        IEnumerator playSmallSliceWinAnimation(float duration, MeshRenderer renderer)
        {
            if (m_WinSoundEffect != null)
            {
                SoundManager.sharedManager().playEffect(m_WinSoundEffect);
            }
            // open animations
            GoTweenConfig config = new GoTweenConfig();
            config.setIterations(-1, GoLoopType.PingPong);

            MaterialColorTweenProperty matTween = new MaterialColorTweenProperty(Color.white, "_HighLightC", false);
            config.addTweenProperty(matTween);

            GoTween tween = new GoTween(renderer.material, 0.25f, config);
            Go.addTween(tween);

            yield return new WaitForSeconds(duration);
        }
    }
}
