/*
 * Runs the mega-win celebration popup. Start shows the formatted win amount and then, on timers,
 * starts a pulsing title, a spark that jumps between placeholders and a collect button that pops
 * in. Construct is expected to run before Start, because Start formats the stored amount and loads
 * the sound with the stored tag. A tap on the full-screen button either brings the collect button
 * and sparks forward early or, once the collect button is visible, collects. Collecting stops the
 * coin particles, unhooks both buttons and closes the Screen, then resumes the spin sound and
 * invokes the callback given to Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {

    public class PandaMegaWinScreen : MonoBehaviour, IBigWinScreen {
        public GameObject _megaWinTitle;
        public GameObject _winAmountCoin;
        public TMPro.TextMeshPro _winAmountText;
        public tk2dUIItem _collectButton;
        public tk2dUIItem _screenButton;
        public GameObject _innerCoinSprayParticles;
        public GameObject _outerCoinSprayParticles;
        public AfterEffectAnimation _sparkAnimation;
        public List<Transform> _sparkPlaceholders;
        private GoTweenChain _megaWinTitleScaleTweenChain;

        private string _resourceRequestTag = null;
        private float _winAmount = 0;

        /// <summary>
        /// Taken from the same GameObject in Start; onCollectButtonPressed closes through it, so a
        /// Screen component must be present.
        /// </summary>
        private Screen _screen = null;

        // debugging vars
        public bool buttonScaleAlreadyMade = false;
        /// <summary>
        /// Like its neighbours, this flag lets its Run method act at most once, so a timed Invoke
        /// that arrives after an early screen tap does nothing.
        /// </summary>
        public bool winScaleAnimationAlreadyMade = false;
        public bool runSparksAnimationAlreadyMade = false;

        void OnDestory() {
            _onScreenClose = null;
            _screen = null;
        }

        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false ) {
            _resourceRequestTag = resourceRequestTag;
            _winAmount = winAmount;
        }

        private event Action _onScreenClose;
        public void Show(Action onClose) {
            _onScreenClose = onClose;
        }

        void Start() {
            _screen = GetComponent<Screen>();

            _collectButton.OnClick += onCollectButtonPressed;
            _screenButton.OnClick += onCloseWinScreen;

            SetAmountText();

            _screenButton.gameObject.SetActive(true);
            _collectButton.gameObject.SetActive(false);
            _sparkAnimation.gameObject.SetActive(false);

            // Invoke finds these methods by their string names, so renaming a method silently
            // stops its timer. The button and sparks appear at 3 s unless a screen tap brings them
            // forward, and the title pulse starts at 1.5 s.
            Invoke("RunCollectButtonScaleAnimation", 3f);
            Invoke("RunMegaWinTitleScaleAnimation", 1.5f);

            Invoke("RunSparksAnimation", 3f);

            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("megawin_sound", _resourceRequestTag));
        }

        private void SetAmountText() {
            _winAmountText.text = Tools.getNumericFormatString(_winAmount);

            TMPro.TMP_TextInfo info = _winAmountText.GetTextInfo(_winAmountText.text);
            float halfTextWidth = info.lineInfo[0].length / 2;

            Vector3 newWinCoinPosition = _winAmountCoin.transform.localPosition;
            newWinCoinPosition.x = -(halfTextWidth) - 35;
            _winAmountCoin.transform.localPosition = newWinCoinPosition;
        }

        void onCollectButtonPressed() {
            // The chain is still null if collect happens before the 1.5 s title timer fires, which
            // an early screen tap makes possible.
            if (_megaWinTitleScaleTweenChain != null)
                _megaWinTitleScaleTweenChain.destroy();

            if (_innerCoinSprayParticles != null) {
                _innerCoinSprayParticles.GetComponent<ParticleSystem>().Stop();
                // Stop ends emission, and unparenting takes the particle object out of this
                // screen's hierarchy while the screen closes.
                _innerCoinSprayParticles.transform.parent = null;
            }

            if (_outerCoinSprayParticles != null) {
                _outerCoinSprayParticles.GetComponent<ParticleSystem>().Stop();
                _outerCoinSprayParticles.transform.parent = null;
            }

            // Both handlers are unhooked before Close, so further taps during the close transition
            // can't call Close again.
            _collectButton.OnClick -= onCollectButtonPressed;
            _screenButton.OnClick -= onCloseWinScreen;

            _screen.Close(() => {
                SoundManager.sharedManager().playSpinSound();
                if (_onScreenClose != null)
                    _onScreenClose();
            });
        }

        private void RunSparksAnimation() {
            if (runSparksAnimationAlreadyMade)
                return;

            runSparksAnimationAlreadyMade = true;

            _sparkAnimation.gameObject.SetActive(true);
            StartCoroutine(SparksCoroutine());
        }

        /// <summary>
        /// Loops until the coroutine is stopped along with the object. Each pass moves the single
        /// spark to a random placeholder and replays it from frame 0, then waits 1–2 s. The integer
        /// Range excludes Count, giving 0..Count-1, so at least one placeholder is required.
        /// </summary>
        private IEnumerator SparksCoroutine() {
            while (true) {
                int randomIndex = UnityEngine.Random.Range(0, _sparkPlaceholders.Count);

                _sparkAnimation.gameObject.transform.position = _sparkPlaceholders[randomIndex].position;
                _sparkAnimation.GoToAndPlay(0);
                yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 2.0f));
            }
        }

        private void RunMegaWinTitleScaleAnimation() {
            if (winScaleAnimationAlreadyMade)
                return;

            winScaleAnimationAlreadyMade = true;

            Vector3 originalScale = _megaWinTitle.transform.localScale;
            // setIterations(-1) makes the chain repeat indefinitely: 1 s up to a scale of 1.1,
            // then 1 s back to the scale captured above, until onCollectButtonPressed destroys it.
            _megaWinTitleScaleTweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
            GoTween scaleUPTween = _megaWinTitle.transform.scaleTo(1f, new Vector3(1.1f, 1.1f, 1f));
            scaleUPTween.easeType = GoEaseType.SineInOut;
            _megaWinTitleScaleTweenChain.append(scaleUPTween);
            GoTween scaleDownTween = _megaWinTitle.transform.scaleTo(1.0f, originalScale);
            scaleDownTween.easeType = GoEaseType.SineInOut;
            _megaWinTitleScaleTweenChain.append(scaleDownTween);
            _megaWinTitleScaleTweenChain.play();
        }

        private void RunCollectButtonScaleAnimation() {
            if (buttonScaleAlreadyMade)
                return;

            buttonScaleAlreadyMade = true;

            _collectButton.gameObject.SetActive(true);
            // Starting at scale 0 gives a pop-in: 1.1 at 0.1 s, 0.9 at 0.25 s, settling at 1 at
            // 0.4 s. The object is activated first, so isActiveAndEnabled in onCloseWinScreen
            // already treats the button as shown.
            _collectButton.transform.localScale = new Vector3(0, 0, 1);
            GoTweenChain flow = new GoTweenChain();
            flow.append(_collectButton.transform.scaleTo(0.1f, new Vector3(1.1f, 1.1f, 1f)));
            flow.append(_collectButton.transform.scaleTo(0.15f, new Vector3(0.9f, 0.9f, 1f)));
            flow.append(_collectButton.transform.scaleTo(0.15f, new Vector3(1f, 1f, 1f)));
            flow.play();
        }

        /// <summary>
        /// A tap before the button appears only reveals the button and the sparks, and the title
        /// pulse stays on its own timer. Once the button is active, a tap anywhere on the screen
        /// collects.
        /// </summary>
        private void onCloseWinScreen() {
            if (_collectButton.isActiveAndEnabled) {
                onCollectButtonPressed();
            } else {
                RunCollectButtonScaleAnimation();
                RunSparksAnimation();
            }
        }

    }

}
