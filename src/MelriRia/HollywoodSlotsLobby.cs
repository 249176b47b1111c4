/*
 * Lobby extension that drives the Facebook section and the rewarded video promotion of the lobby
 * GUI. Create hands in the player and settings and must run before any Facebook press or video
 * reward, since the callbacks use them. Facebook login and logout events refresh the GUI's
 * connection state. Subscriptions are added in Start and on re-enable, and removed on disable.
 */
using Facebook.Unity;
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

namespace MelriRia
{
	[RequireComponent(typeof(Lobby))]
	public class HollywoodSlotsLobby: MonoBehaviour, ILobbyExtension
	{
		[SerializeField]
		private HollywoodSlotsLobbyGUI m_GUI;
		
		private Lobby m_BaseLobby;
		private Player m_Player;
		private LobbyStageSettings m_LobbySettings;
		private bool m_ShouldShowVideo = false;
		private bool m_Started;

		private void Awake()
		{
			m_BaseLobby = GetComponent<Lobby>();
		}

		/// <summary>
		/// Subscribes here because OnEnable first runs before Start; m_Started lets later OnEnable
		/// calls resubscribe.
		/// </summary>
		private void Start()
		{
			FacebookManager.instance.OnLogOut += onFBLogOut;
			FacebookManager.instance.OnLogIn += onFBLogIn;
			m_Started = true;
			// The promotion stays hidden until the ad is cached and onVideoAdReady finds
			// m_ShouldShowVideo still set.
			m_GUI.hideVideoPromotion();
			AdManager.instance.getVideoAdInfoForUser(onShouldShowVideo);
		}

		private void onShouldShowVideo(bool show, long reward_coins, int reward_gems)
		{
			if(show)
			{
				AdManager.instance.cacheVideoAd(onVideoAdReady);
				m_ShouldShowVideo = true;

				// Only the coin reward is passed in, with 0 as the second amount. Skipping hides
				// the promotion and asks the ad manager again, which restarts this cycle.
				AdManager.VideoAdRequest videoAdRequest = new AdManager.VideoAdRequest(
					reward_coins,
					0,
					// onRewardCallback
					(AdManager.VideoAdRequest request) => {
						m_Player.addBalance(request.coinReward);
						m_GUI.shootCoinsAnimationFromPosition(m_GUI.getVideoButtonPosition());
						m_GUI.setBalance(m_Player.getBalance());
					},
					// onSkippedCallback OR on exit before getting reward
					(AdManager.VideoAdRequest request) => {
						m_GUI.hideVideoPromotion();
						m_ShouldShowVideo = false;
						AdManager.instance.getVideoAdInfoForUser(onShouldShowVideo);
					}
				);

				// Each positive answer replaces the click handler with one bound to the latest
				// request.
				m_GUI.OnVideoAdBtnClicked = () =>
				{
					PandaVideoPromotionScreen screen = PandaVideoPromotionScreen.Create(videoAdRequest, m_LobbySettings.lobbyTag);
				};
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

		private void requestFacebookLogin()
		{
			// Will be invoked only if this is first time connecting FB.
			long reward = 0;
			// Read before login starts; players who connected before get 0.
			if(!m_Player.didConnectToFB())
			{
				reward = GameConfig.data.getFBConnectRewardForPlayer(m_Player);
			}
			
			FacebookManager.instance.login(m_Player, ()=>
			{	
				m_BaseLobby.onFacebookConnectDone(reward);
				m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
				
			},
			(result)=>
			{
				m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
			});
		}

		private void OnEnable()
		{
			if(m_Started && !FacebookManager.wasDestroyed)
			{
				FacebookManager.instance.OnLogOut += onFBLogOut;
				FacebookManager.instance.OnLogIn += onFBLogIn;
			}
			if(m_Player != null)
			{
				// Removing first keeps a single subscription if Create already added one.
				m_GUI.OnFacebookPress -= requestFacebookLogin;
				m_GUI.OnFacebookPress += requestFacebookLogin;
			}
		}

		private void OnDisable()
		{
			// Skips unsubscribing once the manager has been destroyed.
			if(!FacebookManager.wasDestroyed)
			{
				FacebookManager.instance.OnLogOut -= onFBLogOut;
				FacebookManager.instance.OnLogIn -= onFBLogIn;
			}

			m_GUI.OnFacebookPress -= requestFacebookLogin;
		}

		public void OnInboxClicked()
		{
			
		}		
	}
}
