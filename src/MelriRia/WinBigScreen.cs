/*
 * Plays the big-win celebration: a looping win sound, a count-up of the displayed amount, and for
 * mega or ultra wins a transition animation part way through, followed by a second count-up and
 * fireworks. Construct stores the win type, the amount and the resource tag, Start loads the sound
 * with that tag, and Show starts the first tween. A tap on the close button either skips the
 * running count-up to its end or, once isAnimationComplete is set, tears down the effects,
 * restores the spin sound and closes the screen before calling the callback given to Show. While
 * isInTransition is set, taps are ignored.
 */
using System;
using UnityEngine;


namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class WinBigScreen : MonoBehaviour, IBigWinScreen
    {
		public GameObject fallingCoinsEffect;
		public tk2dTextMesh m_WinAmountLayer;
		public tk2dUIItem m_CloseButton;
		public GameObject rubyRain;
		public GameObject leftTopFirework;
		public GameObject rightTopFirework;

		private Screen screen;
		private bool isAnimationComplete = false;
		private bool isInTransition = false;

		// current displayed win amount.		
		private float displayedWinAmount;
		private Action onScreenClose;

		private GoTween bigWinAmountTween;
		private GoTween MegaWinAmountTween;
        public AudioClip changeToMegaSound;
        public AudioClip fireworkSound;
        private AudioSource audioSource;
        public Animator bigWinAnimator;

        #region Private details

        private string _resourceRequestTag;
        private BIG_WIN_TYPE _bigWinType;
        private float _winAmount;

        #endregion

        /// <summary>
        /// Both count-up tweens animate this property through the name "displayedWinProp", so
        /// renaming it breaks them. Each set also rewrites the text.
        /// </summary>
        public float displayedWinProp
		{
			get {return displayedWinAmount;
			}
			set {
				displayedWinAmount = value;
				m_WinAmountLayer.text = Tools.getNumericFormatString(displayedWinAmount);
			}
		}
        #region public interface
        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false)
        {
            _resourceRequestTag = resourceRequestTag;
            _bigWinType = bigWinType;
            _winAmount = winAmount;
        }
        #endregion

		void Start ()
        {
			screen = GetComponent<Screen>();			
			m_CloseButton.OnClick += onClose;
			// initial value;
            m_WinAmountLayer.text = "0";
            SoundManager.sharedManager().stopSpinSound();
			audioSource = SoundManager.sharedManager().playEffectFromClip(ResourceManager.sharedManager.LoadSound("bigwin_sound", _resourceRequestTag));
            audioSource.loop = true;

        }
		
		public void Show(Action onScreenClose){
			this.onScreenClose = onScreenClose;
			
			float time = 4f;
			float amount = _winAmount;

            // Mega and ultra wins first count only to half. For example, a win of 1000 counts from
            // 0 to 500 over 4 seconds, then changeToMega runs, and OnMegaWinAnimationComplete
            // counts on to 1000 over 5 seconds. A big win counts straight to 1000 and finishes.
            if (_bigWinType == BIG_WIN_TYPE.MEGA_WIN || _bigWinType == BIG_WIN_TYPE.ULTRA_WIN)
            {
                amount /= 2;
            }

            // tween animation for displayed amount.
            GoTweenConfig config = new GoTweenConfig();
			config.setEaseType(GoEaseType.Linear);
			FloatTweenProperty tweenProp = new FloatTweenProperty("displayedWinProp",amount);
			config.addTweenProperty(tweenProp);
			bigWinAmountTween = new GoTween(this,time,config,(tween)=>{

                if (_bigWinType == BIG_WIN_TYPE.BIG_WIN)
                {
                    Destroy(rubyRain);
                    isAnimationComplete = true;
                    displayedWinProp = _winAmount;
                    if (audioSource != null)
                    {
                        audioSource.Stop();
                    }
                    StopRainSystems();
                }
                else
                {
                    changeToMega();
                }
                
            });

			Go.addTween(bigWinAmountTween);

		}

        private void changeToMega()
        {
            SoundManager.sharedManager().playEffect(changeToMegaSound);
            isInTransition = true;
            bigWinAnimator.SetTrigger("StartTransitionToMega");
            // The looping win sound is paused rather than stopped, so OnMegaWinAnimationComplete
            // can resume it with its pitch raised by 0.1.
            audioSource.Pause();
            rubyRain.gameObject.SetActive(true);
            rubyRain.GetComponent<ParticleSystem>().Play();
        }

        public void OnMegaWinAnimationComplete()
        {
            // Clearing isInTransition lets onClose act again. The second tween starts from the
            // half amount already on display.
            isInTransition = false;
            leftTopFirework.GetComponent<ParticleSystem>().Play();
            rightTopFirework.GetComponent<ParticleSystem>().Play();
            SoundManager.sharedManager().playEffect(fireworkSound);
            audioSource.Play();
            audioSource.pitch += 0.1f;

            GoTweenConfig config = new GoTweenConfig();
            config.setEaseType(GoEaseType.Linear);
            FloatTweenProperty tweenProp = new FloatTweenProperty("displayedWinProp", _winAmount);
            config.addTweenProperty(tweenProp);
            MegaWinAmountTween = new GoTween(this, 5.0f, config, (tween) => {

                isAnimationComplete = true;
                displayedWinProp = _winAmount;
                if (audioSource != null)
                {
                    audioSource.Stop();
                }
                StopRainSystems();
                leftTopFirework.GetComponent<ParticleSystem>().Play();
                rightTopFirework.GetComponent<ParticleSystem>().Play();
                SoundManager.sharedManager().playEffect(fireworkSound);
            });

            Go.addTween(MegaWinAmountTween);
        }

        public void OnMiddleOfChangeFromBigWinToMegaWin()
        {
            m_WinAmountLayer.color = new Color(0.8235294f, 0.2588235f, 0.2588235f);
        }

		/// <summary>
		/// Stops emission and detaches each system from this screen's hierarchy, so the systems are
		/// no longer moved or destroyed along with it.
		/// </summary>
		private void StopRainSystems()
		{
			if(rubyRain)
			{
				rubyRain.GetComponent<ParticleSystem>().Stop();
				rubyRain.transform.parent = null;
			}


			if (fallingCoinsEffect != null)
			{
				fallingCoinsEffect.GetComponent<ParticleSystem>().Stop();
				fallingCoinsEffect.transform.parent = null;
			}
		}
		
		/// <summary>
		/// close this screen.
		/// </summary>
		private void onClose()
        {
            if (isInTransition)
            {
                return;
            }

			// Any tap outside the transition stops the looping sound, including a tap that only
			// skips ahead.
			if(audioSource != null)
			{
				audioSource.Stop();
			}

            // A tap during a count-up calls complete on the running tween, which runs that tween's
            // completion handler. For a big win this sets isAnimationComplete, so the next tap
            // closes the screen. For mega or ultra it starts the transition instead. Only after
            // the final tween has completed does a tap close the screen.
            if (isAnimationComplete){

				if (MegaWinAmountTween != null)
				{
					MegaWinAmountTween.destroy();
				}
				if (bigWinAmountTween != null)
				{
					bigWinAmountTween.destroy();
				}
				
				StopRainSystems();

				// at the moment when the screen is closed, the wheel should not be spining anymore;
				if(audioSource != null)
					SoundManager.sharedManager().StopEffect(audioSource);

				// play spin sound again.
				SoundManager.sharedManager().playSpinSound();
				// close the screen.
				screen.Close(()=>{

					// invoke the callback.
					onScreenClose();
					
				});

			}else if(bigWinAmountTween.state == GoTweenState.Running){
				// complete statex.
				bigWinAmountTween.complete();
			}else if (MegaWinAmountTween != null && MegaWinAmountTween.state == GoTweenState.Running){
				MegaWinAmountTween.complete();
			}
		}
		
		void Update () {
		
		}
		
		
	}
}
