/*
 * Decides which coin store screen to open and when, as a lazily created singleton over one
 * CoinStoreService. getCoinStore either opens a screen at once, or it stores the request, shows a
 * loading screen with a 20 second limit and asks the service for the daily sale. The service's
 * response calls parse, which loads any images the chosen store type needs and then calls
 * OnStoreReady to open the stored request. OnStoreFailed handles a server failure, an image
 * failure or the loading callback. Once canStoreBeDsiplayed is set it stays true, so later parse
 * calls open a pending request without reading the store type again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class CoinStoreManager
	{
		/// <summary>
		/// Created in the constructor; the service's own constructor reads GameConfig.data, so that
		/// must be loaded before instance is first read.
		/// </summary>
		private CoinStoreService coinStoreService;
		
		private const string productHost = "https://cdn.example/";
		private string storeType;

		public static readonly string COINSTORE_SOURCE = "COINSTORE";
		public static readonly string DYNAMIC_NO_MORE_COINS_SOURCE = "DYNAMIC_NO_MORE_COINS";
		public static readonly string SINGLE_PACK_SOURCE = "SINGLE_PACK";
		public static readonly string SLIDING_OFFER_SOURCE = "SLIDING_OFFER";

		public static readonly string REGULAR_STORE_TYPE_STRING = "REGULAR_STORE_TYPE";
		public static readonly string HORIZONTAL_OFFERS_STORE_TYPE_STRING = "HORIZONTAL_OFFERS_STORE_TYPE";
		public static readonly string ONE_CLICK_STORE_TYPE_STRING = "ONE_CLICK_STORE_TYPE";
		public static readonly string COMBINED_STORE_TYPE_STRING = "COMBINED_STORE_TYPE";
		public static readonly string HORIZONTAL_OFFERS_STORE_EXTENDED_TYPE_STRING = "HORIZONTAL_OFFERS_STORE_EXTENDED_TYPE";

		/// <summary>
		/// Filled by the horizontal and one-click parsers; openCoinStore reads slots 0 and 1 for
		/// those store types.
		/// </summary>
		Texture2D[] textures;
		/// <summary>
		/// Loaded images keyed by option name, such as backgroundImage, selector or selectionBar,
		/// rebuilt each time a batch loads.
		/// </summary>
		Dictionary<string, Texture2D> displayOptionsDictionary;

		string sale_id;

		Player player;

		public bool canStoreBeDsiplayed { get; private set; }
		public bool isCoinStoreOpen { get; private set; }

		/// <summary>
		/// Changing the id clears every discount, but only when an id was already set. Going from
		/// null to "A" keeps discounts, "A" to "B" removes them, and setting "A" again does
		/// nothing.
		/// </summary>
		public string coinStoreSaleId { get {return sale_id;} 
			set{if(value!=sale_id && !string.IsNullOrEmpty(sale_id)){coinStoreService.RemoveDiscounts ();}sale_id=value;} }

		private static CoinStoreManager _instance;
		/// <summary>
		/// Created on first read; every later read returns the same object.
		/// </summary>
		public static CoinStoreManager instance {
			get {
				if (_instance == null){
					_instance= new CoinStoreManager();
				}
				return _instance;
			}
		}

		/// <summary>
		/// LoadDailySale builds its request from this player, so set it before getCoinStore or
		/// getDailySale.
		/// </summary>
		public void setPlayer(Player player){
			this.player = player;
		}

		public delegate void OnCoinStoreClosed();
		public delegate void OnStorePurchase(CoinPackData packData,string reciept);

		/// <summary>
		/// True while a request waits for the store to become displayable; OnStoreReady and
		/// OnStoreFailed each clear it together with storeOpenRequest.
		/// </summary>
		bool waitingForStoreReady;
		StoreOpenRequest storeOpenRequest;

		/// <summary>
		/// Keeps getCoinStore's arguments until OnStoreReady can open the screen with them.
		/// </summary>
		class StoreOpenRequest{
			public StoreOpenRequest(System.Action<ICoinStoreScreen> onCoinStoreResponse, StoreCurrencyType storeCurrentType, string resourceRequestTag, GameObject parent){
				this.onCoinStoreResponse = onCoinStoreResponse;
				this.storeCurrentType = storeCurrentType;
				this.resourceRequestTag = resourceRequestTag;
				this.parent = parent;
			}

			public System.Action<ICoinStoreScreen> onCoinStoreResponse { get; private set;}
			public StoreCurrencyType storeCurrentType { get; private set;} 
			public string resourceRequestTag { get; private set;} 
			public GameObject parent { get; private set;} 
		}
			
		public CoinStoreManager(){
			coinStoreService = new CoinStoreService();
			coinStoreService.OnFailure += OnCoinStoreSerivceFailure;
			isCoinStoreOpen = false;
		}

		/// <summary>
		/// Called from CoinStoreService's response handler. A regular store is ready at once, the
		/// other known types become ready only after their images load, and an unknown type leaves
		/// any pending request waiting.
		/// </summary>
		public void parse(string type,  JSONObject storeData ){
			// After the first successful setup, the stored type and images are reused and the
			// incoming type is ignored.
			if (canStoreBeDsiplayed){
				OnStoreReady();
				return;
			}

			storeType = type;

			if (string.Equals (storeType, HORIZONTAL_OFFERS_STORE_TYPE_STRING)) {
				parseHorizontalOffersStoreJSON (storeData);										
			} else if (string.Equals (storeType,ONE_CLICK_STORE_TYPE_STRING )) {
				parseOneClickCoinStoreJSON (storeData);
			} else if (string.Equals (storeType, COMBINED_STORE_TYPE_STRING)) {
				parseCombinedStoreJSON (storeData);
			} else if (string.Equals (storeType, HORIZONTAL_OFFERS_STORE_EXTENDED_TYPE_STRING)){
				// The extended horizontal type uses the combined layout without the premium
				// background image.
				parseCombinedStoreJSON (storeData,false);	
			} else if (string.Equals (storeType, REGULAR_STORE_TYPE_STRING)) {			
				OnStoreReady();
			}											
		}

		void OnCoinStoreSerivceFailure(){
			OnStoreFailed ("failed getting response from daily sale");
		}

		/// <summary>
		/// A call while a screen is open gets null. Only one pending request is kept, so a call
		/// made during loading replaces the earlier storeOpenRequest.
		/// </summary>
		public void getCoinStore(string resourceRequestTag,GameObject parent,StoreCurrencyType storeCurrentType,System.Action<ICoinStoreScreen> onCoinStoreResponse ){
			if (isCoinStoreOpen){
				LogManager.instance.LogError("Coin Store Is Already Open");
				onCoinStoreResponse.Invoke(null);			
				return;
			}

			if (canStoreBeDsiplayed){			
				onCoinStoreResponse.Invoke(openCoinStore(resourceRequestTag, parent,storeCurrentType));									
			} else {			
				waitingForStoreReady = true;
				storeOpenRequest = new StoreOpenRequest (onCoinStoreResponse, storeCurrentType, resourceRequestTag, parent);
				if (GameConfig.data.HAS_COIN_STORE_CONNECTING_SCREEN) {
					LoadingManager.instance.startCoinStoreLoading (20f, "Please Wait", () => OnStoreFailed ("store loading timed out"));
				} else {
					LoadingManager.instance.startLoading (20f, "Please Wait", () => OnStoreFailed ("store loading timed out"));
				}
					
				// The completion callback is empty; readiness arrives through parse, which the
				// service calls from its response handler.
				coinStoreService.LoadDailySale (player, () => { });			
			}						
		}

		/// <summary>
		/// The store is marked displayable before anything opens, so the flag holds even when no
		/// request is pending.
		/// </summary>
		void OnStoreReady(){
			canStoreBeDsiplayed = true;
			if (waitingForStoreReady) {
				waitingForStoreReady = false;
				storeOpenRequest.onCoinStoreResponse.Invoke(openCoinStore(storeOpenRequest.resourceRequestTag,storeOpenRequest.parent,storeOpenRequest.storeCurrentType));
				LoadingManager.instance.stopLoading();
				storeOpenRequest = null;
			}
		}

		/// <summary>
		/// Analytics get the failure only while the store has never been displayable. The alert
		/// shows only when a request is waiting, and that request is then dropped.
		/// </summary>
		void OnStoreFailed(string Message){
			if (!canStoreBeDsiplayed) {
				var parameters = new Dictionary<string,string>{{"Message",Message}};
				AnalyticsManager.sharedManager().reportEventWithStandardParameters ("STORE_RELATED_ERROR",parameters);
			}
			
			if (waitingForStoreReady) {
				waitingForStoreReady = false;

				DialogManager.sharedManager().displayAlert("connect to internet","Please Connect To Internet\nAnd Try Again","OK",storeOpenRequest.resourceRequestTag);
				LoadingManager.instance.stopLoading();
				storeOpenRequest = null;
			}
		}

		/// <summary>
		/// Chooses the screen class from storeType. Horizontal and one-click screens take the two
		/// loaded textures, while combined and extended screens take the option dictionary.
		/// </summary>
		ICoinStoreScreen openCoinStore(string resourceRequestTag, GameObject parent, StoreCurrencyType storeCurrentType){
			ICoinStoreScreen screen = null;
			if (string.Equals(storeType, REGULAR_STORE_TYPE_STRING )){
				screen = CoinStoreScreen.Create (resourceRequestTag,parent);
			} else if (string.Equals(storeType, HORIZONTAL_OFFERS_STORE_TYPE_STRING )){
				screen = HorizontalOffersCoinStoreScreen.Create (resourceRequestTag,parent,textures[0],textures[1]);						
			} else if (string.Equals(storeType, ONE_CLICK_STORE_TYPE_STRING )){
				screen = OneClickCoinStoreScreen.Create (resourceRequestTag,parent,textures[0],textures[1]);			
			}
			else if (string.Equals(storeType, COMBINED_STORE_TYPE_STRING ) || string.Equals(storeType, HORIZONTAL_OFFERS_STORE_EXTENDED_TYPE_STRING) ){
				screen = CombinedCoinStore.Create (resourceRequestTag,displayOptionsDictionary,storeCurrentType);
			}

			AnalyticsManager.sharedManager().reportEvent ("Opened Coin Store",null);									

			// Billing handlers are added on each open and removed in the close handler, which
			// keeps one subscription per open screen.
			BillingManager.sharedManager ().OnPurchasedCancelled += OnCoinStorePurchasedCancelled;
			BillingManager.sharedManager ().OnPurchaseOccured += onStorePurchase;
			boughtInCoinStore = false;

			// On close, the no-purchase promotion shows first when nothing was bought, then the
			// general close promotion, and then the billing handlers are detached.
			screen.onCoinStoreClosed += delegate {
				if (!boughtInCoinStore) {
					AdManager.instance.showPromotion (AdManager.STORE_CLOSED_WITHOUT_BUYING_PLACEMENT);
				}

				isCoinStoreOpen = false;
				AdManager.instance.showPromotion (AdManager.STORE_CLOSED_PLACEMENT);

				if(BillingManager.sharedManager()!=null){
					BillingManager.sharedManager().OnPurchasedCancelled -= OnCoinStorePurchasedCancelled;
					BillingManager.sharedManager().OnPurchaseOccured -= onStorePurchase;
				}
			};
			isCoinStoreOpen = true;

			return screen;
		}
		

		/// <summary>
		/// Starts a fresh service load, which also calls parse, and passes back the sale image URL;
		/// that URL stays null until some response carries saleImage.
		/// </summary>
		public void getDailySale(System.Action<string> OnSalePromoImageURL){
			coinStoreService.LoadDailySale(player,delegate{
				OnSalePromoImageURL(coinStoreService.salePromoImageURL);
			});
		}

		public List<CoinPackData> getCoinPacks(){		 
			return coinStoreService.coinPacks;		
		}

		/// <summary>
		/// Both pools are searched because premium packs share the coinpack1 to coinpack5 ids, so
		/// itemId coinpack3 discounts both the coin pack and the premium pack. The premium lookup
		/// searches premiumCoinPacks, whose tags LoadDailySale may have replaced with server ids.
		/// </summary>
		public void ApplyDiscount(string itemId, string discountId,int coinDiscountPercent,int diamondDiscountPercent){
			CoinPackData availableCoinPack =coinStoreService.getAvailableCoinPackById (itemId);
			CoinPackData availablePremiumPack = coinStoreService.getAvailablePremiumPackById (itemId);
			bool findPack = false;
			if (availableCoinPack != null) {
				availableCoinPack.ApplyDiscount (discountId,coinDiscountPercent,diamondDiscountPercent);
				findPack = true;
			}

			if (availablePremiumPack != null) {
				availablePremiumPack.ApplyDiscount (discountId,coinDiscountPercent,diamondDiscountPercent);
				findPack = true;
			} 
		
			if (!findPack) { LogManager.sharedManager.LogError ("CoinStoreManager::could not apply discount, could not find pack by item id:" + itemId); }	
		}


		public string getDefaultCoinPack(){
			return coinStoreService.defaultCoinPack;
		}

		public List<CoinPackData> getPremiumCoinPacks(){
			return coinStoreService.premiumCoinPacks;
		}

		/// <summary>
		/// Static, so it does not need the singleton. It counts the event, reports PURCHASE with
		/// the pack totals and discount id, and then validates the receipt; revenue is forwarded
		/// only for a valid purchase.
		/// </summary>
		public static void ReportPurchase(Player player, CoinPackData pack,string reciept, string source, string placement,string saleId ){
			player.increaseEventCounter ();		

			var parameters = new Dictionary<string,string>{
				{"packID",pack.coinPackTag},
				{"coins",pack.totalCoins.ToString()},{"dollars",pack.dollars.ToString()},
				{"premiumCoins",pack.totalDiamonds.ToString()},{"discountId",pack.discountId},
				{"reciept",reciept},{"source",source},{"placement",placement},{"saleId",saleId}
			};	
			AnalyticsManager.sharedManager().reportEventWithStandardParameters ("PURCHASE",parameters);

			PurchaseValidator.validatePurchase (player,pack,reciept,() => {			
				AnalyticsManager.sharedManager().reportEvent ("valid purchase",null);			
				// AppsFlyer gets pack.dollars in USD only when a dev key is configured.
				if (!string.IsNullOrEmpty(GameConfig.data.APPSFLYER_DEV_KEY)) {
					AppsFlyer.setCurrencyCode ("USD");
					Dictionary<string, string> appFlyerParameters = new Dictionary<string, string>(); 
					appFlyerParameters.Add("af_revenue", pack.dollars.ToString());
					appFlyerParameters.Add("af_currency", "USD");
					AppsFlyer.trackRichEvent ("af_purchase", appFlyerParameters);
				}			
			},() => {			
				AnalyticsManager.sharedManager().reportEvent ("invalid purchase",null);						
			});				
		}



			
		/// <summary>
		/// Needs string backgroundImage and selector and an object displayOptions, plus
		/// premiumbackgroundImage when hasPremiumCoins is true. Otherwise it logs, and this call
		/// never makes the store ready.
		/// </summary>
		void parseCombinedStoreJSON(JSONObject storeData, bool hasPremiumCoins=true){
			bool dataHasExpectedFields = JSONObjectExtensions.hasFieldOfType (storeData, "backgroundImage", JSONObject.Type.STRING) 
							&& JSONObjectExtensions.hasFieldOfType (storeData, "selector", JSONObject.Type.STRING) 
							&& JSONObjectExtensions.hasFieldOfType (storeData, "displayOptions", JSONObject.Type.OBJECT);
			if (hasPremiumCoins) {
				dataHasExpectedFields = dataHasExpectedFields && JSONObjectExtensions.hasFieldOfType (storeData, "premiumbackgroundImage", JSONObject.Type.STRING);	
			}
					
			if (dataHasExpectedFields) {
				string bgUrl = storeData.GetField ("backgroundImage").str;
				string selectorUrl = storeData.GetField ("selector").str;
				// Maps each URL back to its option name so the loaded textures can be keyed by
				// name. Dictionary.Add throws if two entries share a URL, for example a selector
				// equal to the background URL.
				Dictionary<string, string> displayOptionURLlookup = new Dictionary<string, string>(); 

				List<string> urlsToLoad = new List<string> ();
				List<string> displayOption = storeData.GetField ("displayOptions").keys;
				foreach(string s in displayOption){				
					string v = storeData.GetField ("displayOptions").GetField(s).str;
					urlsToLoad.Add (v);
					displayOptionURLlookup.Add (v, s);
				}
				urlsToLoad.Add (bgUrl);
				displayOptionURLlookup.Add (bgUrl,"backgroundImage");
				urlsToLoad.Add (selectorUrl);
				displayOptionURLlookup.Add (selectorUrl, "selector");

				if (hasPremiumCoins) {
					string premiumBgUrl = storeData.GetField ("premiumbackgroundImage").str;
					urlsToLoad.Add (premiumBgUrl);
					displayOptionURLlookup.Add (premiumBgUrl, "premiumbackgroundImage");
				}
				CachingManager.instance.LoadImagesFromCacheOrWeb (urlsToLoad.ToArray (), this, 
					(CachingManager.TextureRequest[] TextureRequests, object sender) => {		
						// Only results whose sender is this manager are handled.
						if (sender == this) {						
							displayOptionsDictionary = new Dictionary<string, Texture2D> ();
							foreach(CachingManager.TextureRequest t in TextureRequests){
								displayOptionsDictionary.Add(displayOptionURLlookup[t.url],t.texture);
							}
							OnStoreReady ();
						}
					}, (object sender) => {		
						// The failure is passed to OnStoreFailed whatever the sender, while the
						// log line is written only for this manager's request.
						OnStoreFailed("failed downloading store images for combined store");
						if (sender == this) {						
							Debug.LogError ("Could not load images for store");
						}
					});												
			} else {
				Debug.LogError ("Store is missing image addresses");
			}
		}

		void parseHorizontalOffersStoreJSON(JSONObject storeData){		
			bool dataHasExpectedFields = JSONObjectExtensions.hasFieldOfType (storeData, "backgroundImage", JSONObject.Type.STRING) 
				&& JSONObjectExtensions.hasFieldOfType (storeData, "selectionBar", JSONObject.Type.STRING);
			// The array is replaced before the field check, so a response missing these fields
			// still discards earlier textures.
			const int numberOfTexturesToLoad = 2;
			textures = new Texture2D[numberOfTexturesToLoad];

			if (dataHasExpectedFields) {
				string bgUrl = storeData.GetField ("backgroundImage").str;
				string selectionBar = storeData.GetField ("selectionBar").str;
				Dictionary<string, string> displayOptionURLlookup = new Dictionary<string, string>(); 
				List<string> urlsToLoad = new List<string>();

				urlsToLoad.Add(bgUrl);
				displayOptionURLlookup.Add (bgUrl,"backgroundImage");
				urlsToLoad.Add(selectionBar);
				displayOptionURLlookup.Add (selectionBar,"selectionBar");

				CachingManager.instance.LoadImagesFromCacheOrWeb (urlsToLoad.ToArray(),this, 
					(CachingManager.TextureRequest[] TextureRequests, object sender) => {		
						if (sender == this) {						
							displayOptionsDictionary = new Dictionary<string, Texture2D> ();
							foreach(CachingManager.TextureRequest t in TextureRequests){
								displayOptionsDictionary.Add(displayOptionURLlookup[t.url],t.texture);
							}	
							// Writes through the singleton instance rather than this, so the
							// textures land on the object that openCoinStore reads via instance.
							instance.textures[0] = displayOptionsDictionary["backgroundImage"];
							instance.textures[1] = displayOptionsDictionary["selectionBar"];
							OnStoreReady ();
						}
					}, (object sender) => {		
						OnStoreFailed("failed downloading store images for horizontal store");
						if (sender == this) {						
							Debug.LogError ("Could not load images for store");
						}
					});
			} else {
				Debug.LogError ("Store is missing image addresses");
			}
		}

		void parseOneClickCoinStoreJSON(JSONObject storeData){
			if (JSONObjectExtensions.hasFieldOfType(storeData,"backgroundImage",JSONObject.Type.STRING) && 
				JSONObjectExtensions.hasFieldOfType(storeData,"coinsImage",JSONObject.Type.STRING)	 ) {

				// One countdown is shared by both callbacks: it starts at 2, the second image to
				// arrive brings it to 0, and that callback calls OnStoreReady.
				int numberOfTexturesToLoad = 2;
				textures = new Texture2D[numberOfTexturesToLoad];
				string bgUrl = storeData.GetField ("backgroundImage").str;
				string coinIconUrl = storeData.GetField ("coinsImage").str;

				CachingManager.instance.LoadImageFromCacheOrWeb (bgUrl,this,
					(Texture2D texture,object sender)=>{
					instance.textures[0] = texture;

					numberOfTexturesToLoad--;
					if (numberOfTexturesToLoad == 0){OnStoreReady();}
				});

				CachingManager.instance.LoadImageFromCacheOrWeb (coinIconUrl,this,
					(Texture2D texture,object sender)=>{
					instance.textures[1] = texture;

					numberOfTexturesToLoad--;
					if (numberOfTexturesToLoad == 0){OnStoreReady();}
				});

			} else {
				LogManager.instance.LogError ("horizontalOffers store should have background image and selection bar");
			}
		}

		/// <summary>
		/// Reset in openCoinStore and set by the purchase event; the close handler reads it to
		/// decide on the no-purchase promotion.
		/// </summary>
		bool boughtInCoinStore = false;

		/// <summary>
		/// Subscribed only while a store screen is open.
		/// </summary>
		public void OnCoinStorePurchasedCancelled(){		
			AdManager.instance.showPromotion (AdManager.PURCHASE_CANCELLED_PLACEMENT);
		}

		public void onStorePurchase(){		
			boughtInCoinStore = true;
		}

	}
}
