/*
 * Runs a big-win popup: Construct stores the win, the bet, the resource tag and the auto-spin
 * flag, and Show starts a delayed linear tween that counts the shown amount up to the win. Awake
 * starts a timer that makes the screen skippable after m_MinSkipTime. A collect before then skips
 * the animation and makes the screen skippable at once. Once skippable, a collect first finishes a
 * running tween, and a later collect closes through Screen.Close with the callback given to Show.
 * Start reads the tag and the auto-spin flag, so Construct has to run before Start.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using TMPro;
using UnityEngine;

namespace MelriRia
{
    public class WonderlandBigWinScreen : MonoBehaviour, IBigWinScreen, IBackButtonListener
    {
        [SerializeField] private GameObject m_SpineAnimationGameObject;
        [SerializeField] private tk2dUIItem m_CollectButton;
        [SerializeField] private TextMeshPro m_AmountTextMeshPro;
        [SerializeField] private Animator m_Animator;
        [SerializeField] private float m_MinSkipTime = 1.0f;
        [SerializeField] private float m_WinAmountTweenStartDelay = 0.5f;
        [SerializeField] private float m_AutoSpinCloseDelay = 5.0f;
        [SerializeField] private string m_WinSoundString = "bigwin_sound";
        [SerializeField] private bool m_ShouldCloseOnAutoSpin;

        private bool m_IsAutoSpin;
        private string m_ResourceRequestTag;
        private float m_WinAmount;
        private bool m_IsTweenCompleted;
        private SkeletonAnimation m_Animation;
        private long m_TotalBet;
        private bool m_Skippable;
        private Coroutine m_SkipRoutine;
        private GoTween m_winAmountTween;

        private float m_DisplayedWinAmount;
        /// <summary>
        /// GoKit finds this property by the string "displayedWinProp" in onShowWinAmount, so
        /// renaming it breaks the count-up; each tween step also reformats the text.
        /// </summary>
        public float displayedWinProp
        {
            get { return m_DisplayedWinAmount; }
            set
            {
                m_DisplayedWinAmount = value;
                m_AmountTextMeshPro.text = Tools.getNumericFormatString(m_DisplayedWinAmount);
            }
        }

        private Screen m_Screen;

        private System.Action m_OnClose;

        private void Awake()
        {
            m_Animation = m_SpineAnimationGameObject.GetComponent<SkeletonAnimation>();
            m_SpineAnimationGameObject.gameObject.SetActive(false);

            m_Screen = GetComponent<Screen>();
            // The handle is kept so that an early skip in onCollect can stop this timer.
            m_SkipRoutine = StartCoroutine(SkipWaitRoutine());

            // The button stays disabled until it becomes skippable, but onBackButtonPress calls
            // onCollect whatever the button's state is.
            m_CollectButton.enabled = false;
            m_CollectButton.OnClick += onCollect;
        }

        private void Start()
        {
            SoundManager.sharedManager().stopSpinSound();
            AudioClip clip = ResourceManager.sharedManager.LoadSound(m_WinSoundString, m_ResourceRequestTag);
            SoundManager.sharedManager().playEffect(clip);

            // The forced close happens only when the serialized option and the auto-spin flag from
            // Construct are both set.
            if (m_ShouldCloseOnAutoSpin && m_IsAutoSpin)
            {
                StartCoroutine(Tools.waitRoutine(m_AutoSpinCloseDelay, () =>
                 {
                     // The tween is jumped to its end before closing, so the full amount is shown.
                     if (!m_IsTweenCompleted && m_winAmountTween != null)
                     {
                         m_winAmountTween.complete();
                     }
                     m_Screen.Close(m_OnClose);
                 }));
            }
        }

        /// <summary>
        /// bigWinType is not stored.
        /// </summary>
        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag,
            long totalBet, bool isAutoSpin = false)
        {
            m_IsAutoSpin = isAutoSpin;
            m_ResourceRequestTag = resourceRequestTag;
            m_WinAmount = winAmount;
            m_TotalBet = totalBet;
        }

        public void Show(System.Action onClose)
        {
            onShowWinAmount();
            m_OnClose = onClose;
        }

        public void onBackButtonPress()
        {
            onCollect();
        }

        private void onShowWinAmount()
        {
            StartCoroutine(Tools.waitRoutine(m_WinAmountTweenStartDelay, () =>
             {
                 // Duration in seconds is win / (2 × bet), clamped to 0–20: a win of 1000 on a bet
                 // of 100 gives 5 s, and a win of 5000 gives 25, capped to 20.
                 float duration = m_WinAmount / (m_TotalBet * 2L);
                 duration = Mathf.Clamp(duration, 0.0f, 20.0f);
                 float amountEnd = m_WinAmount;
                 GoTweenConfig tweenCofig = new GoTweenConfig();
                 tweenCofig.setEaseType(GoEaseType.Linear);
                 FloatTweenProperty floatProperty = new FloatTweenProperty("displayedWinProp", amountEnd);
                 tweenCofig.addTweenProperty(floatProperty);
                 m_winAmountTween = new GoTween(this, duration, tweenCofig, (tween) => { });
                 // The flag is set both when the tween ends normally and when complete() forces
                 // it, which is what onCollect checks.
                 m_winAmountTween.setOnCompleteHandler((tween2) =>
                  {
                      m_IsTweenCompleted = true;
                  });
                 Go.addTween(m_winAmountTween);
             }));
            // The Spine animation appears right away; only the number tween waits for the start
            // delay.
            m_SpineAnimationGameObject.gameObject.SetActive(true);
        }

        private void onCollect()
        {
            // Once skippable, the first press finishes an unfinished tween and the next press
            // closes; if no tween was created yet, the press closes directly.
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
                // An early skip makes the screen skippable and stops the timer, sets the
                // Animator's Skip flag and mixes Spine track 0 to empty over 0.5 s, but it does
                // not close.
                m_Skippable = true;
                m_CollectButton.enabled = true;
                StopCoroutine(m_SkipRoutine);
                m_Animator.SetBool("Skip", true);
                m_SpineAnimationGameObject.GetComponent<SkeletonAnimation>().state.SetEmptyAnimation(0, 0.5f);
            }
        }

        private IEnumerator SkipWaitRoutine()
        {
            yield return new WaitForSeconds(m_MinSkipTime);

            m_Skippable = true;
            m_CollectButton.enabled = true;
        }
    }
}
