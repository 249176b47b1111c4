/*
 * Runs a Unity singleton that brokers interstitial ads, rewarded video ads, a more-games screen, a
 * sale promo and server-driven promotions. Awake adds one component per interstitial network and
 * per video network to the same GameObject, stores each in a dictionary keyed by its enum, and
 * forwards their events to this class's own actions and events. Interstitials and videos are tried
 * one network at a time in priority lists that can be refreshed from the server, and coroutines
 * poll each network's state every frame. Other server requests fill more-games tiles, the sliding
 * ad, the ad URL and the display flag. Promotions and the sale promo that become ready between
 * startTransition and endTransition are held back and raised from endTransition. Several requests
 * read the player passed to setPlayer, so it should be set before they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ChartboostSDK;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using AdColony;

namespace MelriRia
{		
	/// <summary>
	/// Reached through the static instance property, which builds its own host GameObject on first
	/// access; its Awake then registers every ad network before instance returns.
	/// </summary>
	public class AdManager: MonoBehaviour
	{
		
		// Display Locations
		public static readonly string EXIT_MACHINE_PLACEMENT 							= "Exit Machine";
		/// <summary>
		/// These are placement names for callers to pass in. None of them is one of the four keys
		/// preloaded in adNetworksPriorities, so a priority list for any of them exists only after
		/// a getAdNetworksPriority reply has added it.
		/// </summary>
		public static readonly string STORE_CLOSED_PLACEMENT 							= "Store Closed";
		public static readonly string PURCHASE_CANCELLED_PLACEMENT 						= "Purchase Cancelled";
		public static readonly string ENTER_MACHINE_SLIDER_PLACEMENT 					= "Enter Machine Slider";
		public static readonly string OPENED_LOBBY_PLACEMENT 							= "Open Lobby";
		public static readonly string PURCHASE_SUCCESS_PLACEMENT 						= "Purchase Success";
		public static readonly string ENTER_MACHINE_PLACEMENT 							= "Enter Machine";
		public static readonly string STARTED_DOWNLOADING_MACHINE_PLACEMENT 			= "Started Downloading Machine";
		public static readonly string CLOSED_SLIDER_PLACEMENT 							= "Closed Slider Promotion";
		public static readonly string STORE_CLOSED_WITHOUT_BUYING_PLACEMENT 			= "Store Closed Without Buying";
		public static readonly string LAST_SPIN_BEFORE_NO_MORE_COINS_PLACMENT			= "Last Spin Before No More Coins";
		public static readonly string BIG_WIN_PLACEMENT 								= "Big Win";
		public static readonly string MEGA_WIN_PLACEMENT 								= "Mega Win";
		public static readonly string ULTRA_WIN_PLACEMENT 								= "Ultra Win";
		public static readonly string JACKPOT_WIN_PLACEMENT 							= "Jackpot Win";

		// Promotion Types
		public const string SLIDING_PACK_PROMOTION 										= "slider_pack_promotion";
		/// <summary>
		/// Promotion type strings. showPromotionByPromotionType compares them with the server's
		/// "promotion" field, and onPromotionDataLoadFinish compares them with promotionType. The
		/// match is exact and case-sensitive.
		/// </summary>
		public const string SINGLE_PACK_PROMOTION 										= "single_pack_promotion"; 
		public const string MACHINE_PROMOTION											= "machine_promotion";
		public const string VIDEO_PROMOTION												= "video_promotion";
		public const string EMAIL_PROMOTION												= "email_promotion";
		public const string FACEBOOK_CONNECT_PROMOTION									= "fb_connection_promotion";
		public const string INFORMATION_PROMOTION										= "information_promotion";
		public const string URL_PROMOTION												= "url_promotion";
		public const string INBOX_PROMOTION 											= "inbox_promotion";

		// Events
		public Action onInterstitialShow;
		public Action onInterstitialClosed;
		/// <summary>
		/// Raised only by the MelriRia network, through the subscription made in
		/// RegisterAdNetworks, with the texture it loaded and its InterstitialData.
		/// </summary>
		public event Action<Texture2D , InterstitialData> onShowNetworkInterstital;
		/// <summary>
		/// Receives the sale promo texture, either as soon as it loads or, if it loads during a
		/// transition, from endTransition.
		/// </summary>
		public event Action<Texture2D> onSalePromoDisplay;
		/// <summary>
		/// Receives a promotion whose data reports isReadyToDisplay, together with the placement
		/// that requested it. During a transition the raise waits until endTransition.
		/// </summary>
		public event Action<IPromotionData , string> onShowPromotion;
		public event Action OnNoVideo;
		public event Action OnVideoFail;
		/// <summary>
		/// Raised from onVideoSeen before the pending request's onSuccess runs. Awake subscribes
		/// videoPromoData.OnVideoSeen to it.
		/// </summary>
		public event Action OnVideoSeen;

		// Constants
		private static readonly string VIDEO_ALERT_NAME = "VideoAdComponent";
		private static readonly string GameObjectName = "AdService";
		public const string DEFAULT_AD_URL = "";
		public const bool DEFAULT_SD_DISPLAY_ADS = true;
		/// <summary>
		/// Compared with the "action" field of the getAdUrl.php reply in LoadAdUrl.
		/// </summary>
		public const string OPEN_URL_ACTION_STRING = "openurl";

		// Promotions
		public SinglePackDealData singlePackData = new SinglePackDealData();
		FacebookPromotionData facebookConnectPromotion = new FacebookPromotionData();
		InformationPromotionData informationPromotionData = new InformationPromotionData();
		URLPromotionData urlPromotionData = new URLPromotionData();
		SlidingOfferDealData slidingOfferData = new SlidingOfferDealData();
		EmailPromotionData emailPromotionData = new EmailPromotionData();
		MachinePromoData machinePromotionData = new MachinePromoData();
		VideoPromoData videoPromoData = new VideoPromoData();
		InboxPromotionData inboxPromotionData = new InboxPromotionData();

		/// <summary>
		/// Starts at MinValue, so the first openSalePromo always passes the one-day check. It is
		/// stamped again each time the promo is raised, and a promo loaded with no subscriber also
		/// stamps it.
		/// </summary>
		DateTime lastSalePromoDisplayTime = DateTime.MinValue;
		private string salePromoImageURL;

		/// <summary>
		/// Sent with the server requests. setPlayer also pushes it into each interstitial network.
		/// </summary>
		IPlayer player;
		String resourceRequestTag = string.Empty;

		// More Games
		List<MoreGamesTileData> moreGamesData;
		String moreGamesBackground;
		/// <summary>
		/// Lets onCantOpenMoreGamesScreen act only once per showMoreGames call, even if both the
		/// background and several tiles fail to download. showMoreGames resets it.
		/// </summary>
		private bool wasMoreGamesScreenFaildCalled = false;

		/// <summary>
		/// Holds a sale promo texture that finished loading during a transition, until
		/// endTransition raises it.
		/// </summary>
		private Texture2D m_PromoTexture = null;
		/// <summary>
		/// Set by startTransition and cleared by endTransition. While it is true, ready promotions
		/// and loaded sale promos are parked instead of raised.
		/// </summary>
		private bool m_IsInTransition = false;
		private bool m_ShouldDisplayPromo=false;
		/// <summary>
		/// Keeps openSalePromo from starting a second image load while one is in progress. Both the
		/// success and failure callbacks clear it.
		/// </summary>
		private bool m_PromoIsLoading = false;

		//Ad mob mediation variables
		AdMobCustomInterstitial mAdMobMediationManager ;

		//Ad Network priortization
		Dictionary<String,List<AdNetworkId>> adNetworksPriorities = new Dictionary<string, List<AdNetworkId>>
		{
			{"Level Up", new List<AdNetworkId>{AdNetworkId.Chartboost, AdNetworkId.MelriRia, AdNetworkId.AppLovin, AdNetworkId.AdMob, AdNetworkId.FBAudience}},
			{"NoMoreCoins", new List<AdNetworkId>{AdNetworkId.Chartboost, AdNetworkId.MelriRia, AdNetworkId.AppLovin, AdNetworkId.AdMob, AdNetworkId.FBAudience}},
			{"Application UnPause", new List<AdNetworkId>{AdNetworkId.Chartboost, AdNetworkId.MelriRia, AdNetworkId.AppLovin, AdNetworkId.AdMob, AdNetworkId.FBAudience}},
			{"pressed back with score '0'", new List<AdNetworkId>{AdNetworkId.Chartboost, AdNetworkId.MelriRia, AdNetworkId.AppLovin, AdNetworkId.AdMob, AdNetworkId.FBAudience}}
		};
		
		/// <summary>
		/// Starts as Chartboost only. getVideoAdNetworksPriority replaces the contents only when
		/// its reply holds at least one parsable network other than AdColony.
		/// </summary>
		public List<VideoAdNetworkId> videoAdNetworksPriorities = new List<VideoAdNetworkId>{VideoAdNetworkId.Chartboost};
		
		//Ad network to concrete implementation	
		private Dictionary<AdNetworkId, AdNetwork> adNetworksDictionary = new Dictionary<AdNetworkId, AdNetwork>();
		
		//Video Ad network to concrete implementation
		private Dictionary<VideoAdNetworkId, VideoAdNetwork> videoAdNetworksDictionary = new Dictionary<VideoAdNetworkId, VideoAdNetwork>();
		
		// Video Ad info
		public static readonly String REPORT_VIDEO_AD_REQUESTED = "VIDEO_AD_REQUESTED";
		public static readonly String REPORT_VIDEO_AD_SEEN = "VIDEO_AD_SEEN";
		public static readonly String REPORT_VIDEO_AD_FAILED = "VIDEO_AD_FAILED";

		/// <summary>
		/// Server replies are turned into these values with Enum.Parse, which is case-sensitive by
		/// default, so the names in a reply must match the member names exactly.
		/// </summary>
		public enum AdNetworkId
		{
			Chartboost, MelriRia, AppLovin, AdMob, FBAudience
		}

		public enum MoreGamesAction
		{
			OPEN_URL_ACTION
		}

		/// <summary>
		/// getVideoAdNetworksPriority drops AdColony from server lists, although Awake still
		/// registers an AdColony component.
		/// </summary>
		public enum VideoAdNetworkId
		{
			Chartboost, Vungle, AdColony
		}

		/// <summary>
		/// Holds one promotion that became ready during a transition. A second one arriving before
		/// endTransition overwrites it, so only the latest is shown.
		/// </summary>
		private class PendingPromotion
		{
			public PendingPromotion(IPromotionData promotionData, String placement)
			{
				this.promotionData = promotionData;
				this.placement = placement;
			}

			public IPromotionData promotionData{get;private set;}

			public String placement{ get; private set; }
		}

		PendingPromotion pendingPromotion;

		/// <summary>
		/// Carries the rewards and callbacks of one rewarded video. showVideoAd stores it as
		/// m_PendingVideoAdRequest, and the network callbacks pass that same object back to its
		/// onSuccess or onDismiss.
		/// </summary>
		public class VideoAdRequest
		{
			public long coinReward{get; private set;}
			public long gemReward{get; private set;}
			public Action<VideoAdRequest> onSuccess;
			public Action<VideoAdRequest> onDismiss;

			public VideoAdRequest(long coin_reward, long gem_reward, System.Action<VideoAdRequest> on_success, System.Action<VideoAdRequest> on_dismiss)
			{
				coinReward = coin_reward;
				gemReward = gem_reward;
				onSuccess = on_success;
				onDismiss = on_dismiss;
			}
		}

		/// <summary>
		/// The most recent request given to showVideoAd; onVideoSeen and onDismissRewardedVideo
		/// read it. Each new call replaces it, so the callbacks act on whichever request came last.
		/// </summary>
		VideoAdRequest m_PendingVideoAdRequest;

		private static AdManager _instance;

		/// <summary>
		/// Counts the handlers currently attached to onSalePromoDisplay.
		/// </summary>
		public int getNumberOfSubscribers()
		{
			return onSalePromoDisplay.GetInvocationList().Length;
		}

		/// <summary>
		/// Pushes the tag into the interstitial networks only; the video networks are not given it.
		/// </summary>
		public void setResourceRequestTag(string resourceRequestTag)
		{
			this.resourceRequestTag = resourceRequestTag;
			foreach (AdNetwork adNetwork in adNetworksDictionary.Values) 
			{
				adNetwork.SetResourceRequestTag(this.resourceRequestTag);
			}
		}

		/// <summary>
		/// Dictionary lookup. After Awake all five AdNetworkId values are registered, so every enum
		/// value resolves.
		/// </summary>
		public AdNetwork getAdNetwork(AdNetworkId adNetworkID)
		{
			return adNetworksDictionary[adNetworkID];
		}

		/// <summary>
		/// Unity's overloaded null check also treats a destroyed component as null. A new AdService
		/// object is therefore built on first access and again after the old one is destroyed.
		/// </summary>
		public static AdManager instance 
		{
			get
			{
				if( _instance == null)
				{
					_instance = Create();
				}

				return _instance;
			}
		}
		
		private static AdManager Create()
		{
			GameObject gameObject = new GameObject (GameObjectName);
			// AddComponent runs Awake right away on the new active object, so the networks exist
			// by the time the instance is returned.
			AdManager adManger = gameObject.AddComponent<AdManager> ();
			return adManger;
        }

		/// <summary>
		/// True both before the first access to instance and after the singleton has been
		/// destroyed, because of Unity's null comparison.
		/// </summary>
		public static bool wasDestroyed
		{
			get{
				if (_instance == null) {
					return true;
				} else {
					return false;
				}
			}
		}

		/// <summary>
		/// Like setResourceRequestTag, this reaches the interstitial networks only; the video
		/// networks do not get the player from here.
		/// </summary>
		public void setPlayer(IPlayer player) 
		{
			this.player = player;
			foreach (AdNetwork adNetwork in adNetworksDictionary.Values) 
			{
				adNetwork.SetPlayer(this.player);	
			}
		}

		public void setSalePromoImageURL (string salePromoImageURL)
		{
			this.salePromoImageURL = salePromoImageURL;
		}

		// ad service url
		public string adUrl {get; private set;}

		/// <summary>
		/// Set from the "app_id" field in LoadAdUrl. onCantOpenMoreGamesScreen reports it as
		/// to_app_id.
		/// </summary>
		public string AdAppID {get; private set;}

		/// <summary>
		/// True until LoadShouldDisplayAds reads a "shouldDisplayAds" field. While false,
		/// ShowInterstitial returns at once.
		/// </summary>
		public bool shouldDisplayAds {get; private set;}

		/// <summary>
		/// Defaults to OPEN_URL_ACTION, the first enum value, and in onCantOpenMoreGamesScreen both
		/// switch branches open adUrl anyway.
		/// </summary>
		public MoreGamesAction moreGamesAction{get; private set;}
		   
		// Use this for initialization
		void Awake () {
			// Stays empty until a LoadAdUrl reply carries an "adUrl" field, so the more-games
			// fallback opens an empty URL until then.
			adUrl = string.Empty;
			shouldDisplayAds = true;
			RegisterAdNetworks();
			// Subscribed once here. A second Awake on another instance would subscribe that
			// instance's own videoPromoData.
			OnVideoSeen += videoPromoData.OnVideoSeen;
		}

		void RegisterAdNetworks()
		{
			// Registration order does not set the order networks are tried in; that comes from
			// adNetworksPriorities.
			RegisterAdNetwork<ChartboostAdNetwork>(AdNetworkId.Chartboost);			
			RegisterAdNetwork<MelriRiaAdNetwork>(AdNetworkId.MelriRia);
			RegisterAdNetwork<AppLovinAdNetwork>(AdNetworkId.AppLovin);
			RegisterAdNetwork<AdMobAdNetwork>(AdNetworkId.AdMob);
			RegisterAdNetwork<FacebookAudienceAdNetwork>(AdNetworkId.FBAudience);

			// MelriRia's own interstitials come back as textures and are passed on through
			// onShowNetworkInterstital.
			MelriRiaAdNetwork melriRia = adNetworksDictionary[AdNetworkId.MelriRia] as MelriRiaAdNetwork;
			melriRia.onShowNetworkInterstitial += OnShowNetworkInterstitial;

			RegisterVideoAdNetwork<ChartboostVideoAdNetwork>(VideoAdNetworkId.Chartboost);
			RegisterVideoAdNetwork<VungleVideoAdNetwork>(VideoAdNetworkId.Vungle);
			RegisterVideoAdNetwork<AdColonyVideoAdNetwork>(VideoAdNetworkId.AdColony);
		}

		/// <summary>
		/// Adds the network as a component on this GameObject and subscribes to its three
		/// interstitial callbacks. Dictionary.Add throws on a duplicate key, so each id can be
		/// registered only once.
		/// </summary>
		void RegisterAdNetwork<T>(AdNetworkId adNetworkId ) where T:AdNetwork
		{
			AdNetwork adNetwork = gameObject.AddComponent<T>();
			adNetworksDictionary.Add(adNetworkId, adNetwork);

			adNetwork.onInterstitialShow += OnInterstitialShow;
			adNetwork.onInterstitialClosed += OnInterstitialClosed;
			adNetwork.onInterstitialLoadFailed += OnInterstitialLoadFailed;
		}	

		/// <summary>
		/// The same pattern for video networks, wiring the seen, dismiss, load-failure and close
		/// callbacks.
		/// </summary>
		void RegisterVideoAdNetwork<T>(VideoAdNetworkId adNetworkId ) where T:VideoAdNetwork
		{
			VideoAdNetwork videoAdNetwork = gameObject.AddComponent<T>();
			videoAdNetworksDictionary.Add(adNetworkId, videoAdNetwork);

			videoAdNetwork.onVideoSeen += onVideoSeen;
			videoAdNetwork.onDismissRewardedVideo += onDismissRewardedVideo;
			videoAdNetwork.onFailedToLoadVideo += onFailedToLoadVideo;
			videoAdNetwork.onCloseVideo += onCloseVideo;	
		}

		private void OnShowNetworkInterstitial(Texture2D texture , InterstitialData intersititalData)
		{
			if (onShowNetworkInterstital != null)
			{
				onShowNetworkInterstital(texture , intersititalData);
			}
		}

		/// <summary>
		/// Forwards to onInterstitialShow and drops the network id and placement, so listeners
		/// cannot tell which network showed the ad.
		/// </summary>
		private void OnInterstitialShow(AdNetworkId adNetworkId, String placement)
		{
			if (onInterstitialShow != null)
			{
				onInterstitialShow();
			}
		}

		private void OnInterstitialClosed(AdNetworkId adNetworkId, String placement)
		{
			if (onInterstitialClosed != null)
			{
				onInterstitialClosed();
			}
		}

		/// <summary>
		/// Left empty. ShowInterstitialCoroutine finds load failures by polling
		/// IsInterstitialLoadFailed instead.
		/// </summary>
		private void OnInterstitialLoadFailed(AdNetworkId adNetworkId, String placement)
		{
		}

		// Use this for initialization
		void Start () 
		{
		}

		/// <summary>
		/// Asks the server for this placement's network order and replaces the stored list with it.
		/// Names that fail Enum.Parse are logged and skipped. For example,
		/// ["AdMob","Foo","Chartboost"] becomes [AdMob, Chartboost]. onCompletion runs only when
		/// the reply parses, so an unparsable reply leaves the old list and no interstitial
		/// follows.
		/// </summary>
		public void getAdNetworksPriority(string placement , Action onCompletion) 
		{
			Dictionary<String,String > additionalFields = new Dictionary<string, string> {
				{"placement", placement}
			};
			ServerRequest www = Reporter.getStandardServerRequestWithParameters(player, additionalFields);
			www.sendRequest("getAdNetworksPriority.php" , (ServerResponse w) => {

				LogManager.sharedManager.Log("getAdNetworksPriority:" + w.text);
				JSONObject json = new JSONObject(w.text);
				if (json) {
					if(!adNetworksPriorities.ContainsKey(placement))
					{
						adNetworksPriorities.Add(placement , new List<AdNetworkId>() );
					}
					// The list is cleared before parsing. An empty "adNetworks" array therefore
					// leaves an empty list, and ShowInterstitialCoroutine tries no network.
					adNetworksPriorities[placement].Clear();
					JSONObject adNetworkJsonArray = json.GetField("adNetworks");
					foreach(JSONObject adNetworkJson in adNetworkJsonArray.list)
					{
						try
						{
							AdNetworkId adNetworkId = (AdNetworkId)Enum.Parse(typeof(AdNetworkId), adNetworkJson.str);
							
							adNetworksPriorities[placement].Add(adNetworkId);					
						}
						catch(ArgumentException argsEx)
						{
							LogManager.sharedManager.LogError(String.Format("Failed converting the '{0}' string to AdNetworkId enum", adNetworkJson.str));
						}
					}

					if (onCompletion != null) 
					{
						onCompletion();
					}
				}
			});
		}

		public List<MoreGamesTileData> getMoreGamesTilesList()
		{
			return moreGamesData;
		}

		/// <summary>
		/// Needs a non-empty tile list and a background URL. A failed background download sets the
		/// URL to null, which sends the next showMoreGames to the fallback and lets
		/// preFetchMoreGames fetch again.
		/// </summary>
		private bool hasMoreGamesData()
		{
			if (moreGamesData == null || moreGamesData.Count == 0 || moreGamesBackground == null) {
				return false;
			} 
			else 
			{
				return true;
			}
		}

		/// <summary>
		/// The fallback when the more-games screen can't be built: reports a "link" press with
		/// AdAppID, then opens adUrl. The flag limits this to once per showMoreGames call.
		/// </summary>
		public void onCantOpenMoreGamesScreen()
		{
			if (!wasMoreGamesScreenFaildCalled) {
				wasMoreGamesScreenFaildCalled = true;
				reportMoreGamesPress ("link", AdAppID, null);

				MoreGamesAction action = AdManager.instance.moreGamesAction;
				switch (action) {
				case MoreGamesAction.OPEN_URL_ACTION:
						Tools.openUrl(AdManager.instance.adUrl);
					break;
				default:
						Tools.openUrl(AdManager.instance.adUrl);
					break;
				}
			}
		}
		
		/// <summary>
		/// Shows a loading indicator and downloads the background and every tile at the same time.
		/// Whichever download finishes last calls onMoreGamesLoaded. With 3 tiles, the callback
		/// fires when the counter reaches 3 and the background is set, whether the last arrival was
		/// a tile or the background. Any failure stops the indicator and falls back to opening the
		/// URL.
		/// </summary>
		public void showMoreGames(Action<Texture2D, List<Texture2D>> onMoreGamesLoaded)
		{
			wasMoreGamesScreenFaildCalled = false;
			
			//Report the number of times the more games screen was opened
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("MORE_GAMES_OPENED");
			
			if(hasMoreGamesData())
			{				
				LoadingManager.sharedManager().startLoading(35, "Loading...", null);				
				
				//Setup arrays that will contain textures after they load to bring our texture count to a fixed number
				Texture2D background = null;
				// Pre-filled with nulls so tiles that finish out of order can be stored by index
				// without reordering.
				List<Texture2D> tileTextures = new List<Texture2D>(getMoreGamesTilesList().Count);
				
				for(int i = 0; i < getMoreGamesTilesList().Count; i++) 
				{
					tileTextures.Add(null);				
				}				
				
				// A local captured by every download callback, so all of them share one counter.
				int texturesFinishedDownloading = 0;
				
				//First download the background image
				CachingManager.instance.LoadImageFromCacheOrWeb(moreGamesBackground, this, 
					(Texture2D texture, object sender) => {
						background = texture;
						if (texturesFinishedDownloading == AdManager.instance.getMoreGamesTilesList().Count && background != null) 
						{
							LoadingManager.instance.stopLoading();
							onMoreGamesLoaded(background, tileTextures);		
						}
					},
					(object sender) => {
						LogManager.sharedManager.LogError("Could Not Download Background for More Games");
						LoadingManager.instance.stopLoading();
						// Clearing the URL makes hasMoreGamesData false, so the next showMoreGames
						// uses the fallback and preFetchMoreGames will fetch again.
						moreGamesBackground = null;
						onCantOpenMoreGamesScreen();
					});					
				
				//For each tile, download their image 
				int tileCounter = 0;
				foreach (MoreGamesTileData tile in AdManager.instance.getMoreGamesTilesList()) {
					
					// tileCounter is boxed into sender at call time, so each callback gets its own
					// tile's index even though the loop variable keeps changing.
					CachingManager.instance.LoadImageFromCacheOrWeb(tile.ImageURL, tileCounter,
						(Texture2D texture, object sender) => {		
							int tileIndex = (int)sender;
							tileTextures[tileIndex] = texture;			
							texturesFinishedDownloading ++;
							if (texturesFinishedDownloading == AdManager.instance.getMoreGamesTilesList().Count && background != null) 
							{
								LoadingManager.instance.stopLoading();
								onMoreGamesLoaded(background, tileTextures);		
							}
						},
						(object sender) => {
							LogManager.sharedManager.LogError("Could Not Download tile for More Games");
							LoadingManager.instance.stopLoading();
							onCantOpenMoreGamesScreen();
						});
					
					tileCounter ++;				
				}						
			}
			else 
			{
				onCantOpenMoreGamesScreen();
			}
		}

		/// <summary>
		/// Sends a MORE_GAMES analytics event. isWide and tileIndex are added only when tile data
		/// is given.
		/// </summary>
		public void reportMoreGamesPress(string source, string app_id, MoreGamesTileData tileData = null)
		{
			LogManager.sharedManager.Log("More Games app_id:" + app_id);

			Dictionary<string,string> additionalParameters =  new Dictionary<string, string>
			{
				{"source", source},
				{"to_app_id", app_id},
			};

			if (tileData != null) 
			{
				additionalParameters.Add("isWide" , tileData.isWide.ToString());
				additionalParameters.Add("tileIndex" , tileData.index.ToString());
			}

			AnalyticsManager.sharedManager().reportEventWithStandardParameters("MORE_GAMES" , additionalParameters );
		}
		
		/// <summary>
		/// Does nothing if tile data is already present. Otherwise it fetches the tile list, starts
		/// each image download without callbacks to warm the cache, and only then publishes the
		/// list and background together. A tile is wide only when its "isWide" string is exactly
		/// "1".
		/// </summary>
		public void preFetchMoreGames(Player player)
		{
			if (hasMoreGamesData()) {
				return;
			}

			List<MoreGamesTileData> moreGamesDataList = new List<MoreGamesTileData> ();
			
			ServerRequest moreGamesService = Reporter.getStandardServerRequest(player);
			moreGamesService.sendRequest("getmoregames.php" , (ServerResponse www) => {
				
				LogManager.sharedManager.Log("getmoregames:" + www.text);
				JSONObject json = new JSONObject(www.text);
				if (json != null) {
					
					JSONObject more_games_data =  json.GetField("more_games_data");
					
					for(int index = 0; index < more_games_data.Count; index++)							
					{
						JSONObject image_data = more_games_data[index];
						
						JSONObject urlJson = image_data.GetField("game_image_url");
						JSONObject gameUrlJson = image_data.GetField("game_url");
						JSONObject isWideJson = image_data.GetField("isWide");
						JSONObject appIDJson = image_data.GetField("app_id");

						CachingManager.instance.LoadImageFromCacheOrWeb(urlJson.str, null, null, null);								
						
						MoreGamesTileData moreGamesTile = new MoreGamesTileData();
						moreGamesTile.GameURL = gameUrlJson.str;
						moreGamesTile.ImageURL = urlJson.str;
						moreGamesTile.app_id = appIDJson.str;		

						if(isWideJson.str.Equals("1"))
						{
							moreGamesTile.isWide = true;
						}			
						
						moreGamesDataList.Add(moreGamesTile);
					}						
				}
				
				JSONObject more_games_background =  json.GetField("more_games_background");			
				// Takes the background from the first element of "more_games_background". A
				// missing field or empty array leaves moreGamesBackground null, and
				// hasMoreGamesData stays false.
				bool hasBackground = more_games_background != null && more_games_background[0] != null;
				
				if(hasBackground)
				{
					String background_url = more_games_background[0].str;
					if (background_url != null)
					{
						CachingManager.instance.LoadImageFromCacheOrWeb(background_url, this, null, null);
					}
				}
				
				moreGamesData = moreGamesDataList;
				moreGamesBackground = hasBackground ? more_games_background[0].str : null;
			});
		}
		
		// -----------------------------------
		// SLIDING AD RELATED
		// -----------------------------------
		public void fetchSlidingAd(IPlayer player, Action<AdData> onCompletion)
		{									
			// Created before the request, so onCompletion always gets an AdData. When the reply
			// has no ads it gets an empty one.
			AdData sliderData = new AdData();
			ServerRequest www = Reporter.getStandardServerRequest(player);
			www.sendRequest("getSlidingAd.php", (ServerResponse w) =>
			            	{
			                	LogManager.sharedManager.Log("getSlidingAd:" + w.text);
			                	JSONObject json = new JSONObject(w.text);
			                	if (json != null)
			                	{	                		               		
				                	JSONObject ads = json.GetField("ads");				                	
				                	if(ads.Count>0)
				                	{				                		
				                		JSONObject adData = ads[0];
				                		JSONObject imageFieldData = adData.GetField("ad_image_url");
				                		JSONObject urlFieldData = adData.GetField("ad_url");
																
										JSONObject durationfieldData = adData.GetField("ad_duration");

										sliderData.ImageURL = imageFieldData.str;
										sliderData.AdURL = urlFieldData.str;

										// A missing, zero or unparsable "ad_duration" leaves
										// Duration_Sec at its default. For example, "15" sets it
										// to 15, while "abc" makes TryParse leave duration at 0
										// and nothing is set.
										int duration = 0;
										int.TryParse(durationfieldData != null ? durationfieldData.str : null, out duration);
										if(duration > 0)
										{
											sliderData.Duration_Sec = duration;
										}
				                	}						                			                	
			               		}
			                	if (onCompletion != null)
			                	{
			                    	onCompletion(sliderData);
			                	}
			            	});						
		}
				
		/// <summary>
		/// Each of adUrl, moreGamesAction and AdAppID is updated only when its field is present. A
		/// reply without "action" keeps the earlier moreGamesAction.
		/// </summary>
		public void LoadAdUrl(IPlayer player)
		{			
			ServerRequest www = Reporter.getStandardServerRequest(player);			
			www.sendRequest("getAdUrl.php", (ServerResponse w) =>
			            	{
			                	LogManager.sharedManager.Log("getAdUrl:" + w.text);
			                	JSONObject json = new JSONObject(w.text);
			                	if (json)
			                	{			                    
									JSONObject adUrlJson = json.GetField("adUrl");
									if (adUrlJson)
									{
				                    	adUrl = adUrlJson.str;
									}

									JSONObject actionJson = json.GetField("action");
									if (actionJson && actionJson.str.Equals(OPEN_URL_ACTION_STRING))
									{
										moreGamesAction = MoreGamesAction.OPEN_URL_ACTION;
									}

									JSONObject appIdJson = json.GetField("app_id");

									if (appIdJson)
									{
										AdAppID = appIdJson.str;
									}

								}
			            });
		}
		
		/// <summary>
		/// Reads the boolean "shouldDisplayAds" field into shouldDisplayAds. A missing field keeps
		/// the current value, which starts as true.
		/// </summary>
		public void LoadShouldDisplayAds(IPlayer player)
		{
			ServerRequest www = Reporter.getStandardServerRequest(player);			
			www.sendRequest("getShouldDisplayAds.php", (ServerResponse w) =>
			            	{
			                	LogManager.sharedManager.Log("getShouldDisplayAds:" + w.text);
			                	JSONObject json = new JSONObject(w.text);
			                	if (json)
			                	{			                    
								  JSONObject adShouldDisplayAdsJson = json.GetField("shouldDisplayAds");
				 					if (adShouldDisplayAdsJson)
				 					{
				 					shouldDisplayAds = adShouldDisplayAdsJson.b;
				 					}
			 					}
			            	});
		}
		
		/// <summary>
		/// Does nothing when no player is set. A promotion is dispatched only if the reply has a
		/// true "success" bool, a string "promotion" and an object "promotion_data"; otherwise the
		/// reply is only logged.
		/// </summary>
		public void showPromotion(string placement)
		{						
			if(player != null)
			{
				ServerRequest www = Reporter.getStandardServerRequest(player);			
				www.addField("placement", placement);
							
				www.sendRequest("getpromotionbyplacement.php", (ServerResponse w) =>
				            	{
				                	LogManager.instance.Log(string.Format("the promotion for placement {0} is {1}",placement, w.text));
				                	JSONObject json = new JSONObject(w.text);
				                	bool promotionWasShown = false;
				                	if (json)
				                	{
				                		bool success = json.hasFieldOfType("success", JSONObject.Type.BOOL) && json.GetField("success").b;
				                		if(success)
				                		{
				                			if(json.hasFieldOfType("promotion",JSONObject.Type.STRING) &&json.hasFieldOfType("promotion_data", JSONObject.Type.OBJECT))
				                			{
				                				string promotion = json.GetField("promotion").str;				                				
				                				showPromotionByPromotionType(promotion,json.GetField("promotion_data"),placement);
				                				promotionWasShown = true;
				                			}
				                			else
				                			{
				                				LogManager.sharedManager.LogWarnning("did not find promotion field in response");
				                			}
				                		}
				                	}
				                	else
				                	{
				                		LogManager.sharedManager.LogWarnning("failed to parse getpromotionbyplacement response");
				                	}
				                });	
			}
		}

		/// <summary>
		/// Passes the data to the promotion object whose type matches. An unknown type matches no
		/// branch and nothing is shown. Every successful load ends in onPromotionDataLoadFinish.
		/// </summary>
		private void showPromotionByPromotionType(string promotion,JSONObject data,string placement)
		{
			// sliding packs promotion
			if(promotion.Equals(SLIDING_PACK_PROMOTION))
			{
				slidingOfferData.loadData(data , placement , onPromotionDataLoadFinish,null);
			}

			//single pack promotion 
			if(promotion.Equals(SINGLE_PACK_PROMOTION))
			{
				singlePackData.loadData(data , placement , onPromotionDataLoadFinish,null);
			}

			//email confirmation promotion 
			if(promotion.Equals(EMAIL_PROMOTION))
			{
				emailPromotionData.loadData(data , placement , onPromotionDataLoadFinish,null);
			}

			//facebook connection promotion
			if(promotion.Equals(FACEBOOK_CONNECT_PROMOTION))
			{
				facebookConnectPromotion.loadData(data,placement , onPromotionDataLoadFinish,null);
			}

			//url promotion
			if(promotion.Equals(URL_PROMOTION))
			{
				urlPromotionData.loadData(data , placement , onPromotionDataLoadFinish,null);
			}

			//information promotion
			if(promotion.Equals(INFORMATION_PROMOTION))
			{
				informationPromotionData.loadData(data , placement , onPromotionDataLoadFinish,null);
			}

			//machine install promotion
			if(promotion.Equals(MACHINE_PROMOTION))
			{
				machinePromotionData.loadData(data , placement , onPromotionDataLoadFinish,null);
			}

			//video promotion
			if(promotion.Equals(VIDEO_PROMOTION))
			{
				videoPromoData.loadData(data,placement,onPromotionDataLoadFinish ,null);
			}

			//inbox promotion
			if(promotion.Equals(INBOX_PROMOTION))
			{
				inboxPromotionData.loadData(data,placement,onPromotionDataLoadFinish ,null);
			}
		}

		/// <summary>
		/// A ready promotion is raised at once, or parked in pendingPromotion when a transition is
		/// running. A promotion that is not ready is only logged, and only sliding pack, email,
		/// single pack and Facebook promotions get a log line.
		/// </summary>
		private void onPromotionDataLoadFinish(IPromotionData dealData , String placement)
		{					
			if(dealData.isReadyToDisplay)
			{
				if (m_IsInTransition) {
					pendingPromotion = new PendingPromotion(dealData, placement);
				} else if (onShowPromotion != null) {
					onShowPromotion (dealData, placement);
				}					
			}			
			else
			{
				if(dealData.promotionType.Equals(SLIDING_PACK_PROMOTION))
				{
					LogManager.sharedManager.Log("Sliding pack promotion is not ready");
				}

				if(dealData.promotionType.Equals(EMAIL_PROMOTION))
				{
					LogManager.sharedManager.Log("Email promotion is not ready");
				}

				if(dealData.promotionType.Equals(SINGLE_PACK_PROMOTION))
				{
					LogManager.sharedManager.Log("SinglePack promotion is not ready");
				}
				else if(dealData.promotionType.Equals(FACEBOOK_CONNECT_PROMOTION))
				{
					LogManager.sharedManager.Log("FB connection promotion is not ready");
				}
			}
		}

		/// <summary>
		/// Builds an AdMob interstitial for this placement's ad unit and loads it. Only once
		/// AdLoaded fires does it run the same priority chain as the standard path, so nothing
		/// starts if the load never completes.
		/// </summary>
		private void ShowExperimentalAdMobMediationInterstital(string placement , bool refreshPriorityList)
		{
			GoogleMobileAds.Api.InterstitialAd interstitial = new GoogleMobileAds.Api.InterstitialAd(GameConfig.data.getAdMobAdUnitId(placement));

			interstitial.AdLoaded += (object sender, EventArgs args) =>
			{
				PreShowInterstitialCoroutine(placement , refreshPriorityList);
			};

			AdRequest request = new AdRequest.Builder().Build();

			interstitial.LoadAd(request);
		}

		/// <summary>
		/// With refresh, the coroutine starts only after the server reply arrives. Without it, the
		/// placement must already be a key in adNetworksPriorities. The list is copied so a later
		/// refresh can't change the collection the coroutine's foreach is walking, which would
		/// throw.
		/// </summary>
		private void PreShowInterstitialCoroutine(string placement, bool refreshPriorityList)
		{
			if (refreshPriorityList == true)
			{
				getAdNetworksPriority (placement, () => {
					
					StartCoroutine (
						ShowInterstitialCoroutine (placement, new List<AdNetworkId> (adNetworksPriorities [placement]))
					);
				});
			}
			else
			{
				StartCoroutine (
					ShowInterstitialCoroutine (placement, new List<AdNetworkId> (adNetworksPriorities [placement]))
				);
			}
		}

		//Should only be called from launch screen
		public void ShowInterstitial(String placement, bool refreshPriorityList = true)
		{
			// Stays false unless DISABLE_ADS_TO_NEW_PLAYER is on. In that case a player at level 1
			// with score 0 gets no interstitial, and player must be set.
			bool alreadyUnlockedMachines = false;

			if (GameConfig.data.DISABLE_ADS_TO_NEW_PLAYER == true)
			{
				alreadyUnlockedMachines = player.getLevel() == 1 && player.getScore() == 0;
			}

			if (shouldDisplayAds == false || alreadyUnlockedMachines == true)
			{
				return;
			}

			if (GameConfig.data.USE_EXPERIMENTAL_ADMOB_MEDIATION)
			{
				ShowExperimentalAdMobMediationInterstital(placement , refreshPriorityList);
				return;
			}

			PreShowInterstitialCoroutine (placement , refreshPriorityList);
		}

		/// <summary>
		/// Tries each network in order and stops at the first one that reports a displayed
		/// interstitial. After calling ShowInterstitial it polls once per frame until the network
		/// stops processing or the summed deltaTime passes 5 seconds. For example, if Chartboost
		/// reports a load failure after 0.3 s, MelriRia is tried next. An AppLovin network already
		/// busy with this placement is skipped.
		/// </summary>
		IEnumerator ShowInterstitialCoroutine(String placement, List<AdNetworkId> adNeworksPriortyByPlacement)
		{
			float MaxProcessingTime = 5f;			
			
			LogManager.sharedManager.Log(adNeworksPriortyByPlacement.ToString());
			foreach(AdNetworkId adNetworkId in adNeworksPriortyByPlacement)
			{
				AdNetwork currAdNetwork = adNetworksDictionary[adNetworkId];				
				if (currAdNetwork.AdNetworkId == AdNetworkId.AppLovin && currAdNetwork.IsInterstitialBeingProcessed(placement) == true)
				{
					continue;
				}
				float timeBeingProcessed = 0;
				LogManager.sharedManager.Log(String.Format("Trying to show interstitial for placement '{0}' using {1}" , placement , adNetworkId.ToString()));							

				currAdNetwork.ShowInterstitial(placement);
				
				bool isBeingPorcessed = true;
				while(isBeingPorcessed == true)
				{
					isBeingPorcessed = currAdNetwork.IsInterstitialBeingProcessed(placement);
					timeBeingProcessed += Time.deltaTime;
					if (MaxProcessingTime < timeBeingProcessed)
					{
						LogManager.sharedManager.LogWarnning("Time Out Interstitial For:" + placement + " Using " + currAdNetwork.ToString());
						isBeingPorcessed = false;
					}

					yield return null;
				}

				if (currAdNetwork.IsInterstitialDisplayed(placement))
				{					
					LogManager.sharedManager.Log("Interstitial Shown For:" + placement + " Using " + currAdNetwork.ToString());
					break;
				}
				else if (currAdNetwork.IsInterstitialLoadFailed(placement))
				{					
					LogManager.sharedManager.Log("Interstitial Load Failed For:" + placement + " Using" + currAdNetwork.ToString());
				}
			}			
		}

		/// <summary>
		/// Fetches the video network order for a placement. The list is cleared only when the first
		/// usable entry is found, so a reply with no usable names keeps the previous order. For
		/// example, ["AdColony","Vungle"] becomes [Vungle]. onCompletion runs whenever the reply
		/// parses, even without an "adNetworks" field.
		/// </summary>
		public void getVideoAdNetworksPriority( string placement , Action onCompletion) 
		{
			Dictionary<String,String > additionalFields = new Dictionary<string, string> {
				{"placement", placement}
			};
			ServerRequest www = Reporter.getStandardServerRequestWithParameters(player, additionalFields);
			www.sendRequest("getvideoadnetworkpriority.php" , (ServerResponse w) => {
				
				LogManager.sharedManager.Log("getvideoadnetworkpriority:" + w.text);
				JSONObject json = new JSONObject(w.text);
				if (json) {

					bool isFieldFound = false;
					if (json.HasField("adNetworks"))
					{
						JSONObject adNetworkJsonArray = json.GetField("adNetworks");
						foreach(JSONObject adNetworkJson in adNetworkJsonArray.list)
						{
							try
							{
								VideoAdNetworkId adNetworkId = (VideoAdNetworkId)Enum.Parse(typeof(VideoAdNetworkId), adNetworkJson.str);

								if(adNetworkId == VideoAdNetworkId.AdColony) {
									continue;
								}

								if (isFieldFound != true) {
									isFieldFound = true;
									videoAdNetworksPriorities.Clear();
								}

								videoAdNetworksPriorities.Add(adNetworkId);					
							}
							catch(ArgumentException argsEx)
							{
								LogManager.sharedManager.LogError(String.Format("Failed converting the '{0}' string to VideoAdNetworkId enum", adNetworkJson.str));
							}
						}
					}
					
					if (onCompletion != null) 
					{
						onCompletion();
					}
				}
			});
		}

		/// <summary>
		/// Opens the sale promo at most once per 24 hours since the last display. It is skipped
		/// when a SalePromoScreen is already in the scene or an image is still loading, and the
		/// image URL comes from setSalePromoImageURL.
		/// </summary>
		public void openSalePromo()
		{
			DateTime now = DateTime.Now;
			TimeSpan timeSinceLastDisplay = now.Subtract(lastSalePromoDisplayTime);
			if (timeSinceLastDisplay.TotalDays >= 1)
			{
				SalePromoScreen promoScreen = FindObjectOfType(typeof(SalePromoScreen)) as SalePromoScreen;
				if (promoScreen)
				{
					LogManager.sharedManager.LogWarnning ("Trying to open sale promo: sale promo already open");
					return;
				}

				if (m_PromoIsLoading == false)
				{
					m_PromoIsLoading = true;
					LoadPromoImageFromURL(salePromoImageURL);
				}
				else
				{
					LogManager.sharedManager.LogWarnning("requested to open sale promo while a sale promo is already loading");
				}
			}
		}

		private void LoadPromoImageFromURL(string imageUrl)
		{
			LogManager.sharedManager.Log("Start loading image: " + imageUrl);
			// Passing this as sender ties the load to the manager; the failure callback clears the
			// loading flag so a later openSalePromo can try again.
			CachingManager.instance.LoadImageFromCacheOrWeb(imageUrl, this , OnPromoImageLoadFinished,
			     (object sender) => {
				m_PromoIsLoading = false;
				LogManager.sharedManager.LogError("Could not load Promo Image, Not Displaying");
			});
		}

		/// <summary>
		/// Outside a transition the texture is raised at once and the display time is stamped even
		/// with no subscriber. During a transition the texture is parked for endTransition.
		/// </summary>
		private void OnPromoImageLoadFinished(Texture2D texture, object sender)
		{
			m_PromoIsLoading = false;
			if(m_IsInTransition == false)
			{
				if (this.onSalePromoDisplay != null)
				{
					this.onSalePromoDisplay(texture);
					m_ShouldDisplayPromo = false;
				}
				//Now that we've shown the sale promo, set the last time of display
				lastSalePromoDisplayTime = DateTime.Now;			
			}
			else
			{
				m_PromoTexture = texture;
				m_ShouldDisplayPromo = true;
			}
		} 

		//Show promo after transition to machine - is really the only appropriate time to show it

		public void startTransition()
		{
			LogManager.sharedManager.Log("Start transition");
			m_IsInTransition = true;
		}

		public void endTransition ()
		{
			// Raises onSalePromoDisplay only when it has a subscriber; a parked promo is cleared
			// either way.
			if (m_ShouldDisplayPromo == true)
			{
				if (onSalePromoDisplay != null) onSalePromoDisplay(m_PromoTexture);
				m_ShouldDisplayPromo = false;
				// Stamped here because the parked promo's display was deferred, so the one-day
				// window counts from when it was raised.
				lastSalePromoDisplayTime = DateTime.Now;
			}

			if (pendingPromotion != null)
			{
				// Same as above for onShowPromotion: a pending promotion is shown only if there
				// is a subscriber when the transition ends.
				if (onShowPromotion != null) onShowPromotion(pendingPromotion.promotionData, pendingPromotion.placement);
				pendingPromotion = null;
			}

			LogManager.sharedManager.Log("End transition");
			m_IsInTransition = false;
		}

		/// <summary>
		/// Both this and ContinueShowingSlidingOffers delegate to the MelriRia network looked up
		/// from the dictionary.
		/// </summary>
		public void PauseShowingSlidingOffers()
		{
			MelriRiaAdNetwork melriRia = adNetworksDictionary[AdNetworkId.MelriRia] as MelriRiaAdNetwork;
			melriRia.PauseShowingSlidingOffers();
		}

		public void ContinueShowingSlidingOffers()
		{
			MelriRiaAdNetwork melriRia = adNetworksDictionary[AdNetworkId.MelriRia] as MelriRiaAdNetwork;
			melriRia.ContinueShowingSlidingOffers();
		}

		void OnDisable()
		{
		}

		/// <summary>
		/// Fetch Video ad network before showing video ad
		/// </summary>
		/// <param name="onVideoReady">On video ready.</param>
		public void cacheVideoAd(Action onVideoReady)
		{			
			// Refreshes the video order with the "DEFAULT" placement before caching. If that reply
			// fails to parse, the callback never runs and onVideoReady is not called.
			getVideoAdNetworksPriority("DEFAULT" , () => {
				
				StartCoroutine (
					cacheVideoAdRoutine (onVideoReady ,new List<VideoAdNetworkId> (videoAdNetworksPriorities) )						
					);
			});
		}

		/// <summary>
		/// Asks each network in turn to cache a video and waits up to 20 seconds for it to become
		/// ready or fail. onVideoReady runs for the first ready network and the loop ends; if none
		/// becomes ready, it is never called.
		/// </summary>
		IEnumerator cacheVideoAdRoutine(Action onVideoReady, List<VideoAdNetworkId> i_VideoAdNetworksPriorities)
		{
			foreach(VideoAdNetworkId videoAdNetworkId in i_VideoAdNetworksPriorities)
			{
				VideoAdNetwork currVideoAdNetwork = videoAdNetworksDictionary[videoAdNetworkId];
				LogManager.sharedManager.Log(String.Format("Trying to cache video ad using {0}" , videoAdNetworkId.ToString()));
				
				currVideoAdNetwork.CacheVideo();
				
				float MaxProcessingTime = 20f;
				float timeBeingProcessed = 0;
				bool isBeingPorcessed = true;
				while(isBeingPorcessed == true)
				{
					isBeingPorcessed = !currVideoAdNetwork.isVideoAdReady() && !currVideoAdNetwork.IsVideoAdLoadFailed(); 
					timeBeingProcessed += Time.deltaTime;
					if (MaxProcessingTime < timeBeingProcessed)
					{
						LogManager.sharedManager.LogWarnning("Time Out video caching Using " + currVideoAdNetwork.AdNetworkId.ToString());
						isBeingPorcessed = false;
					}
					
					yield return null;
				}
				
				if (currVideoAdNetwork.isVideoAdReady()) 
				{					
					LogManager.sharedManager.Log("Video ad Ready! using:" + currVideoAdNetwork.ToString());
					onVideoReady();
					break;
				}
			}
		}

		//Show video ad
		public void showVideoAd(VideoAdRequest request)
		{
			// Stored first so the seen and dismiss callbacks can find this request. The list is
			// copied so a priority refresh during the show doesn't affect this attempt.
			m_PendingVideoAdRequest = request;
			StartCoroutine (
				showVideoAd(request, new List<VideoAdNetworkId> (videoAdNetworksPriorities)));
		}

		/// <summary>
		/// Runs to the end in one frame, because its only yield is the final break. For each
		/// network it reports a request, shows the video if one is ready, and stops at the first
		/// network that reports a displayed video.
		/// </summary>
		IEnumerator showVideoAd(VideoAdRequest request, List<VideoAdNetworkId> i_VideoAdNeworksPriorty)
		{						
			LogManager.sharedManager.Log(i_VideoAdNeworksPriorty.ToString());		
			foreach(VideoAdNetworkId videoAdNetworkId in i_VideoAdNeworksPriorty)
			{
				VideoAdNetwork currVideoAdNetwork = videoAdNetworksDictionary[videoAdNetworkId];
				AnalyticsManager.sharedManager().reportEventWithStandardParameters(REPORT_VIDEO_AD_REQUESTED, new Dictionary<string, string>
				                                                                 {
					{"source", currVideoAdNetwork.AdNetworkId.ToString()}
				}
				                                                                 );
				
				if (currVideoAdNetwork.isVideoAdReady()) 
				{
					currVideoAdNetwork.ShowVideoAd();								
				}
				if (currVideoAdNetwork.IsVideoAdDisplayed())
				{					
					LogManager.sharedManager.Log("Video ad Shown Using " + currVideoAdNetwork.AdNetworkId.ToString());
					break;
				}
				else if (currVideoAdNetwork.IsVideoAdLoadFailed())
				{					
					LogManager.sharedManager.Log("Video ad Load Using" + currVideoAdNetwork.AdNetworkId.ToString());
				}

			}			
			
			yield break;
		}

		/// <summary>
		/// Reports the pending request's rewards and the network, raises OnVideoSeen, then hands
		/// the request to its onSuccess. It depends on showVideoAd having set
		/// m_PendingVideoAdRequest.
		/// </summary>
		private void onVideoSeen(VideoAdNetworkId videoAdID)
		{
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(REPORT_VIDEO_AD_SEEN, new Dictionary<string, string>{
				{"coin_reward",m_PendingVideoAdRequest.coinReward.ToString()},
				{"gem_reward",m_PendingVideoAdRequest.gemReward.ToString()},
				{"source",videoAdID.ToString()}});

			if (OnVideoSeen != null)
			{
				OnVideoSeen();
			}

			m_PendingVideoAdRequest.onSuccess(m_PendingVideoAdRequest);
		}

		private void onCloseVideo(VideoAdNetworkId videoAdNetworkId)
		{
		}
		
		/// <summary>
		/// Reports the failure only while no Chartboost view is visible; otherwise the failure goes
		/// unreported.
		/// </summary>
		private void onFailedToLoadVideo(VideoAdNetworkId videoAdNetworkId, string Error)
		{
			if (ChartboostSDK.Chartboost.isAnyViewVisible() == false)
			{	
				AnalyticsManager.sharedManager().reportEventWithStandardParameters(REPORT_VIDEO_AD_FAILED, new Dictionary<string, string>{
					{"error", Error == null ? "null" : Error},
					{"source", videoAdNetworkId.ToString()}});
			}
		}

		/// <summary>
		/// Passes the pending request back to its own onDismiss.
		/// </summary>
		private void onDismissRewardedVideo()
		{
			m_PendingVideoAdRequest.onDismiss(m_PendingVideoAdRequest);
		}

		/// <summary>
		/// Calls back with show, coin and gem values that default to false, 0 and 0 for missing
		/// fields. The numbers are cast, so 2.9 becomes 2. The callback runs only when the reply
		/// parses.
		/// </summary>
		public void getVideoAdInfoForUser(Action<bool , long , int> callback)
		{
			ServerRequest www = Reporter.getStandardServerRequest(player);			
			www.sendRequest("getVideoAdPromotion.php", (ServerResponse w) =>
			            	{
				LogManager.sharedManager.Log("getVideoAdPromotion:" + w.text);
				JSONObject json = new JSONObject(w.text);

				if(json)
				{
					bool shouldShow = false;
					long coinReward = 0;
					int gemReward = 0;

					JSONObject showJson = json.GetField("show");
					if(showJson)
					{
						shouldShow = showJson.b;
					}

					JSONObject coinRewardJson = json.GetField("reward_coins");
					if(coinRewardJson)
					{
						coinReward = (long)coinRewardJson.n;
					}

					JSONObject gemRewardJson = json.GetField("reward_gems");
					if(gemRewardJson)
					{
						gemReward = (int)gemRewardJson.n;
					}

					callback(shouldShow, coinReward, gemReward);
				}


			});
		}
	}
}
