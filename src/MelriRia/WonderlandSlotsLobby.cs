/*
 * Adds video-ad promotion and Facebook login handling to the Lobby on the same object, and drives
 * a WonderlandSlotsLobbyGUI. Awake caches the Lobby. Start subscribes to login and logout events
 * and asks AdManager whether to offer a rewarded video. Create supplies the Player and stage
 * settings that the login, reward and video-button handlers use later, so it has to run before any
 * of those fire. OnEnable and OnDisable add and remove the subscriptions across disable/enable
 * cycles.
 */
using UnityEngine;
using Facebook.Unity;
using MelriRia.GUI;

namespace MelriRia
{
  [RequireComponent(typeof(Lobby))]
  public class WonderlandSlotsLobby : MonoBehaviour, ILobbyExtension
  {
    private Lobby m_BaseLobby;
    private Player m_Player;

    [SerializeField]
    private WonderlandSlotsLobbyGUI m_GUI;
    private LobbyStageSettings m_LobbySettings;

    private bool m_ShouldShowVideo;
    /// <summary>
    /// Set only after Start has subscribed. Unity runs the first OnEnable before Start, so OnEnable
    /// checks this flag to avoid attaching the login handlers twice.
    /// </summary>
    private bool m_Started;

    void Awake()
    {
      m_BaseLobby = GetComponent<Lobby>();
    }

    void Start()
    {
      FacebookManager.instance.OnLogOut += onFBLogOut;
      FacebookManager.instance.OnLogIn += onFBLogIn;
      m_Started = true;
      
      // Hide by default
      m_GUI.hideVideoPromotion();

      AdManager.instance.getVideoAdInfoForUser(onShouldShowVideo);
    }

    /// <summary>
    /// This is the AdManager callback. On an offer it builds a request for reward_coins, caches the
    /// ad and wires the GUI button. The second request callback hides the button and queries again,
    /// so the offer repeats after each video.
    /// </summary>
    private void onShouldShowVideo(bool show, long reward_coins, int reward_gems)
    {
      if(show)
      {
        m_ShouldShowVideo = true;
        AdManager.VideoAdRequest videoAdRequest = new AdManager.VideoAdRequest(reward_coins, 0, (request)=>{
          // This relies on Create having set m_Player. Coins fly from the video button, then the
          // displayed balance is refreshed.
          m_Player.addBalance(request.coinReward);
          m_GUI.shootCoinsAnimationFromPosition(m_GUI.getVideoButtonPosition());
          m_GUI.setBalance(m_Player.getBalance());
        }, 
        (request)=>{ 
          m_GUI.hideVideoPromotion(); 
          m_ShouldShowVideo = false;
          AdManager.instance.getVideoAdInfoForUser(onShouldShowVideo);
        });

        // The button appears only once caching reports ready, and only if the second request
        // callback has not cleared m_ShouldShowVideo in the meantime.
        AdManager.instance.cacheVideoAd(()=>{onVideoAdReady();});

        // Assigning replaces any earlier handler, so a click always opens the latest request.
        m_GUI.OnVideoAdBtnClicked = ()=>{PandaVideoPromotionScreen s = PandaVideoPromotionScreen.Create(videoAdRequest,m_LobbySettings.lobbyTag);};
      }
    }

    private void onVideoAdReady()
    {
      if(m_ShouldShowVideo)
      {
        m_GUI.showVideoPromotion();
      }
    }

    public void Create(Player player, LobbyStageSettings settings)
    {
      m_Player = player;
      m_GUI.OnFacebookPress += requestFacebookLogin;

      m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
      m_LobbySettings = settings;
    }

    private void onFBLogOut()
    {
      m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
    }

    private void onFBLogIn()
    {
      m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
    }

    void requestFacebookLogin()
    {
      // The connect reward is fixed before login. A player who has already connected gets 0, and
      // the amount reaches the base lobby only on success.
      long reward = 0;
      if (!m_Player.didConnectToFB())
      {
        reward = GameConfig.data.getFBConnectRewardForPlayer(m_Player);
      }

      FacebookManager.instance.login(m_Player, () =>
      {
        m_BaseLobby.onFacebookConnectDone(reward);
        m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
      },
      (result) =>
      {
        m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
      }, shouldPromptNoConnection: true);
    }

    void OnEnable()
    {
      if (m_Started && !FacebookManager.wasDestroyed)
      {
        FacebookManager.instance.OnLogOut += onFBLogOut;
        FacebookManager.instance.OnLogIn += onFBLogIn;
      }
      // m_Player stays null until Create, which subscribes by itself. Removing before adding keeps
      // a re-enable from attaching requestFacebookLogin twice.
      if (m_Player != null)
      {
        m_GUI.OnFacebookPress -= requestFacebookLogin;
        m_GUI.OnFacebookPress += requestFacebookLogin;
      }
    }

    void OnDisable()
    {
      if (!FacebookManager.wasDestroyed)
      {
        FacebookManager.instance.OnLogOut -= onFBLogOut;
        FacebookManager.instance.OnLogIn -= onFBLogIn;
      }
      m_GUI.OnFacebookPress -= requestFacebookLogin;
    }

    public void OnInboxClicked(){}
  }
}
