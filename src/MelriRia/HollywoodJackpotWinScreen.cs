/*
 * Shows the jackpot win popup. Start stops the spin sound, plays the jackpot sound, starts a
 * 3-second linear count of the displayed amount up to winAmount, and starts the minimum-skip timer
 * that enables collect. If auto-spin is set, a delayed routine finishes the count and calls
 * onCollect. onCollect does nothing until skipping is unlocked. The first press after that
 * finishes the count, sets the Animator's Skip flag and fades out the Spine track, and a later
 * press closes through Screen.Close with OnScreenClose.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using MelriRia;
using Spine.Unity;

namespace MelriRia
{
    public class HollywoodJackpotWinScreen : AbstractJackpotWinScreen
    {
        #region Inspector Variables
        [SerializeField]
        private TextMeshPro amountTextMeshPro;

        [SerializeField]
        private tk2dUIItem collectButton;

        [SerializeField]
        private Animator m_Animator;

        [SerializeField]
        private GameObject m_Spine;
        #endregion

        #region Class Variables
        private Screen m_Screen;
        private float m_DisplayedWinAmount;
        private GoTween m_winAmountTween;
        private bool isAnimationComplete;

        public float m_AutoSpinCloseDelay = 8.0f;
        public float m_MinSkipTime = 1.0f;
        #endregion

        private bool m_Skippable;

        private bool m_IsTweenCompleted;
        #region Unity Functions
        private void Awake()
        {
            collectButton.enabled = false;
            collectButton.OnClick += onCollect;
            m_Screen = GetComponent<Screen>();
        }

        /// <summary>
        /// Runs as a coroutine so that the auto-spin check can wait 0.2 seconds after the count has
        /// started.
        /// </summary>
        private IEnumerator Start()
        {
            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("jackpot_win_sound", resourceRequestTag));

            onShowWinAmount();

            StartCoroutine(SkipWaitRoutine());

            yield return new WaitForSeconds(0.2f);

            if (m_IsAutoSpin)
            {
                // After m_AutoSpinCloseDelay (8 seconds by default) the count is forced to its end
                // and onCollect runs, which does nothing if the skip timer has not finished yet.
                StartCoroutine(Tools.waitRoutine(m_AutoSpinCloseDelay, () =>
                    {
                        if (m_winAmountTween != null)
                        {
                            m_winAmountTween.complete();
                        }

                        onCollect();
                    }));
            }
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
                amountTextMeshPro.text = Tools.getNumericFormatString(m_DisplayedWinAmount);
            }
        }
        #endregion

        #region AbstractJackpot Win Functions
        /// <summary>
        /// Animates the win amount
        /// </summary>
        public void onShowWinAmount()
        {
            // A fixed 3-second duration, which the 0–20 clamp leaves unchanged.
            float tweenTime = 3.0f;
            tweenTime = Mathf.Clamp(tweenTime, 0.0f, 20.0f);
            float target = winAmount;
            GoTweenConfig config = new GoTweenConfig();
            config.setEaseType(GoEaseType.Linear);
            config.addTweenProperty(new FloatTweenProperty("displayedWinProp", target, false));
            m_winAmountTween = new GoTween(this, tweenTime, config, (tween) => { });
            m_winAmountTween.setOnCompleteHandler((tween2) =>
                {
                    m_IsTweenCompleted = true;
                });
            Go.addTween(m_winAmountTween);
        }

        #region Coroutines
        private IEnumerator SkipWaitRoutine()
        {
            yield return new WaitForSeconds(m_MinSkipTime);
            m_Skippable = true;
            collectButton.enabled = true;
        }
        #endregion

        /// <summary>
        /// Handles the collect button click
        /// </summary>
        private void onCollect()
        {
            // Check for animation completion

            if (m_Skippable)
            {
                if (!m_IsTweenCompleted)
                {
                    m_winAmountTween.complete();
                    // Marked complete here rather than waiting for the tween handler, so the very
                    // next press takes the close branch.
                    m_IsTweenCompleted = true;
                    m_Animator.SetBool("Skip", true);
                    // SetEmptyAnimation mixes track 0 out over 0.5 seconds.
                    m_Spine.GetComponent<SkeletonAnimation>().state.SetEmptyAnimation(0, 0.5f);
                }
                else
                {
                    m_Screen.Close(OnScreenClose);
                }
            }
        }
        #endregion
    }
}
