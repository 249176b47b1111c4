/*
 * Plays the larger win celebration. Show starts a coroutine that grows the title to full scale.
 * Only when that finishes does it grow the amount and count it from zero to the win. Construct
 * must run before Start, which loads the looping win sound with the stored tag. A tap during the
 * animation jumps running tweens to their end. A tap after the count has finished restores the
 * spin sound, closes the screen, destroys the fire effect and calls the Show callback.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    
    [RequireComponent(typeof(Screen))]
    public class BonanzaMegaWinScreen : MonoBehaviour, IBigWinScreen {
        
        /// <summary>
        /// With the default 2, the title and amount each scale over 2 s and the count takes 6 s.
        /// </summary>
        public float animationSpeed = 2f;
        public tk2dUIItem m_CloseButton;
        public GameObject m_Title;
        public GameObject m_Amount;
        public GameObject fireEffect;
        
        private AudioSource audioSource;

        Screen screen;

        bool isAnimationComplete;
        bool isFinished = false;

        float displayedWinAmount = 0f;

        //delegates
        System.Action onScreenClose;

        //tweens
        GoTween titleExpandPathTween;
        GoTween amountExpandPathTween;
        GoTween amountCounterTween;

        //properties
        public float displayedWinProp{
            get{
                return displayedWinAmount;
            }
            set { 
                displayedWinAmount = value;
                // Start must have found the amount text before the counter first sets this.
                amountTextMeshPro.text = Tools.getNumericFormatString(displayedWinAmount);
            }
        }

        private TMPro.TextMeshPro amountTextMeshPro;
        private string _resourceRequestTag;
        private BIG_WIN_TYPE _bigWinType;
        private float _winAmount;

        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false)
        {
            _resourceRequestTag = resourceRequestTag;
            _bigWinType = bigWinType;
            _winAmount = winAmount;
        }
        // Use this for initialization
        void Start () {
            screen = GetComponent<Screen>();
            m_CloseButton.OnClick += onClose;
            amountTextMeshPro = m_Amount.GetComponent<TMPro.TextMeshPro>();
            amountTextMeshPro.text = "0";
            
            SoundManager.sharedManager().stopSpinSound();
            audioSource = SoundManager.sharedManager().playEffectFromClip(ResourceManager.sharedManager.LoadSound("bigwin_sound", _resourceRequestTag));
            audioSource.loop = true;
        }

        IEnumerator startTweeningRoutine()
        {
            yield return new WaitForSeconds(0.0f);
            titleExpandPathTween = m_Title.transform.scaleTo(animationSpeed, 1);
            
            //setting up bonus counter
            float winAmountForTween = _winAmount;
            var bonusRiseConfig2 = new GoTweenConfig();
            bonusRiseConfig2.setEaseType(GoEaseType.Linear);
            var floatTween2 = new FloatTweenProperty("displayedWinProp", winAmountForTween, false);
            bonusRiseConfig2.addTweenProperty(floatTween2);
            // The counter is created here but passed to Go.addTween only inside the title's
            // complete handler.
            amountCounterTween = new GoTween(this, animationSpeed*3f, bonusRiseConfig2, tween => {
            });
            amountCounterTween.setOnCompleteHandler(tween2 => {
                isAnimationComplete = true;
            });

            // Chains the phases: the title scale first, then the amount scale and the count
            // together.
            titleExpandPathTween.setOnCompleteHandler(tween => {
                amountExpandPathTween = m_Amount.transform.scaleTo(animationSpeed, 1);
                Go.addTween(amountCounterTween);
            });
        }

        //interface methods
        public void Show(System.Action onScreenClose){
            this.onScreenClose = onScreenClose;
            StartCoroutine(startTweeningRoutine());
        }
        private void onClose() {
            // The looping sound stops on every tap, even one that only skips the animation.
            if (audioSource != null) {
                audioSource.Stop();
            }
            if(isFinished == false) {
                if(isAnimationComplete == true) {
                    isFinished = true;
                    SoundManager.sharedManager().playSpinSound();
                    screen.Close(delegate {
                        if(fireEffect != null) {
                            Destroy(fireEffect);
                        }
                        onScreenClose();
                    });
                }
                else { //no end animations, just completing all existing tweens
                    // The amount scale tween and the counter are not started until the title
                    // finishes, which the null and running checks cover; once the counter
                    // completes, its handler sets isAnimationComplete for the next tap.
                    if(titleExpandPathTween != null && titleExpandPathTween.state == GoTweenState.Running) {
                        titleExpandPathTween.complete();
                    }
                    if(amountExpandPathTween != null && amountExpandPathTween.state == GoTweenState.Running) {
                        amountExpandPathTween.complete();
                    }
                    if(amountCounterTween != null && amountCounterTween.state == GoTweenState.Running) {
                        amountCounterTween.complete();
                    }
                }
            }
        }

        void Update () {

        }
    }
}
