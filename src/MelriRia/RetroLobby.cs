/*
 * Adds Facebook and rewarded-video behaviour next to the base Lobby component. It keeps the GUI's
 * Facebook panel in step with login and logout events and with login requests started from the
 * GUI's button. It asks the ad manager whether to offer a video. If so, it builds a request whose
 * reward callback credits coins and whose end callback hides the promotion and asks again. The
 * video button is shown only after the ad is cached, and only while the offer still holds.
 */
using UnityEngine;

namespace MelriRia
{
    public class RetroLobby : MonoBehaviour, ILobbyExtension
    {
        //ui component references
        [UnityEngine.SerializeField]
        private RetroLobbyGui m_GUI;


        //dependencies 
        private Player m_Player;

        //component refs
        private Lobby m_BaseLobby;

        //Lobby Video ad
        private bool m_ShouldShowVideo;

        private LobbyStageSettings m_LobbySettings;

        void Awake()
        {
            m_BaseLobby = GetComponent<Lobby> ();
        }

        void Start()
        {			
            FacebookManager.instance.OnLogOut += onFBLogOut;
            FacebookManager.instance.OnLogIn += onFBLogIn;
            // The promotion starts hidden and stays hidden until this reply says to show it and
            // the ad has been cached.
            AdManager.instance.getVideoAdInfoForUser (onShouldShowVideo);
            m_GUI.OnFacebookPress += requestFacebookLogin;
            m_GUI.hideVideoPromotion ();
        }	

        public void Create(Player player, LobbyStageSettings settings)
        {
            this.m_Player = player;
            // The panel reflects the login state at creation time. Later changes arrive through
            // the events subscribed in Start.
            this.m_GUI.UpdateFacebookConnectState (FacebookManager.instance.isLoggedIn(), this.m_Player);
            m_LobbySettings = settings;
        }

        public void OnInboxClicked()
        {
        }

        private void onFBLogOut() 
        {
            this.m_GUI.UpdateFacebookConnectState (false, this.m_Player);
        }

        private void onFBLogIn() 
        {
            this.m_GUI.UpdateFacebookConnectState (true, this.m_Player);
        }

        void onShouldShowVideo(bool show, long reward_coins, int reward_gems)
        {
            if (show) {
                m_ShouldShowVideo = true;
                AdManager.VideoAdRequest request = new AdManager.VideoAdRequest (reward_coins, 0,
                    (AdManager.VideoAdRequest adRequest) => {
                    	m_Player.addBalance (adRequest.coinReward);
                        m_GUI.shootCoinsAnimationFromPosition (m_GUI.getVideoButtonPosition ());
                        m_GUI.setBalance (m_Player.getBalance ());
                    },
                    (AdManager.VideoAdRequest adRequest) => {
                        m_GUI.hideVideoPromotion ();
                        m_ShouldShowVideo = false;
                        // m_ShouldShowVideo is cleared before asking again, so a cache callback
                        // that arrives in between leaves the button hidden.
                        AdManager.instance.getVideoAdInfoForUser (onShouldShowVideo);
                    });
                AdManager.instance.cacheVideoAd (() => onVideoAdReady ());
                // This assignment replaces any earlier handler, so a press opens the promotion for
                // the most recent request only.
                m_GUI.OnVideoAdBtnClicked = () => {
                    PandaVideoPromotionScreen screen = PandaVideoPromotionScreen.Create (request, m_LobbySettings.lobbyTag);
                };
            }
        }

        void onVideoAdReady()
        {
            if (m_ShouldShowVideo)
                m_GUI.showVideoPromotion ();
        }

        private void OnDestroy() 
        {
            // The unsubscribe is skipped once the manager reports it was destroyed, so
            // FacebookManager.instance is not touched during teardown.
            if (!FacebookManager.wasDestroyed) {
                FacebookManager.instance.OnLogOut -= onFBLogOut;
                FacebookManager.instance.OnLogIn -= onFBLogIn;
            }

            m_GUI.OnFacebookPress -= requestFacebookLogin;
        }

        void requestFacebookLogin()
        {
            FacebookManager.instance.login(m_Player, () =>
            {
                //connected
                m_BaseLobby.onFacebookConnectDone(0);
                m_GUI.UpdateFacebookConnectState(true, m_Player);
            }, (Facebook.Unity.IResult result) =>
            {
                this.m_GUI.UpdateFacebookConnectState (false, this.m_Player);
            });
        }
    }
}
