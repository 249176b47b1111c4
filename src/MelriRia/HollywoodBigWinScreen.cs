/*
 * Runs the big-win popup. Construct stores the win amount, total bet, sound tag and auto-spin
 * flag. Show starts the Spine animation and, after a short delay, a linear tween that counts the
 * displayed amount up to the win. Awake starts a minimum-skip timer that enables the collect
 * button; before it finishes, a collect or back press only unlocks skipping. Once skipping is
 * unlocked, collect first jumps the count to its end, and a later collect closes the screen
 * through Screen.Close with the caller's callback. When closing on auto-spin is enabled, Start
 * closes the screen after a delay, finishing the count first.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using System;
using MelriRia;
using Spine.Unity;

namespace MelriRia
{
    /// <summary>
    /// This script requires Screen
    /// It handles the layout and behavior of the big win screen
    /// </summary>
    public class HollywoodBigWinScreen : MonoBehaviour, IBigWinScreen, IBackButtonListener
    {
        #region Inspector Variables
        [SerializeField]
        private GameObject m_SpineAnimationGameObject;

        [SerializeField]
        private tk2dUIItem m_CollectButton;

        [SerializeField]
        private TextMeshPro m_AmountTextMeshPro;

        /// <summary>
        /// Start schedules the automatic close only when both this and the auto-spin flag from
        /// Construct are true.
        /// </summary>
        [SerializeField]
        private bool m_ShouldCloseOnAutoSpin = false;

        /// <summary>
        /// Set by the win tween's complete handler; onCollect reads it to choose between finishing
        /// the count and closing.
        /// </summary>
        private bool m_IsTweenCompleted = false;

        [SerializeField]
        private float m_MinSkipTime = 1.0f;

        [SerializeField]
        private float m_WinAmountTweenStartDelay = 0.5f;

        [SerializeField]
        private float m_AutoSpinCloseDelay = 5.0f;

        [SerializeField]
        private string m_WinSoundString = "bigwin_sound";

        [SerializeField]
        private string m_SpineAnimationName = "animation";
        #endregion

        #region Class Variables
        private bool m_IsAutoSpin;
        private string m_ResourceRequestTag;
        private float m_WinAmount;
        private long m_TotalBet;
        private Screen m_Screen;
        private System.Action m_OnClose;
        private SkeletonAnimation m_Animation;
        /// <summary>
        /// Becomes true when SkipWaitRoutine finishes, or earlier on the first collect press; while
        /// false, collect only unlocks.
        /// </summary>
        private bool m_Skippable;
        private Coroutine m_SkipRoutine;
        private GoTween m_winAmountTween;
        private float m_DisplayedWinAmount;
        #endregion

        #region Unity Functions
        void Awake()
        {
            m_Animation = m_SpineAnimationGameObject.GetComponent<SkeletonAnimation>();
            m_SpineAnimationGameObject.gameObject.SetActive(false);
            m_Screen = GetComponent<Screen>();
            // Started in Awake so the minimum skip time counts from object creation; the handle
            // lets an early collect stop it.
            m_SkipRoutine = StartCoroutine(SkipWaitRoutine());
            m_CollectButton.enabled = false;
            m_CollectButton.OnClick += onCollect;
        }

        private void Start()
        {
            SoundManager.sharedManager().stopSpinSound();

            // Relies on Construct having set m_ResourceRequestTag before Start runs.
            AudioClip winSFX = ResourceManager.sharedManager.LoadSound(m_WinSoundString, m_ResourceRequestTag);
            SoundManager.sharedManager().playEffect(winSFX);

            if (m_ShouldCloseOnAutoSpin && m_IsAutoSpin)
            {
                // After m_AutoSpinCloseDelay the count is forced to its end if it is still
                // running, then the screen closes with the stored callback.
                StartCoroutine(Tools.waitRoutine(m_AutoSpinCloseDelay, () =>
                    {
                        if (!m_IsTweenCompleted && m_winAmountTween != null)
                        {
                            m_winAmountTween.complete();
                        }

                        m_Screen.Close(m_OnClose);
                    }));
            }
        }
        #endregion

        #region IBigWinScreen Functions
        /// <summary>
        /// Construct handles the layout of the screen based on the win size
        /// </summary>
        /// <param name="bigWinType">Big win size</param>
        /// <param name="winAmount">Amount won</param>
        /// <param name="resourceRequestTag">Tag used to load the win sound</param>
        /// <param name="totalBet">Total bet, used for the win amount tween duration</param>
        /// <param name="isAutoSpin">Whether the spin was an auto spin</param>
        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false)
        {
            m_IsAutoSpin = isAutoSpin;
            m_ResourceRequestTag = resourceRequestTag;
            m_WinAmount = winAmount;
            m_TotalBet = totalBet;
        }
        #endregion

        public void Show(System.Action onClose)
        {
            // Both statements run in the same call, so m_OnClose is set before any close path can
            // read it.
            onShowWinAmount();
            m_OnClose = onClose;
        }

        /// <summary>
        /// Handle back button
        /// </summary>
        public void onBackButtonPress()
        {
            onCollect();
        }

        // Animates the win amount to the total
        private void onShowWinAmount()
        {
            StartCoroutine(Tools.waitRoutine(m_WinAmountTweenStartDelay, () =>
                {
                    // The duration is the win divided by twice the total bet, clamped to 0–20
                    // seconds. A 300 win on a 100 bet gives 1.5 seconds, and a 5,000 win gives 25,
                    // clamped to 20.
                    float tweenTime = m_WinAmount / (m_TotalBet * 2);
                    tweenTime = Mathf.Clamp(tweenTime, 0.0f, 20.0f);
                    float target = m_WinAmount;
                    GoTweenConfig config = new GoTweenConfig();
                    config.setEaseType(GoEaseType.Linear);
                    // FloatTweenProperty drives the public displayedWinProp property by name with
                    // an absolute target, so each tween step rewrites the amount text.
                    config.addTweenProperty(new FloatTweenProperty("displayedWinProp", target, false));
                    m_winAmountTween = new GoTween(this, tweenTime, config, (tween) => { });
                    m_winAmountTween.setOnCompleteHandler((tween2) =>
                    {
                        m_IsTweenCompleted = true;
                    });
                    Go.addTween(m_winAmountTween);
                }));

            // The Spine animation starts at once rather than after the tween delay, and plays a
            // single time on track 0.
            m_SpineAnimationGameObject.gameObject.SetActive(true);
            m_Animation.state.SetAnimation(0, m_SpineAnimationName, false);
        }

        /// <summary>
        /// Completes the win tween if running, otherwise plays the spin sound and closes the screen
        /// </summary>
        private void onCollect()
        {
            // If the tween has not been created yet, because the start delay is still running, a
            // skippable press goes straight to the close branch.
            if (m_Skippable)
            {
                if (!m_IsTweenCompleted && m_winAmountTween != null)
                {
                    m_winAmountTween.complete();
                }
                else
                {
                    SoundManager.sharedManager().playSpinSound();
                    m_Screen.Close(m_OnClose);
                }
            }
            else
            {
                // An early press unlocks skipping and stops the wait routine, so the next press
                // already finishes the count.
                m_Skippable = true;
                m_CollectButton.enabled = true;
                StopCoroutine(m_SkipRoutine);
            }
        }

        #region Coroutines
        /// <summary>
        /// Wait for a min skip duration before closing the screen
        /// </summary>
        /// <returns>The wait routine.</returns>
        private IEnumerator SkipWaitRoutine()
        {
            yield return new WaitForSeconds(m_MinSkipTime);
            m_Skippable = true;
            m_CollectButton.enabled = true;
        }
        #endregion

        #region Tweens
        /// <summary>
        /// Displayed amount tween controller
        /// </summary>
        public float displayedWinProp
        {
            get { return m_DisplayedWinAmount; }
            set
            {
                m_DisplayedWinAmount = value;
                // The text is formatted on every set, so it follows each value the tween writes.
                m_AmountTextMeshPro.text = Tools.getNumericFormatString(m_DisplayedWinAmount);
            }
        }
        #endregion
    }
}
