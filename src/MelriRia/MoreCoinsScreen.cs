/*
 * Offers coins for watching a rewarded video or for connecting Facebook, and passes the reward
 * amounts back through callbacks given to Create. Awake wires the buttons, hides the Facebook
 * option when the player is already logged in, deactivates the object and subscribes to the static
 * video events. Construct then fills in the amounts and callbacks and reactivates the object. In
 * the video flow, the button starts a loading overlay and asks for a video; the complete, fail and
 * close events each stop that overlay. In the Facebook flow, a successful login hands the connect
 * and premium amounts to onFacebookConnect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace MelriRia {
    [RequireComponent(typeof(Screen))]
    public class MoreCoinsScreen : MonoBehaviour {
        private static readonly string ALERT_NAME = "MoreCoinsScreenAlert";

        private Screen m_Screen = null;

        public GameObject m_CloseButtonObject = null;
        public GameObject m_VideoButtonObject = null;
        public GameObject m_FacebookButtonObject = null;
        public GameObject m_DownloadBufferObject = null;
        
        private tk2dUIItem m_VideoBtn = null;
        private tk2dUIItem m_FacebookBtn = null;
        private tk2dUIItem m_CloseBtn = null;
        
        private ITextComponent m_VideoCoinRewardText;
        private ITextComponent m_FacebookCoinRewardText;

        /// <summary>
        /// Stored as IPlayer while Create takes a Player. It is cast to IFacebookData when login
        /// starts.
        /// </summary>
        private IPlayer m_Player;

        private Action<int> onRewardedVideoSeen;
        private Action<long, long> onFacebookConnect;

        private int m_RewardedVideoCoinAmountValue;
        /// <summary>
        /// The setter writes the label only if Awake found a text component under the video button;
        /// otherwise the value is just stored.
        /// </summary>
        private int m_RewardedVideoCoinAmount {
            get { return m_RewardedVideoCoinAmountValue; }
            set {
                m_RewardedVideoCoinAmountValue = value;
                if (m_VideoCoinRewardText != null) m_VideoCoinRewardText.text = m_RewardedVideoCoinAmountValue.ToString();
            }
        }

        private int m_FacebookConnectCoinAmountValue;
        private int m_FacebookConnectCoinAmount {
            get { return m_FacebookConnectCoinAmountValue; }
            set {
                m_FacebookConnectCoinAmountValue = value;
                if (m_FacebookCoinRewardText != null) m_FacebookCoinRewardText.text = m_FacebookConnectCoinAmountValue.ToString();
            }
        }

        /// <summary>
        /// Has no label; it is only passed on to onFacebookConnect after a successful login.
        /// </summary>
        private int m_FacebookConnectPremiumCoinAmount;

        private bool m_ShouldDisplayRewardedVideo;

        void Awake() {
            m_Screen = GetComponent<Screen>();

            m_CloseBtn = m_CloseButtonObject.GetComponent<tk2dUIItem>();
            m_CloseBtn.OnClick += onClose;

            if (m_VideoButtonObject != null) {
                m_VideoBtn = m_VideoButtonObject.GetComponent<tk2dUIItem>();
                m_VideoBtn.OnClick += onVideoButtonPress;
                m_VideoCoinRewardText = m_VideoButtonObject.GetComponentInChildren<ITextComponent>();
            }

            if (m_FacebookButtonObject != null) {
                if (FacebookManager.instance.isLoggedIn()) {
                    m_FacebookButtonObject.SetActive(false);
                } else {
                    m_FacebookBtn = m_FacebookButtonObject.GetComponent<tk2dUIItem>();
                    m_FacebookBtn.OnClick += onFacebookButtonPress;
                    m_FacebookCoinRewardText = m_FacebookButtonObject.GetComponentInChildren<ITextComponent>();
                }
            }

            // Awake runs during Instantiate, so deactivating here keeps the screen hidden until
            // Construct supplies its data. Start then runs once Construct reactivates it.
            gameObject.SetActive(false);

            // These events are static, so every live instance receives them until OnDestroy
            // removes its handlers.
            ChartboostSDK.Chartboost.didCompleteRewardedVideo += OnChartboostVideoSeen;
            ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += OndidFailToLoadRewardedVideo;
            ChartboostSDK.Chartboost.didCloseRewardedVideo += OnDidCloseRewardedVideo;
        }

        void Start() {
            m_RewardedVideoCoinAmount = m_RewardedVideoCoinAmountValue;
            m_FacebookConnectCoinAmount = m_FacebookConnectCoinAmountValue;
        }

        void OndidFailToLoadRewardedVideo(ChartboostSDK.CBLocation cbLoc, ChartboostSDK.CBImpressionError cbError) {
            // The failure is reported, and alerts are shown, only when no ad view is visible.
            if (!ChartboostSDK.Chartboost.isAnyViewVisible()) AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FREE_COINS_VIDEO_FAILED, new Dictionary<string, string> {
                { "error", cbError.ToString() }
            });
            switch (cbError) {
            // For an already-visible impression it returns early and skips stopLoading, so the
            // overlay stays up while that ad is showing.
            case ChartboostSDK.CBImpressionError.ImpressionAlreadyVisible: return;
            case ChartboostSDK.CBImpressionError.NoAdFound:
                if (!ChartboostSDK.Chartboost.isAnyViewVisible()) DialogManager.sharedManager().displayAlert(
                    ALERT_NAME,
                    "There are no videos to watch currently, Try again later!",
                    "Ok",
                    GameConfig.data.FIRST_STAGE
                );
                break;
            default:
                if (!ChartboostSDK.Chartboost.isAnyViewVisible()) DialogManager.sharedManager().displayAlert(
                    ALERT_NAME,
                    "Sorry, Something went wrong, Try again later.",
                    "Ok",
                    GameConfig.data.FIRST_STAGE
                );
                break;
            }
            LoadingManager.sharedManager().stopLoading();
        }

        void OnDidCloseRewardedVideo(ChartboostSDK.CBLocation cbLoc) {
            LoadingManager.sharedManager().stopLoading();
        }

        void OnDidCacheRewardedVideo(ChartboostSDK.CBLocation cbLoc) {
        }

        /// <summary>
        /// The SDK's reward argument is ignored; the amount given to Construct is what gets
        /// reported and paid through onRewardedVideoSeen.
        /// </summary>
        void OnChartboostVideoSeen(ChartboostSDK.CBLocation cbLoc, int reward) {
            LoadingManager.sharedManager().stopLoading();
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FREE_COINS_VIDEO_SEEN, new Dictionary<string, string> {
                { "coin_reward", m_RewardedVideoCoinAmount.ToString() }
            });
            if (onRewardedVideoSeen != null) {
                onRewardedVideoSeen(m_RewardedVideoCoinAmount);
            } else {
                LogManager.sharedManager.LogError("Chartboost rewarded video seen, but no callback method found!");
            }
        }

        /// <summary>
        /// Instantiate runs Awake, which hides the object. Construct then fills in the values and
        /// shows it again, and the component is returned to the caller.
        /// </summary>
        public static MoreCoinsScreen Create(string resourceRequestTag, Player player, int videoReward, int facebookReward, int facebookConnectPremiumReward, Action<int> onVideoSeen, Action<long, long> onFacebookConnect) {
            GameObject screenPrefab = ResourceManager.sharedManager.LoadPrefab("FreeCoinsPromotionScreen", resourceRequestTag);
            GameObject screenObject = Instantiate(screenPrefab);
            var freeCoinsScreen = screenObject.GetComponent<MoreCoinsScreen>();
            freeCoinsScreen.Construct(videoReward, facebookReward, facebookConnectPremiumReward, onVideoSeen, onFacebookConnect, player);
            return freeCoinsScreen;
        }

        /// <summary>
        /// Setting the amounts through the properties also updates any labels Awake found.
        /// Activating the object at the end makes it visible and lets Start run.
        /// </summary>
        public void Construct(int videoReward, int facebookReward, int facebookConnectPremiumReward, Action<int> onVideoSeen, Action<long, long> onFacebookConnect, Player player) {
            m_RewardedVideoCoinAmount = videoReward;
            m_FacebookConnectCoinAmount = facebookReward;
            m_FacebookConnectPremiumCoinAmount = facebookConnectPremiumReward;
            m_Player = player;
            onRewardedVideoSeen = onVideoSeen;
            this.onFacebookConnect = onFacebookConnect;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Removing every handler first keeps repeated taps during the close from starting another
        /// close, a login or a video request.
        /// </summary>
        private void onClose() {
            m_CloseBtn.OnClick -= onClose;
            if (m_VideoBtn != null) m_VideoBtn.OnClick -= onVideoButtonPress;
            if (m_FacebookBtn != null) m_FacebookBtn.OnClick -= onFacebookButtonPress;

            m_Screen.Close();
        }

        private void onFacebookButtonPress() {
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FACEBOOK_CONNECT_REWARD_PRESSED, new Dictionary<string, string> {
                { "coin_reward", m_RewardedVideoCoinAmount.ToString() }
            });
            // The login outcome arrives in onFacebookLoginSuccess or onFacebookLoginFail, and both
            // refresh the button.
            FacebookManager.instance.login(m_Player as IFacebookData, onFacebookLoginSuccess, onFacebookLoginFail, true);
        }

        private void onVideoButtonPress() {
            // The 60-second overlay covers the wait for the ad. It is stopped by the complete,
            // fail or close event.
            LoadingManager.sharedManager().startLoading(60.0f, "Loading Video...");
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FREE_COINS_VIDEO_PRESSED, new Dictionary<string, string> {
                { "coin_reward", m_RewardedVideoCoinAmount.ToString() }
            });
            ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.locationFromName("FreeCoinsVideoButton"));
        }

        private void onFacebookLoginSuccess() {
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FACEBOOK_CONNECT_REWARD_SUCCESS, new Dictionary<string, string> {
                { "coin_reward", m_RewardedVideoCoinAmount.ToString() }
            });
            // The button's visibility follows the actual login state, so it hides after a real
            // login and stays visible otherwise.
            if (m_FacebookButtonObject != null) m_FacebookButtonObject.SetActive(!FacebookManager.instance.isLoggedIn());
            if (onFacebookConnect != null) onFacebookConnect(m_FacebookConnectCoinAmount, m_FacebookConnectPremiumCoinAmount);
        }

        private void onFacebookLoginFail(IResult result) {
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FACEBOOK_CONNECT_REWARD_FAILED, new Dictionary<string, string> {
                { "coin_reward", m_RewardedVideoCoinAmount.ToString() }
            });
            if (m_FacebookButtonObject != null) m_FacebookButtonObject.SetActive(!FacebookManager.instance.isLoggedIn());
        }

        /// <summary>
        /// Without these removals the static events would keep calling handlers on a destroyed
        /// instance.
        /// </summary>
        void OnDestroy() {
            ChartboostSDK.Chartboost.didCompleteRewardedVideo -= OnChartboostVideoSeen;
            ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= OndidFailToLoadRewardedVideo;
            ChartboostSDK.Chartboost.didCloseRewardedVideo -= OnDidCloseRewardedVideo;
        }
    }
}
