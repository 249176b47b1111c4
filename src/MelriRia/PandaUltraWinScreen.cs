/*
 * Runs the ultra-win celebration. Start shows the win amount, schedules fireworks at 5 s and the
 * collect button at 7 s, and registers three callbacks on the animation event notifier for the
 * giant, panda and win text hit frames. Each hit plays an impact sound, shakes the background
 * popup harder than the one before and bursts coins at its own placeholder. The win hit also
 * starts the coin showers with a looped sound, the sparks, the pulsing title and the panda
 * fade-in. Screen taps can skip ahead once the panda hit has passed. Collecting stops the showers,
 * unhooks the buttons and closes the Screen before invoking the Show callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {

    public class PandaUltraWinScreen : MonoBehaviour, IBigWinScreen {
        public GameObject _ultraWinTitle;

        public GameObject _winAmountCoin;
        public TMPro.TextMeshPro _winAmountText;

        public tk2dUIItem _collectButton;
        public tk2dUIItem _screenButton;

        public AfterEffectAnimation _pandaAnimation;
        public AfterEffectAnimation _pandaGiantWinAnimation;

        public ParticleSystem _outerCoinSprayParticles;
        public ParticleSystem _leftCoinsSprinklerParticles;
        public ParticleSystem _rightCoinsSprinklerParticles;

        public ParticleSystem _topLeftFireworksParticles;
        public ParticleSystem _topRightFireworksParticles;
        public ParticleSystem _bottomLeftFireworksParticles;
        public ParticleSystem _bottomRightFireworksParticles;

        public AfterEffectAnimation _sparkAnimation;
        public List<Transform> _sparkPlaceholders;

        public GameObject _backgroundPopup;

        public AudioClip _fireworksSound;
        public AudioClip _coinsShowerSound;
        public AudioClip _bigHitSound;

        public AEAnimationEventNotifier _aeAnimationEventNotifier;
        /// <summary>
        /// These are the frame numbers the notifier calls back on. onCloseWinScreen also compares
        /// them with _pandaGiantWinAnimation.currentFrame, so the panda frame has to come before
        /// the win frame for the skip-ahead jump to happen.
        /// </summary>
        public int _giantTextHitFrameIndex;
        public int _pandaTextHitFrameIndex;
        public int _winTextHitFrameIndex;

        public ParticleSystem _textHitCoinsParticles;
        /// <summary>
        /// Needs at least three entries, because the hit callbacks use indices 0, 1 and 2 to place
        /// the single coin burst.
        /// </summary>
        public List<Transform> _textHitPlaceholders;

        private GoTweenChain _ultraWinTitleScaleTweenChain;

        private string _resourceRequestTag = null;
        private float _winAmount = 0;

        private Screen _screen = null;
        /// <summary>
        /// Assigned by the win-text hit callback and passed back to StopEffectLooped on collect.
        /// </summary>
        private AudioSource _coinsShowerAudioSource;

        // debugging vars
        private int _numOfPandaSteps = 4;
        /// <summary>
        /// Records a tap made after the panda hit; RunPandaFadeInTween then starts the panda fully
        /// opaque instead of fading it from 0.
        /// </summary>
        public bool prematureScreenButtonPress = false;
        public bool buttonScaleAlreadyMade = false;
        public bool fireworksAlreadyTriggered = false;

        void OnDestroy() {
            _onScreenClose = null;

            _aeAnimationEventNotifier = null;
        }

        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false) {
            _resourceRequestTag = resourceRequestTag;
            _winAmount = winAmount;
        }

        private event Action _onScreenClose;
        public void Show(Action onClose) {
            _onScreenClose = onClose;
        }

        void Start() {
            _screen = GetComponent<Screen>();

            // These are reset here so that values left on the serialized public fields can't
            // suppress the sequence.
            prematureScreenButtonPress = false;
            buttonScaleAlreadyMade = false;
            fireworksAlreadyTriggered = false;

            _collectButton.OnClick += onCollectButtonPressed;
            _screenButton.OnClick += onCloseWinScreen;

            SetAmountText();

            _collectButton.gameObject.SetActive(false);
            _sparkAnimation.gameObject.SetActive(false);
            _pandaAnimation.gameObject.SetActive(false);
            _screenButton.gameObject.SetActive(true);

            // Both Invokes find their methods by string name, and both methods are guarded by
            // flags, so an earlier call from onCloseWinScreen turns these timed calls into no-ops.
            Invoke("RunCollectButtonScaleAnimation", 7f);
            Invoke("ShootFireworks", 5f);

            // Shake strength and duration rise across the three hits: 25 over 0.2 s, 50 over 0.3
            // s, then 75 over 0.5 s. The one coin burst system is moved before each Play, so a
            // later hit relocates it.
            _aeAnimationEventNotifier.RegisterActionWithFrame(_giantTextHitFrameIndex, () => {
                SoundManager.sharedManager().playEffect(_bigHitSound);
                RunBackgroundPopupShake(25, 0.2f);
                _topLeftFireworksParticles.Play();
                _bottomRightFireworksParticles.Play();

                _textHitCoinsParticles.transform.position = _textHitPlaceholders[0].position;
                _textHitCoinsParticles.Play();
            });

            _aeAnimationEventNotifier.RegisterActionWithFrame(_pandaTextHitFrameIndex, () => {
                SoundManager.sharedManager().playEffect(_bigHitSound);
                RunBackgroundPopupShake(50, 0.3f);
                _topRightFireworksParticles.Play();
                _bottomLeftFireworksParticles.Play();

                _textHitCoinsParticles.transform.position = _textHitPlaceholders[1].position;
                _textHitCoinsParticles.Play();
            });

            _aeAnimationEventNotifier.RegisterActionWithFrame(_winTextHitFrameIndex, () => {
                SoundManager.sharedManager().playEffect(_bigHitSound);
                RunBackgroundPopupShake(75, 0.5f);
                _outerCoinSprayParticles.Play();
                _leftCoinsSprinklerParticles.Play();
                _rightCoinsSprinklerParticles.Play();
                // Kept so onCollectButtonPressed can stop this looping sound. It is assigned only
                // when this frame fires.
                _coinsShowerAudioSource = SoundManager.sharedManager().PlayEffectLooped(_coinsShowerSound);

                _topLeftFireworksParticles.Play();
                _bottomRightFireworksParticles.Play();
                _topRightFireworksParticles.Play();
                _bottomLeftFireworksParticles.Play();

                _textHitCoinsParticles.transform.position = _textHitPlaceholders[2].position;
                _textHitCoinsParticles.Play();

                // The sparks, title pulse and panda fade start only here, so their timing follows
                // the animation rather than a timer.
                RunSparksAnimation();
                RunUltraWinTitleScaleAnimation();
                RunPandaFadeInTween();
            });

            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("ultrawin_sound", _resourceRequestTag));
        }

        private void SetAmountText() {
            _winAmountText.text = Tools.getNumericFormatString(_winAmount);

            TMPro.TMP_TextInfo info = _winAmountText.GetTextInfo(_winAmountText.text);
            float halfTextWidth = info.lineInfo[0].length / 2;

            Vector3 newWinCoinPosition = _winAmountCoin.transform.localPosition;
            newWinCoinPosition.x = -(halfTextWidth) - 35;
            _winAmountCoin.transform.localPosition = newWinCoinPosition;
        }

        private void Update() {
        }

        /// <summary>
        /// Adds CFX_AutoDestructShuriken to the emitter's object, stops emission and detaches the
        /// object, so it is no longer a child of this screen while the screen closes.
        /// </summary>
        private void StopParticleSystem(ParticleSystem particleSystem) {
            particleSystem.gameObject.AddComponent<CFX_AutoDestructShuriken>();
            particleSystem.Stop();
            particleSystem.gameObject.transform.parent = null;
        }

        void onCollectButtonPressed() {
            // The title chain is created by the win-text hit callback, so this expects that frame
            // to have fired already.
            _ultraWinTitleScaleTweenChain.destroy();

            StopParticleSystem(_outerCoinSprayParticles);
            StopParticleSystem(_leftCoinsSprinklerParticles);
            StopParticleSystem(_rightCoinsSprinklerParticles);

            // Stops the loop started by the win-text hit callback, using the source that callback
            // stored.
            SoundManager.sharedManager().StopEffectLooped(_coinsShowerAudioSource);

            // Unhooked before Close so that repeated taps during the close transition don't close
            // the screen again.
            _collectButton.OnClick -= onCollectButtonPressed;
            _screenButton.OnClick -= onCloseWinScreen;

            _screen.Close(() => {
                SoundManager.sharedManager().playSpinSound();
                if (_onScreenClose != null)
                    _onScreenClose();
            });
        }

        private void RunUltraWinTitleScaleAnimation() {
            Vector3 originalScale = _ultraWinTitle.transform.localScale;

            // Repeats indefinitely (-1): 1 s up to a scale of 1.1, then 1 s back to the scale read
            // above, until collect destroys the chain.
            _ultraWinTitleScaleTweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
            GoTween scaleUPTween = _ultraWinTitle.transform.scaleTo(1f, new Vector3(1.1f, 1.1f, 1f));
            scaleUPTween.easeType = GoEaseType.SineInOut;
            _ultraWinTitleScaleTweenChain.append(scaleUPTween);
            GoTween scaleDownTween = _ultraWinTitle.transform.scaleTo(1.0f, originalScale);
            scaleDownTween.easeType = GoEaseType.SineInOut;
            _ultraWinTitleScaleTweenChain.append(scaleDownTween);
            _ultraWinTitleScaleTweenChain.play();
        }

        private void RunCollectButtonScaleAnimation() {
            if (buttonScaleAlreadyMade)
                return;

            buttonScaleAlreadyMade = true;

            _collectButton.gameObject.SetActive(true);
            // Pops in from 0: 1.1 at 0.1 s, 0.9 at 0.25 s, 1 at 0.4 s. The button is activated
            // first, so the next screen tap collects.
            _collectButton.transform.localScale = new Vector3(0, 0, 1);
            GoTweenChain flow = new GoTweenChain();
            flow.append(_collectButton.transform.scaleTo(0.1f, new Vector3(1.1f, 1.1f, 1f)));
            flow.append(_collectButton.transform.scaleTo(0.15f, new Vector3(0.9f, 0.9f, 1f)));
            flow.append(_collectButton.transform.scaleTo(0.15f, new Vector3(1f, 1f, 1f)));
            flow.play();
        }

        #region Opacity Panda Tween Property

        /// <summary>
        /// Go tweens this property through its name string in RunPandaFadeInTween, so renaming it
        /// breaks the fade.
        /// </summary>
        public float PandaOpacityProperty {
            get { return _pandaAnimation.opacity; }
            set { _pandaAnimation.opacity = value; }
        }

        private void RunPandaFadeInTween() {
            // After a premature tap the panda starts at full opacity, so the 1 s tween to 1
            // changes nothing and the panda appears at once. Otherwise it fades from 0 to 1.
            if (!prematureScreenButtonPress) {
                PandaOpacityProperty = 0;
            } else {
                PandaOpacityProperty = 1;
            }

            _pandaAnimation.gameObject.SetActive(true);

            // The false argument makes 1 an absolute target rather than an amount added to the
            // current opacity.
            FloatTweenProperty pandaOpacityTweenProperty = new FloatTweenProperty("PandaOpacityProperty", 1, false);
            GoTweenConfig tweenConfig = new GoTweenConfig();
            tweenConfig.addTweenProperty(pandaOpacityTweenProperty);
            GoTween goTween = new GoTween(this, 1, tweenConfig, (AbstractGoTween t) => { });
            Go.addTween(goTween);
        }

        #endregion Opacity Panda Tween Property

        private void RunBackgroundPopupShake(float shakeAmount, float duration) {
            // Shakes the position by shakeAmount on x and y for the given duration, and z gets no
            // shake.
            ShakeTweenProperty shakeProperty = new ShakeTweenProperty(new Vector3(shakeAmount, shakeAmount, 0), GoShakeType.Position);
            GoTweenConfig shakeConfig = new GoTweenConfig();
            shakeConfig.addTweenProperty(shakeProperty);
            GoTween shakeTween = new GoTween(_backgroundPopup.transform, duration, shakeConfig, (AbstractGoTween t) => { });
            Go.addTween(shakeTween);
        }

        private void RunSparksAnimation() {
            _sparkAnimation.gameObject.SetActive(true);
            StartCoroutine(SparksCoroutine());
        }

        /// <summary>
        /// Moves the one spark to a random placeholder, replays it from frame 0 and waits 1–1.5 s,
        /// looping until the coroutine stops with the object. The integer Range excludes Count.
        /// </summary>
        private IEnumerator SparksCoroutine() {
            while (true) {
                int randomIndex = UnityEngine.Random.Range(0, _sparkPlaceholders.Count);

                _sparkAnimation.gameObject.transform.position = _sparkPlaceholders[randomIndex].position;
                _sparkAnimation.GoToAndPlay(0);
                yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 1.5f));
            }
        }

        private void ShootFireworks() {
            if (fireworksAlreadyTriggered)
                return;

            fireworksAlreadyTriggered = true;

            StartCoroutine(ShootFireworksCoroutine());
        }

        /// <summary>
        /// Loops indefinitely: it waits 0.5–2 s, then plays the fireworks sound and one of the four
        /// corner systems, chosen at random from indices 0 to 3.
        /// </summary>
        private IEnumerator ShootFireworksCoroutine() {
            ParticleSystem[] particles = {
                _topLeftFireworksParticles,
                _topRightFireworksParticles,
                _bottomLeftFireworksParticles,
                _bottomRightFireworksParticles
            };

            while (true) {
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.0f));
                SoundManager.sharedManager().playEffect(_fireworksSound);
                int particleSystemIndex = UnityEngine.Random.Range(0, particles.Length);
                particles[particleSystemIndex].Play();
            }
        }

        /// <summary>
        /// Taps before the panda hit frame do nothing. After that frame, a tap marks the press as
        /// premature, jumps to the win hit frame if it hasn't been reached, and brings the button
        /// and fireworks forward. For example, with panda 40 and win 60, a tap at frame 50 jumps to
        /// 60, while a tap at frame 70 only shows the button.
        /// </summary>
        private void onCloseWinScreen() {
            if (_collectButton.isActiveAndEnabled) {
                onCollectButtonPressed();
            } else if (_pandaGiantWinAnimation.currentFrame > _pandaTextHitFrameIndex) {
                prematureScreenButtonPress = true;
                if (_pandaGiantWinAnimation.currentFrame < _winTextHitFrameIndex)
                    _pandaGiantWinAnimation.GoToAndPlay(_winTextHitFrameIndex);
                RunCollectButtonScaleAnimation();
                ShootFireworks();
            }
        }
    }
}
