/*
 * Connects a lobby GUI to Facebook login, an inbox service and a rewarded video ad offer. Awake
 * takes the sibling Lobby. Create stores the player and the inbox service, and every handler that
 * reads m_Player or inboxService depends on Create having run first. Start subscribes to login and
 * logout and asks the ad manager whether to offer a video. That answer goes through
 * onShouldShowVideo and a cached ad before the button appears. Subscriptions are paired: Facebook
 * events and the GUI press are added and removed in OnEnable and OnDisable, and inbox events are
 * removed in OnDestroy.
 */
using UnityEngine;

using Facebook.Unity;

namespace MelriRia
{
	[RequireComponent(typeof(Lobby))]
	public class CleopatraSlotsLobby : MonoBehaviour, ILobbyExtension
	{
		[SerializeField] private CleopatraSlotsLobbyGUI m_GUI = null;
		/// <summary>
		/// Lobby guaranteed by RequireComponent; it only receives the Facebook connect reward after
		/// a successful login.
		/// </summary>
		private Lobby m_BaseLobby;
		private Player m_Player;
		private InboxService inboxService;
		private LobbyStageSettings m_LobbySettings;
		/// <summary>
		/// Set when an offer arrives and cleared by the request's second callback, so a cache-ready
		/// callback that arrives late does not show a button that was already withdrawn.
		/// </summary>
		private bool m_ShouldShowVideo;
		/// <summary>
		/// Unity runs OnEnable before Start on first activation. Start makes the first Facebook
		/// subscription, and this flag keeps that first OnEnable from subscribing a second time.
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

			// The button stays hidden until the ad manager has both answered and cached an ad.
			m_GUI.hideVideoPromotion();
			AdManager.instance.getVideoAdInfoForUser(onShouldShowVideo);
		}

		private void onShouldShowVideo(bool show, long reward_coins, int reward_gems)
		{
			if (show == true)
			{
				m_ShouldShowVideo = true;

				// The first callback credits the request's coin reward, animates from the video
				// button and refreshes the balance. The second hides the button, clears the flag
				// and queries again, which starts this cycle over.
				AdManager.VideoAdRequest request = new AdManager.VideoAdRequest
					(reward_coins, 0L, (videoAdRequest) =>
					{
						m_Player.addBalance(videoAdRequest.coinReward);
						m_GUI.shootCoinsAnimationFromPosition(m_GUI.getVideoButtonPosition());
						m_GUI.setBalance(m_Player.getBalance());
					},
					(videoAdRequest) =>
					{
						m_GUI.hideVideoPromotion();
						m_ShouldShowVideo = false;
						AdManager.instance.getVideoAdInfoForUser(onShouldShowVideo);
					});

				AdManager.instance.cacheVideoAd(onVideoAdReady);

				// Assigning rather than adding replaces any earlier handler, so only the latest
				// request opens the promotion screen.
				m_GUI.OnVideoAdBtnClicked = delegate ()
				{
					PandaVideoPromotionScreen.Create(request, m_LobbySettings.lobbyTag);
				};
			}
		}

		private void onVideoAdReady()
		{
			if (m_ShouldShowVideo == true)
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
			inboxService = InboxService.instance;
			// The poll passes an empty completion callback; results arrive through the service
			// events subscribed below.
			inboxService.PollInbox(()=>{
			});
			inboxService.onMessageCountChange += InboxService_onMessageCountChange;
			inboxService.onBalanceAdd += InboxService_onBalanceAdd;
			inboxService.OnOpenStore += InboxService_OnOpenStore;
			m_GUI.onInboxClick += gui_onInboxClick;
			// Seeds the badge from the current count, because the change event only reports later
			// changes.
			m_GUI.setInboxMessagesCount(inboxService.messageCount);
		}

		public void OnInboxClicked()
		{
			// Opens the inbox with the PROMOTION context; the GUI's own inbox button raises LOBBY
			// instead.
			gui_onInboxClick(InboxServiceUser.INBOX_OPEN_CONTEXT.PROMOTION);
		}

		public void gui_onInboxClick(InboxServiceUser.INBOX_OPEN_CONTEXT openContext)
		{
			// Each call instantiates a fresh Inbox prefab, with no check for one that is already
			// open.
			GameObject inboxGameObject = ResourceManager.sharedManager.LoadPrefab("Inbox");
			GameObject inboxObject = Instantiate(inboxGameObject);
			// worldPositionStays false keeps the prefab's local transform relative to this lobby
			// object.
			inboxObject.transform.SetParent(transform, false);
			InboxServiceUser user = inboxObject.GetComponent<InboxServiceUser>();
			user.Setup(inboxService, openContext);
		}

		private void InboxService_OnOpenStore()
		{
			m_GUI.OnOpenStore();
		}

		private void InboxService_onBalanceAdd(int balanceAddition, Vector3 position)
		{
			m_GUI.shootCoinsAnimationFromPosition(position);
			m_Player.addBalance(balanceAddition);
			m_GUI.setBalance(m_Player.getBalance());
		}

		private void InboxService_onMessageCountChange(int newMessageCount)
		{
			m_GUI.setInboxMessagesCount(newMessageCount);
		}

		private void onFBLogOut()
		{
			m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
		}

		private void onFBLogIn()
		{
			m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);

			// Polls the inbox again after login.
			inboxService.PollInbox(()=>{
			});
		}

		private void requestFacebookLogin()
		{
			// The reward is fixed before login and is non-zero only for a player who never
			// connected before. It reaches the base lobby only through the success callback.
			long reward = 0;
			if (m_Player.didConnectToFB() == false) {
				reward = GameConfig.data.getFBConnectRewardForPlayer(m_Player);
			}

			FacebookManager.instance.login(m_Player, () => {
				m_BaseLobby.onFacebookConnectDone(reward);
				m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
			},
			(FacebookResult) => {
				m_GUI.UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), m_Player);
			});
		}

		void OnEnable()
		{
			if (m_Started && FacebookManager.wasDestroyed == false) {
				FacebookManager.instance.OnLogOut += onFBLogOut;
				FacebookManager.instance.OnLogIn += onFBLogIn;
			}
			// A non-null m_Player means Create has subscribed once already. Removing before adding
			// keeps a single subscription across disable and enable cycles.
			if (m_Player != null) {
				m_GUI.OnFacebookPress -= requestFacebookLogin;
				m_GUI.OnFacebookPress += requestFacebookLogin;
			}
		}

		void OnDisable()
		{
			if (FacebookManager.wasDestroyed == false) {
				FacebookManager.instance.OnLogOut -= onFBLogOut;
				FacebookManager.instance.OnLogIn -= onFBLogIn;
			}
			m_GUI.OnFacebookPress -= requestFacebookLogin;
		}

		void OnDestroy()
		{
			inboxService.onMessageCountChange -= InboxService_onMessageCountChange;
			inboxService.onBalanceAdd -= InboxService_onBalanceAdd;
			inboxService.OnOpenStore -= InboxService_OnOpenStore;
		}
	}
}
