/*
 * Holds per-app settings edited on a Unity component and exposes them through IGameConfig via the
 * static data accessor. Awake registers this instance as that accessor's value, clamps the
 * starting balance, and copies the Android ad and analytics keys into the private-set properties.
 * It also fills placement-keyed ad dictionaries from the Android lists and the audience list,
 * starts an analytics session, and indexes asset bundles and stage requirements by name. Most
 * other members pass serialized fields through. The lookup methods return empty strings or null
 * for unknown keys and depend on dictionaries that Awake creates.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia
{
	public class GameConfig : MonoBehaviour, IGameConfig
	{
		/// <summary>
		/// Keyed by AssetBundleConfiguration.name and built in Awake; a repeated name makes
		/// Dictionary.Add throw.
		/// </summary>
		private Dictionary<string, AssetBundleConfiguration> stageConfigurationsDictionary;
		/// <summary>
		/// Keyed by StageRequirements.stageName and built in Awake under the same duplicate rule.
		/// </summary>
		private Dictionary<string, StageRequirements> stageRequrementsDictionary;

		/// <summary>
		/// Private and without SerializeField, so Unity does not serialize it and the value is
		/// fixed in code; it reaches callers through app_version and APP_VERSION.
		/// </summary>
		private string UNIVERSAL_APP_VERSION = "1.594";
		/// <summary>
		/// APPLOVIN_SDK_KEY returns this field directly, and Awake copies the next field into
		/// APPSFLYER_DEV_KEY, so neither key varies by platform.
		/// </summary>
		private string UNIVERSAL_APPLOVIN_SDK_KEY = "YOUR_APPLOVIN_SDK_KEY";
		private string UNIVERSAL_APPSFLYER_SDK_KEY = "YOUR_APPSFLYER_DEV_KEY";

		[Tooltip ("ID of the app when built, will get appended as com.lanvirel.<appid>")]
		public string app_id;
		[Tooltip("The text displayed under the icon on mobile devcies")]
		public string app_name;
		[Tooltip ("A path within the project specifing where to get splash screens and icons")]
		public string content_path;

		public string appsFlyer_android_googlePlay_link;
		public string appsFlyer_ios_appStore_link;
		public string appsFlyer_amazon_store_link;

		/// <summary>
		/// Hidden from the inspector; LIFESTREET_TAG_SITE reads it, while the other LIFESTREET_
		/// properties read buildConfig.webGLConfig instead.
		/// </summary>
		[HideInInspector]
		public LifestreetConfiguration lifestreetConfiguration = new LifestreetConfiguration();
		[HideInInspector]
		public string fb_like_link;

		[Tooltip ("A public key given by google play, used to make purchases")]
		public string android_public_key;
		[Tooltip ("The iOS app number from the app store, used to make purchases")]
		public string ios_sku;
		[Tooltip ("An app id given by facebook, used to contact facebook")]
		public string facebook_app_id;
		public string amazon_flurry_api_key;
		public string android_flurry_api_key;
		public string ios_flurry_api_key;
		public string amazon_chartboost_app_id;
		public string amazon_chartboost_app_signature;
		public string android_chartboost_app_id;
		public string android_chartboost_app_signature;
		public string ios_chartboost_app_id;
		public string ios_chartboost_app_signature;
		public string ios_appsflyer_app_id;
		public string android_unity_ads_game_id;
		public string ios_unity_ads_game_id;
		public string one_signal_app_id;
		public string one_signal_google_project_id;
		public string adColonyAndroidAppId;
		public string adColonyIOSAppId;

		public bool useExperimentalAdmobMediation;
		public string experimentalAdmobMediationAdID;

		public List<AdMobPlacementConfiguration> android_admob_configuration;
		public List<AdMobPlacementConfiguration> ios_admob_configuration;

		public List<AdColonyPlacementConfiguration> androidAdcolonyConfiguration;
		public List<AdColonyPlacementConfiguration> amazonAdcolonyConfiguration;
		public List<AdColonyPlacementConfiguration> iOSAdcolonyConfiguration;

		public List<FBAudiencePlacementConfiguration> FBAudience_configuartion;
		

		public string vungleAndroidAppId;
		public string vungleIOSAppId;
		public string google_analytics_id;
		public bool hasLobby;
		public int appHourlyCollectValue = 500;
		public int appHourlyCollectRiseValue = 20;
		public bool hasFeaturedMachineFromServer;
		public bool hasMachineFirstTimeExperience;
		[Tooltip("Should we add collect component to the app")]
		public bool hasCollectComponent = true;
		[Tooltip("Does app have a progressive collect with a bonus at the end")]
		public bool hasCollectComponentBonus;
		public bool collectComponentBonusIsMultiplier;
		public float collectComponentBonusMultiplier = 2f;
		[Tooltip("For X collects the X collect will be the actual bonus")]
		public int numberOfCollectsRequiredForBonus = 5;
		[Tooltip("Should we add collect component to the coinstore screen in this app")]
		public bool hasCoinStoreCollectComponent;
		public float collectHourDuration;
		public float collectCoinStoreHourDuration;
		[Tooltip ("A folder used to pull shared assets into resources before pulling from root Content")]
		public string sharedPrefabsFolder = string.Empty;
		public bool isPortrait;

		public List<AssetBundleConfiguration> AssetBundles;
		public List<StageRequirements> stageRequirements;

		public BuildConfig buildConfig = new BuildConfig();
		public BillingConfig billingConfig = new BillingConfig();

		public bool disableAdsToNewPlayer;
		[Tooltip("Starting coins balance given to the player")]
		public int startingBalance = 1000;
		[Tooltip("Starting premium balance (gems) given to the player")]
		public int startingPremiumBalance = 0;
		/// <summary>
		/// The private serialized toggles below are editable in the inspector but readable by code
		/// only through their HAS_ properties.
		/// </summary>
		[SerializeField]
		private bool hasInboxService;

		[SerializeField]
		private bool hasForgotToCollectNotification;

		[SerializeField]
		private bool hasCoinStoreConnectingScreen;
		[SerializeField]
		private bool hasCoinStorePurchaseSuccessfulScreen;

		public int facebookConnectRewardLevelMultiplier = 500;
		/// <summary>
		/// Cached by getVendorIdentifier and shared across instances because it is static.
		/// </summary>
		private static string vendorID = null;

		[SerializeField]
		private bool _hasStageLoader;

		[SerializeField]
		private int _numberOfPacks = 6;

		/// <summary>
		/// Read through MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING, which replaces zero or
		/// negative values with 1.
		/// </summary>
		[SerializeField]
		private float multiplyBaseScoreNeededForLevelingBy;
		[SerializeField]
		private bool _useVegasCasinoLevelCalculations = false;
		
		public string APP_VERSION {
			get {
				return app_version;
			}
		}

		public string APPLOVIN_SDK_KEY {
			get {
				return UNIVERSAL_APPLOVIN_SDK_KEY;
			}
		}
		
		public string APP_ID {
			get {
				return app_id;
			}
		}
		
		public string FB_APP_ID {
			get {
				return facebook_app_id;
			}
		}
		
		/// <summary>
		/// FLURRY_API_KEY, CB_APP_ID, CB_APP_SIGNATURE, APPSFLYER_DEV_KEY and UNITY_ADS_GAME_ID
		/// have private setters and stay null until Awake assigns them.
		/// </summary>
		public string FLURRY_API_KEY {
			get;
			private set;
		}
		
		public string CB_APP_ID {
			get;
			private set;
		}
		
		public string CB_APP_SIGNATURE {
			get;
			private set;
		}
		
		public string APPSFLYER_DEV_KEY {
			get;
			private set;
		}
		
		public string APP_NAME {
			get {
				return app_name;
			}
		}
		
		public string APPSFLYER_iOS_APP_ID {
			get {
				return ios_appsflyer_app_id;
			}
		}
		
		public string UNITY_ADS_GAME_ID {
			get;
			private set;
		}
		
		public string ONE_SIGNAL_APP_ID {
			get {
				return one_signal_app_id;
			}
		}
		
		public string ONE_SIGNAL_GOOGLE_PROJECT_NUMBER {
			get {
				return one_signal_google_project_id;
			}
		}

		public string ADMOB_AD_UNIT_ID{
			get;
			private set;
		}

		public bool USE_EXPERIMENTAL_ADMOB_MEDIATION {
			get {
				return useExperimentalAdmobMediation;
			}
		}

		public string EXPERIMENTAL_ADMOB_MEDIATION_AD_ID {
			get {
				return experimentalAdmobMediationAdID;
			}
		}
		
		/// <summary>
		/// Returns the Android AdColony id on every platform.
		/// </summary>
		public string AD_COLONY_APP_ID {
			get {
				return adColonyAndroidAppId;
			}
		}

		/// <summary>
		/// Filled in Awake from android_admob_configuration only, keyed by placement.
		/// </summary>
		public Dictionary<string, AdMobPlacementConfiguration> ADMOB_CONFIGURATION{
			get;
			private set;
		}

		public Dictionary<string, FBAudiencePlacementConfiguration> FBAUDIENCE_CONFIGURATION{
			get;
			private set;
		}

		public Dictionary<string, AdColonyPlacementConfiguration> ADCOLONY_CONFIGURATION{
			get;
			private set;
		}
		
		public string VUNGLE_ANDROID_APP_ID {
			get {
				return vungleAndroidAppId;
			}
		}
		
		public string VUNGLE_IOS_APP_ID {
			get {
				return vungleIOSAppId;
			}
		}
		
		public string GOOGLE_ANALYTICS_ID {
			get {
				return google_analytics_id;
			}
		}
		
		public bool HAS_LOBBY {
			get {
				return hasLobby;
			}
		}
		
		public bool HAS_COLLECT_COMPONENT {
			get {
				return hasCollectComponent;
			}
		}

		public bool HAS_COIN_STORE_COLLECT_COMPONENT {
			get {
				return hasCoinStoreCollectComponent;
			}
		}
		
		public bool HAS_COLLECT_COMPONENT_BONUS {
			get {
				return hasCollectComponentBonus;
			}
		}

		public bool COLLECT_COMPONENT_BONUS_IS_MULTIPLIER{
			get {
				return collectComponentBonusIsMultiplier;
			}
		}

		public float COLLECT_COMPONENT_BONUS_MULTIPLIER{
			get {
				return collectComponentBonusMultiplier;
			}
		}

		public int NUM_OF_COLLECT_REQUIRED_FOR_BONUS{
			get {
				return numberOfCollectsRequiredForBonus;
			}
		}

		public bool HAS_FEATURED_MACHINE_FROM_SERVER{
			get {
				return hasFeaturedMachineFromServer;
			}
		}

		public bool HAS_MACHINE_FIRST_TIME_EXPERIENCE{
			get {
				return hasMachineFirstTimeExperience;
			}
		}

		public float collectHoursDuration {
			get {
				return collectHourDuration;
			}
		}

		public float collectCoinStoreHoursDuration {
			get {
				return collectCoinStoreHourDuration;
			}
		}

		public bool useVegasCasinoLevelCalculations {
			get {
				return _useVegasCasinoLevelCalculations;
			}
		}

		public int AppHourlyCollectValue {
			get {
				return appHourlyCollectValue;
			}
		}
		
		public int AppHourlyCollectRiseValue {
			get {
				return appHourlyCollectRiseValue;
			}
		}
		
		/// <summary>
		/// Name of the first entry in AssetBundles; an empty list makes the indexer throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public string FIRST_STAGE {
			get {
				return AssetBundles [0].name;
			} 
		}

		public bool IS_PORTRAIT{
			get{
				return isPortrait;
			}
		}

		public List<AssetBundleConfiguration> ASSET_BUNDLE_CONFIGURATIONS{
			get {
				return AssetBundles;
			}
		}

		public List<StageRequirements> STAGES_REQUIREMENTS{
			get {
				return stageRequirements;
			}
		}
		
		/// <summary>
		/// For example, 0 or -2 gives 1, and 1.5 gives 1.5.
		/// </summary>
		public float MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING{
			get {
				if(multiplyBaseScoreNeededForLevelingBy <= 0){
					return 1f;
				}
				return multiplyBaseScoreNeededForLevelingBy;
			}
		}

		public int STARTING_BALANCE{
			get {
				return startingBalance;
			}
		}

		public int STARTING_PREMIUM_BALANCE{
			get {
				return startingPremiumBalance;
			}
		}
		
		public bool DISABLE_ADS_TO_NEW_PLAYER{
			get {
				return disableAdsToNewPlayer;
			}
		}

		public int FACEBOOK_CONNECT_REWARD_LEVEL_MULTIPLIER{
			get {
				return facebookConnectRewardLevelMultiplier;
			}
		}

		public bool HAS_COIN_STORE_CONNECTING_SCREEN {
			get {
				return hasCoinStoreConnectingScreen;
			}
		}
		
		public bool HAS_COIN_STORE_PURCHASE_SUCCESSFUL_SCREEN {
			get {
				return hasCoinStorePurchaseSuccessfulScreen;
			}
		}

		private static string advertisingID = null;
		
		/// <summary>
		/// Looks the stage up as an asset bundle name first. If none matches, it falls back to the
		/// bundle named by the stage's first required asset bundle. For example, a stage B
		/// requiring A and C returns A's configuration. Returns null when neither lookup matches or
		/// the requirement list is empty.
		/// </summary>
		public AssetBundleConfiguration getStageConfiguration (string stageName)
		{
			AssetBundleConfiguration service = stageConfigurationsDictionary.ContainsKey (stageName)? stageConfigurationsDictionary[stageName] : null;
			
			if(service == null){
				StageRequirements requirements = getStageRequirements(stageName);
				if(requirements != null && requirements.requiredAssetBundles.Count > 0){
					service = stageConfigurationsDictionary.ContainsKey(requirements.requiredAssetBundles[0])? stageConfigurationsDictionary[requirements.requiredAssetBundles[0]] : null;
				}
			}
			
			return service;
		}

		/// <summary>
		/// Returns null for unknown stages; called before Awake, the dictionary is still null and
		/// the lookup throws.
		/// </summary>
		public StageRequirements getStageRequirements (string stageName)
		{
			if(stageRequrementsDictionary.ContainsKey(stageName)){
				return stageRequrementsDictionary[stageName];
			}
			
			return null;
		}

		/// <summary>
		/// Entries with a null or empty placement are skipped. A repeated placement makes
		/// Dictionary.Add throw, which stops Awake at that point; the two builders below follow the
		/// same rules.
		/// </summary>
		private void buildAdMobConfiguration(List<AdMobPlacementConfiguration> admobConfiguration){

			foreach(AdMobPlacementConfiguration adMobCongigFitTestees in admobConfiguration){
				if(!string.IsNullOrEmpty(adMobCongigFitTestees.placement)){
					ADMOB_CONFIGURATION .Add (adMobCongigFitTestees.placement, adMobCongigFitTestees);
				}
			}
		}

		private void BuildFBAudienceConfiguration(List<FBAudiencePlacementConfiguration> fbAudienceConfiguration){
			
			foreach(FBAudiencePlacementConfiguration adMobCongigFitTestees in fbAudienceConfiguration){
				if(!string.IsNullOrEmpty(adMobCongigFitTestees.placement)){
					FBAUDIENCE_CONFIGURATION .Add (adMobCongigFitTestees.placement, adMobCongigFitTestees);
				}
			}		
		}

		private void BuildAdColonyConfiguration(List<AdColonyPlacementConfiguration> adColonyConfiguration){
			foreach(AdColonyPlacementConfiguration adMobCongigFitTestees in adColonyConfiguration){
				if(!string.IsNullOrEmpty(adMobCongigFitTestees.placement)){
					ADCOLONY_CONFIGURATION .Add (adMobCongigFitTestees.placement, adMobCongigFitTestees);
				}
			}		
		}

		/// <summary>
		/// Returns string.Empty rather than null for an unknown placement, as do the audience and
		/// AdColony lookups below.
		/// </summary>
		public string getAdMobAdUnitId(string placement)
		{
			string adUnitId = string.Empty;
			if (ADMOB_CONFIGURATION.ContainsKey (placement))
				{
				AdMobPlacementConfiguration adConfig = ADMOB_CONFIGURATION [placement];
				adUnitId = adConfig.adUnitId;
			}

			return adUnitId;
		}

		public string getFBAudiencePlacementID(string placement)
		{
			string adPlacementID = string.Empty;
			if (FBAUDIENCE_CONFIGURATION.ContainsKey (placement))
			{
				FBAudiencePlacementConfiguration adConfig = FBAUDIENCE_CONFIGURATION [placement];
				adPlacementID = adConfig.adPlacementId;
			}
			
			return adPlacementID;
		}

		public string getAdColonyPlacementID(string placement)
		{
			string adPlacementID = string.Empty;
			if (ADCOLONY_CONFIGURATION.ContainsKey (placement))
			{
				AdColonyPlacementConfiguration adConfig = ADCOLONY_CONFIGURATION [placement];
				adPlacementID = adConfig.adPlacementId;
			}
			
			return adPlacementID;
		}

		/// <summary>
		/// With Vegas level calculations the reward is a flat 10000; otherwise it is the multiplier
		/// times the player's level, for example 500 times level 7 gives 3500.
		/// </summary>
		public int getFBConnectRewardForPlayer(Player Player){
			if(useVegasCasinoLevelCalculations){
				return 10000;
			}
			return FACEBOOK_CONNECT_REWARD_LEVEL_MULTIPLIER * Player.getLevel ();
		}

		/// <summary>
		/// These LIFESTREET_ properties follow buildConfig.webGLConfig.lifestreetConfigurations, so
		/// buildConfig and its nested objects must be non-null when they are read.
		/// </summary>
		public bool HAS_LIFESTREET_INTEGRATION
		{
			get{ return this.buildConfig.webGLConfig.lifestreetConfigurations.useLifestreetAdIntegration;}
		}

		public string LIFESTREET_TAG_KEY
		{
			get{ return this.buildConfig.webGLConfig.lifestreetConfigurations.lifestreetTagKey;}
		}

		public string LIFESTREET_TAG_SLOT
		{
			get{ return this.buildConfig.webGLConfig.lifestreetConfigurations.lifestreetTagSlot;}
		}

		public string LIFESTREET_TAG_SITE
		{
			get{ return lifestreetConfiguration.lifestreetTagSite;}
		}

		public bool HAS_LIFESTREET_TRACKER
		{
			get{ return this.buildConfig.webGLConfig.lifestreetConfigurations.useLifestreetTracker;}
		}

		public string LIFESTREET_TRACKER_URL_APPSTART
		{
			get{ return this.buildConfig.webGLConfig.lifestreetConfigurations.lifestreetTrackerURL_APPSTART;}
		}

		public string LIFESTREET_TRACKER_URL_PURCHASE
		{
			get{ return this.buildConfig.webGLConfig.lifestreetConfigurations.lifestreetTrackerURL_PURCHASE;}
		}
		
		public bool HAS_INBOX_SERVICE {
			get {
				return hasInboxService;
			}
		}

		public bool HAS_FORGOT_TO_COLLECT_NOTIFICATION {
			get {
				return hasForgotToCollectNotification;
			}
		}

		public string app_version {
			get {
				return this.UNIVERSAL_APP_VERSION;
			}
		}

		/// <summary>
		/// Clamped on every read without changing the serialized value; for example, 3 gives 6 and
		/// 40 gives 30.
		/// </summary>
		public int numberOfPacks {
			get {
				return Mathf.Clamp(_numberOfPacks, 6, 30);	
			}
		}

		public bool HAS_STAGE_LOADER{
			get {
				return _hasStageLoader;
			}
		}

		/// <summary>
		/// Awake assigns the last GameConfig to wake. The setter casts its value, so assigning any
		/// other IGameConfig implementation throws InvalidCastException.
		/// </summary>
		private static GameConfig instance;
		public static IGameConfig data {
			get {
				return instance;
			}

			set {
				instance = (GameConfig)value;
			}
		}

		/// <summary>
		/// Gathers the fixed ids and keys, then every non-empty AdMob unit id and AdColony
		/// placement id from all platform lists. Entries are not de-duplicated, and null or empty
		/// top-level fields are added as they are.
		/// </summary>
		public List<string> getUniqueIDS() {
			var uniqueIDS = new List<string> ();
			uniqueIDS.Add (app_id);
			uniqueIDS.Add (app_name);
			uniqueIDS.Add (android_public_key);
			uniqueIDS.Add (ios_sku);
			uniqueIDS.Add (facebook_app_id);
			uniqueIDS.Add (amazon_flurry_api_key);
			uniqueIDS.Add (android_flurry_api_key);
			uniqueIDS.Add (ios_flurry_api_key);
			uniqueIDS.Add (amazon_chartboost_app_id);
			uniqueIDS.Add (amazon_chartboost_app_signature);
			uniqueIDS.Add (android_chartboost_app_id);
			uniqueIDS.Add (android_chartboost_app_signature);
			uniqueIDS.Add (ios_chartboost_app_id);
			uniqueIDS.Add (ios_chartboost_app_signature);
			uniqueIDS.Add (android_unity_ads_game_id);
			uniqueIDS.Add (ios_unity_ads_game_id);
			uniqueIDS.Add (google_analytics_id);
            
			foreach (AdMobPlacementConfiguration adMobPlacementIds in android_admob_configuration) {
				if (!string.IsNullOrEmpty (adMobPlacementIds.adUnitId)) {
					uniqueIDS.Add (adMobPlacementIds.adUnitId);
				}
			}
			foreach (AdMobPlacementConfiguration adMobPlacementIds in ios_admob_configuration) {
				if (!string.IsNullOrEmpty (adMobPlacementIds.adUnitId)) {
					uniqueIDS.Add (adMobPlacementIds.adUnitId);
				}
			}
			foreach(AdColonyPlacementConfiguration adColonyConfiguration in androidAdcolonyConfiguration)
			{
				if (!string.IsNullOrEmpty (adColonyConfiguration.adPlacementId)) {
					uniqueIDS.Add (adColonyConfiguration.adPlacementId);
				}
			}
			foreach(AdColonyPlacementConfiguration adColonyConfiguration in iOSAdcolonyConfiguration)
			{
				if (!string.IsNullOrEmpty (adColonyConfiguration.adPlacementId)) {
					uniqueIDS.Add (adColonyConfiguration.adPlacementId);
				}
			}
			foreach(AdColonyPlacementConfiguration adColonyConfiguration in amazonAdcolonyConfiguration)
			{
				if (!string.IsNullOrEmpty (adColonyConfiguration.adPlacementId)) {
					uniqueIDS.Add (adColonyConfiguration.adPlacementId);
				}
			}
			return uniqueIDS;
		}

		/// <summary>
		/// Returns the cached id after the first success. The lookup goes through Android Java
		/// classes; any exception is caught, leaving the cache null, so the next call tries again.
		/// In that case this call still logs and returns null.
		/// </summary>
		public static string getAdvertisingIdentifier() {
			if(advertisingID != null){
				return advertisingID;
			}
			
			try {
				var clazz = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject activity = (clazz.GetStatic<AndroidJavaObject>("currentActivity"));
				AndroidJavaClass up = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
				AndroidJavaObject info = up.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", activity);
				advertisingID = info.Call<String>("getId").ToString();
			} catch {
			}
			
			LogManager.sharedManager.Log ("Id for Advertising is " + advertisingID);
			return advertisingID;
		}

		/// <summary>
		/// The first call stores string.Empty in the static cache, and later calls return that
		/// cached value.
		/// </summary>
		public static string getVendorIdentifier() {
			if(vendorID != null){
				return vendorID;
			}
			vendorID = string.Empty;
			
			return vendorID;
		}
		
		void Awake ()
		{
			// Registers this component as GameConfig.data before the rest of the setup runs.
			instance = this;

			// Forces the starting balance into 1000 to 10000, for example 500 becomes 1000;
			// startingPremiumBalance is not clamped.
			startingBalance = Mathf.Clamp(startingBalance, 1000, 10000);


			// Fresh dictionaries are created on each Awake before they are filled, so nothing from
			// an earlier instance carries over.
			ADMOB_CONFIGURATION = new Dictionary<string, AdMobPlacementConfiguration> ();
			FBAUDIENCE_CONFIGURATION = new Dictionary<string, FBAudiencePlacementConfiguration> ();
			ADCOLONY_CONFIGURATION = new Dictionary<string, AdColonyPlacementConfiguration> ();
			
			// The Android values are chosen here regardless of the build platform.
			CB_APP_ID = android_chartboost_app_id;
			CB_APP_SIGNATURE = android_chartboost_app_signature;
			FLURRY_API_KEY = android_flurry_api_key;
			APPSFLYER_DEV_KEY = UNIVERSAL_APPSFLYER_SDK_KEY;
			UNITY_ADS_GAME_ID = android_unity_ads_game_id;
			buildAdMobConfiguration (android_admob_configuration);
			BuildAdColonyConfiguration (androidAdcolonyConfiguration);
			BuildFBAudienceConfiguration (FBAudience_configuartion);
			
			AnalyticsManager.sharedManager ().startSession ();
			AnalyticsManager.sharedManager ().reportEvent ("App Started Loading", null);
			stageConfigurationsDictionary = new Dictionary<string, AssetBundleConfiguration>();
			// A repeated bundle name or stageName throws from Dictionary.Add and leaves the rest
			// of Awake undone.
			foreach(AssetBundleConfiguration config in ASSET_BUNDLE_CONFIGURATIONS)
			{
				stageConfigurationsDictionary.Add(config.name, config);
			}

			stageRequrementsDictionary = new Dictionary<string, StageRequirements>();
			foreach(StageRequirements config in stageRequirements)
			{
				stageRequrementsDictionary.Add(config.stageName, config);
			}
		}
	}
}
