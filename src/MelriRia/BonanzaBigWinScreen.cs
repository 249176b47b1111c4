/*
 * Plays a win celebration once Show is called. A coroutine slides the title and amount up and
 * counts the amount from zero to the win through a tweened property. After the title arrives, it
 * starts a looping breathing scale on it. Construct must run before Start, because Start loads the
 * looping win sound with the stored tag. The close button works in two steps: a tap during the
 * animation jumps the running tweens to their end, and a tap after the count has finished restores
 * the spin sound, closes the screen, destroys the falling-coins effect and calls the Show
 * callback.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    
    [RequireComponent(typeof(Screen))]
    public class BonanzaBigWinScreen : MonoBehaviour, IBigWinScreen {

        /// <summary>
        /// Duration in seconds of each slide, scale and breathing step; the counter runs twice as
        /// long, so the default gives 1 s slides and a 2 s count.
        /// </summary>
        public float animationSpeed = 1f;
        public tk2dUIItem m_CloseButton;
        public GameObject m_Title;
        public GameObject m_Amount;
        public GameObject fallingCoinsEffect;

        private AudioSource audioSource;
        
        Screen screen;
        
        /// <summary>
        /// Set only by the counter tween's complete handler; onClose uses it to choose between
        /// skipping the animation and closing.
        /// </summary>
        bool isAnimationComplete;
        bool isFinished = false;
        
        float displayedWinAmount = 0f;

        //delegates
        System.Action onScreenClose;
        
        //tweens
        GoTween titleMovePathTween;
        GoTween amountMovePathTween;
        GoTween titleExpandPathTween;
        GoTween amountExpandPathTween;
        GoTween amountCounterTween;

        //chains and flows
        GoTweenFlow titleBreathInFlow;
        GoTweenFlow titleBreathOutFlow;
        GoTweenChain titleBreathChain;

        //properties
        public float displayedWinProp{
            get{
                return displayedWinAmount;
            }
            // Tween target for the counter, found by name through the FloatTweenProperty; each
            // value is formatted into the amount text, so Start must already have found
            // amountTextMeshPro.
            set { 
                displayedWinAmount = value;
                amountTextMeshPro.text = Tools.getNumericFormatString(displayedWinAmount);
            }
        }
        
        private TMPro.TextMeshPro amountTextMeshPro;
        private string _resourceRequestTag;
        private BIG_WIN_TYPE _bigWinType;
        private float _winAmount;

        /// <summary>
        /// Only stores values; it must be called before Start, which uses the resource tag to load
        /// the sound.
        /// </summary>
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
            // Looping keeps the sound playing until onClose stops it on the first tap of the close
            // button.
            audioSource.loop = true;
        }

        IEnumerator startTweeningRoutine()
        {
            yield return new WaitForSeconds(0.2f);
            // The title rises 600 local units from where the scene placed it; the amount below
            // rises the same distance.
            titleMovePathTween = m_Title.transform.localPositionTo(animationSpeed, new Vector3(m_Title.transform.localPosition.x, m_Title.transform.localPosition.y+600, m_Title.transform.localPosition.z));
            
            var config = new GoTweenCollectionConfig();
            config.loopType = GoLoopType.PingPong;
            // Unlimited ping-pong iterations make the chain shrink to 0.9 and grow back to 1.0
            // again and again; onClose does not complete it.
            config.iterations = -1;
            titleBreathChain = new GoTweenChain(config);
            titleBreathChain.append(m_Title.transform.scaleTo(animationSpeed, 0.9f));
            titleBreathChain.append(m_Title.transform.scaleTo(animationSpeed, 1.0f));
            
            titleMovePathTween.setOnCompleteHandler( tween => {
                titleBreathChain.play();
            });
            amountMovePathTween = m_Amount.transform.localPositionTo(animationSpeed, new Vector3(m_Amount.transform.localPosition.x, m_Amount.transform.localPosition.y+600, m_Amount.transform.localPosition.z));
            
            //setting up bonus counter
            float winAmountForTween = _winAmount;
            var bonusRiseConfig = new GoTweenConfig();
            bonusRiseConfig.setEaseType(GoEaseType.Linear);
            // Tweens displayedWinProp from its current value, 0 on first show, to the win amount
            // as an absolute target; a 5000 win with animationSpeed 1 counts 0 to 5000 linearly
            // over 2 s.
            var floatTween = new FloatTweenProperty("displayedWinProp", winAmountForTween, false);
            bonusRiseConfig.addTweenProperty(floatTween);
            amountCounterTween = new GoTween(this, animationSpeed*2f, bonusRiseConfig, tween => {
            });
            // Replaces the empty handler passed to the constructor; this flag is what lets a later
            // tap close the screen.
            amountCounterTween.setOnCompleteHandler(tween2 => {
                isAnimationComplete = true;
            });
            
            Go.addTween(titleMovePathTween);
            Go.addTween(amountMovePathTween);
            titleExpandPathTween = m_Title.transform.scaleTo(animationSpeed, 1);
            amountExpandPathTween = m_Amount.transform.scaleTo(animationSpeed, 1);

            //start counting up all the coins ringing in
            Go.addTween(amountCounterTween);
        }
        
        //interface methods
        public void Show(System.Action onScreenClose){
            this.onScreenClose = onScreenClose;
            StartCoroutine(startTweeningRoutine());
        }
        /// <summary>
        /// The sound stops on every tap, including a first tap that only skips the animation.
        /// </summary>
        private void onClose() {
            
            if (audioSource != null) {
                audioSource.Stop();
            }
            if(isFinished == false) {
                if(isAnimationComplete == true) {
                    isFinished = true;
                    SoundManager.sharedManager().playSpinSound();
                    // The effect is destroyed and the caller notified only after the screen's
                    // close finishes.
                    screen.Close(delegate {
                        if(fallingCoinsEffect != null) {
                            Destroy(fallingCoinsEffect);
                        }
                        onScreenClose();
                    });
                }
                else { //no end animations, just completing all existing tweens
                    // Each tween stays null until the coroutine's 0.2 s delay has passed, which
                    // the null checks cover; completing the counter shows the full amount and lets
                    // its handler mark the animation complete, so the next tap closes.
                    if(titleMovePathTween != null && titleMovePathTween.state == GoTweenState.Running) {
                        titleMovePathTween.complete();
                    }
                    if(amountMovePathTween != null && amountMovePathTween.state == GoTweenState.Running) {
                        amountMovePathTween.complete();
                    }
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
