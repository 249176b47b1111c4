/*
 * Plays a timed lucky-call sequence in three steps. An animation runs with a looped sound, then an
 * answer step ends on a tap or after five seconds, then a collect step may share a link to
 * Facebook before the coin reward is reported and the screen closes. The screen is built through
 * Create, which fills the win amount, Screen and player that Start and mainRoutine read.
 * mainRoutine sets the order and polls m_PendingUserCollect, which is set by the collect click or
 * by a successful share. The Facebook name and picture are fetched in the background only when the
 * player is already logged in.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
    [RequireComponent(typeof(Screen))]
    public class LuckyCallScreen : MonoBehaviour {
        public static readonly string EVENT_REPORT = "LUCKY_CALL_WIN";
        public static readonly string PREFAB_NAME = "LuckyCallScreen";

        private long m_WinAmount = 0;
        private Screen m_Screen = null;
        private Player m_Player = null;
        private AudioSource m_BackgroundSoundSource = null;

        [SerializeField]
        private Animator m_Animator = null;

        [SerializeField]
        private bool m_ShouldShareToFacebook = true;

        [SerializeField]
        private GameObject m_UserPictureObject = null;

        [SerializeField]
        private tk2dUIItem m_AnswerBtn = null;

        [SerializeField]
        private tk2dUIItem m_CollectBtn = null;

        [SerializeField]
        private tk2dUIItem m_ShareCheckBoxBtn = null;

        [SerializeField]
        private tk2dSprite m_ShareCheckBoxToggleSprite = null;

        [SerializeField]
        private GameObject m_WinTextObject = null;

        [SerializeField]
        private GameObject m_NameTextObject = null;

        [SerializeField]
        private ITextComponent m_WinText = null;

        [SerializeField]
        private ITextComponent m_NameText = null;

        [SerializeField]
        private AudioClip m_EventSound;

        [SerializeField]
        private Transform m_CoinShootTarget = null;

        private bool m_PendingUserCollect = false;

        private bool didShare = false;

        /// <summary>
        /// Writes the private fields right after Instantiate and before Start runs, so Start can
        /// show m_WinAmount. It returns the Screen so the caller controls opening and closing.
        /// </summary>
        public static Screen Create(long win, string requestTag, Player player) {
            GameObject screenPrefab = ResourceManager.sharedManager.LoadPrefab(PREFAB_NAME, requestTag);
            GameObject screenObject = Instantiate(screenPrefab);
            var luckyScreen = screenObject.GetComponent<LuckyCallScreen>();
            var viewScreen = screenObject.GetComponent<Screen>();
            luckyScreen.m_WinAmount = win;
            luckyScreen.m_Screen = viewScreen;
            luckyScreen.m_Player = player;
            return viewScreen;
        }

        void Awake() {
            // The animator stays hidden until mainRoutine activates it. The collect button is
            // disabled so it cannot be used before the reveal finishes.
            m_Animator.gameObject.SetActive(false);
            // The serialized ITextComponent fields are overwritten here by lookups on the given
            // objects.
            m_WinText = m_WinTextObject.GetComponent<ITextComponent>();
            m_NameText = m_NameTextObject.GetComponent<ITextComponent>();
            m_CollectBtn.enabled = false;
        }

        void Start() {
            m_WinText.text = Tools.getNumericFormatString(m_WinAmount);
            m_NameText.text = "Panda Player";
            if (FacebookManager.instance.isLoggedIn()) {
                getFacebookDetails();
            }
            m_CollectBtn.OnClick += onCollectClick;
            m_ShareCheckBoxBtn.OnClick += onShareCheckBoxToggle;
            StartCoroutine(mainRoutine());

            // Makes the checkbox sprite match the serialized default of m_ShouldShareToFacebook.
            m_ShareCheckBoxToggleSprite.gameObject.SetActive(m_ShouldShareToFacebook);
        }

        /// <summary>
        /// Sends both Graph API requests at once. gotName and gotPicture let whichever answer
        /// arrives second call onComplete. It is called from the name callback when the picture
        /// answered first, or from the image-load callbacks when the name answered first.
        /// </summary>
        private void getFacebookDetails(System.Action onComplete = null) {
            bool gotName = false;
            bool gotPicture = false;

            FB.API("/me?fields=name", HttpMethod.GET, delegate(IGraphResult _result) {
                gotName = true;
                if (_result.Error == null) {
                    m_NameText.text = _result.ResultDictionary["name"].ToString();
                }
                if (gotPicture == true) {
                    if (onComplete != null) onComplete();
                }
            });

            FB.API("/me/picture?type=square&type=normal&redirect=0", HttpMethod.GET, delegate(IGraphResult _result) {
                gotPicture = true;
                if (_result.Error == null) {
                    object param = new object();
                    // With redirect=0 the picture endpoint returns JSON whose data.url holds the
                    // image address. That URL is then loaded as a texture through the cache.
                    string pictureURL = ((IDictionary<string, object>)_result.ResultDictionary["data"])["url"].ToString();
                    CachingManager.instance.LoadImageFromCacheOrWeb(pictureURL, param, (Texture2D _tex, object _sender) => {
                        m_UserPictureObject.GetComponent<Renderer>().material.SetTexture("_MainTex", _tex);

                        if (gotName == true) {
                            if (onComplete != null) onComplete();
                        }
                    }, (object _obj) => {
                        if (gotName == true) {
                            if (onComplete != null) onComplete();
                        }
                    });
                }
            });
        }

        void onShareCheckBoxToggle() {
            m_ShouldShareToFacebook = !m_ShouldShareToFacebook;
            m_ShareCheckBoxToggleSprite.gameObject.SetActive(m_ShouldShareToFacebook);
        }

        void facebookShareFeed(FacebookDelegate<IShareResult> callback) {
            FB.ShareLink(
                new System.Uri("https://game.example/facebook/og.php?type=luckycall&win=" + m_WinAmount),
                callback: callback
            );
        }

        /// <summary>
        /// When sharing is on, the flag is cleared first through the toggle, so a click after a
        /// cancelled share collects without sharing. A cancelled or failed share re-enables the
        /// button. A successful share sets both m_PendingUserCollect and didShare, which lets
        /// mainRoutine finish.
        /// </summary>
        void onCollectClick() {
            if (m_ShouldShareToFacebook) {
                onShareCheckBoxToggle();
                if (FacebookManager.instance.isLoggedIn()) {
                    facebookShareFeed((_result) => {
                        if (_result.Cancelled || _result.Error != null) {
                            m_CollectBtn.enabled = true;
                        } else {
                            m_PendingUserCollect = true;
                            didShare = true;
                        }
                    });
                } else {
                    // When not logged in, login runs first and the share follows in its success
                    // callback. A failed login only re-enables the button.
                    FacebookManager.instance.login(
                        m_Player,
                        () => {
                            m_CollectBtn.gameObject.SetActive(true);
                            facebookShareFeed((_result) => {
                                if (_result.Cancelled || _result.Error != null) {
                                    m_CollectBtn.enabled = true;
                                } else {
                                    m_PendingUserCollect = true;
                                    didShare = true;
                                }
                            });
                        },
                        (result) => { m_CollectBtn.enabled = true; },
                        true
                    );
                }
            } else {
                m_PendingUserCollect = true;
            }
        }

        /// <summary>
        /// Waits for the end of the frame so ReadPixels copies the fully rendered frame into a
        /// screen-sized RGB24 texture. Apply uploads it before the texture is passed to onEnd.
        /// </summary>
        private IEnumerator takeScreenShotRoutine(System.Action<Texture2D> onEnd) {
            yield return new WaitForEndOfFrame();
            Texture2D screenTexture = new Texture2D(UnityEngine.Screen.width, UnityEngine.Screen.height, TextureFormat.RGB24, true);
            screenTexture.ReadPixels(new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), 0, 0);
    
            screenTexture.Apply();
            onEnd(screenTexture);
        }

        private IEnumerator wait(float seconds, System.Action then) {
            yield return new WaitForSeconds(seconds);
            then();
        }

        private IEnumerator mainRoutine() {
            m_Animator.gameObject.SetActive(true);
            SoundManager.sharedManager().stopSpinSound();
            m_BackgroundSoundSource = SoundManager.sharedManager().PlayEffectLooped(m_EventSound);
            yield return new WaitForSeconds(7.5f);
            var waitUserClick = true;

            // Either the answer tap or the five-second wait clears waitUserClick, and the loop
            // below checks it once per frame.
            m_AnswerBtn.OnClick += () => waitUserClick = false;
            StartCoroutine(wait(5.0f, () => waitUserClick = false));

            while (waitUserClick) {
                yield return null;
            }
            m_AnswerBtn.gameObject.SetActive(false);
            m_Animator.SetTrigger("UserClick");
            yield return new WaitForSeconds(6);
            // Collect becomes clickable at the earliest 13.5 seconds after the routine starts (7.5
            // + 6, plus up to 5 more seconds of waiting for the answer).
            m_CollectBtn.enabled = true;

            while (!m_PendingUserCollect) {
                yield return null;
            }
            // did_share is true only when a share callback reported success.
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(EVENT_REPORT, new Dictionary<string, string> {
                { "coin_reward", m_WinAmount.ToString() },
                { "did_share", didShare.ToString() }
            });
            // Coins fly from the collect button to m_CoinShootTarget, and the screen closes two
            // seconds later.
            Tools.ShootCoinsAt(m_CollectBtn.transform.position, m_CoinShootTarget.position, 2.0f, 10, this);
            m_Animator.SetTrigger("UserCollect");

            yield return new WaitForSeconds(2);
            m_Screen.Close();
        }

        private void onAnswerClick() {
            
        }

        /// <summary>
        /// Stops the looped event sound and restores the spin sound, whether the routine closed the
        /// screen or the object was destroyed some other way.
        /// </summary>
        void OnDestroy() {
            SoundManager.sharedManager().StopEffectLooped(m_BackgroundSoundSource);
            SoundManager.sharedManager().playSpinSound();
        }
    }
}
