/*
 * Runs as the app's root MonoBehaviour singleton. Start builds the Player, hands it to the
 * managers, picks and opens the first stage, creates the collect-bonus components and sets up ads,
 * analytics, Facebook and rating, then syncs player prefs from the server and starts a periodic
 * auto-save. Stages are swapped either by instantiating a prefab (optionally after downloading
 * asset bundles) or by loading a scene additively and swapping it in a coroutine; data queued with
 * setPendingStageData is consumed once by whichever path opens that stage. The hourly and
 * coin-store collect components report label changes through events and drive local notification
 * scheduling, which is refreshed after each collect, on pause and on a confirmed exit. Pause and
 * resume handle saving, session ids, notification cleanup and re-showing ads after at least five
 * minutes away.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Facebook.Unity;

namespace MelriRia
{
    /// <summary>
    /// Start assigns the static instance, so instance is null until this component's Start has run.
    /// </summary>
    public class AppEnvironment : MonoBehaviour
    {
        /// <summary>
        /// Strings passed to the OneSignal helper in Start, chosen from the player's notification
        /// flag.
        /// </summary>
        private const String ENABLED = "enabled";
        private const String DISABLED = "disabled";

        /// <summary>
        /// DateTime.MinValue marks never paused, which lets the first resume skip the time-away
        /// check in OnApplicationPause.
        /// </summary>
        private DateTime lastPauseTime = DateTime.MinValue;
        /// <summary>
        /// Set only in the FB.Init completion callback; a resume calls FB.ActivateApp only once
        /// this is true.
        /// </summary>
        private bool wasFacebookInitialized;

        /// <summary>
        /// Same Player object as m_Player, since both are assigned in one statement in Start; most
        /// methods use this field while LateUpdate uses m_Player.
        /// </summary>
        private Player player;
        /// <summary>
        /// Set by OnApplicationQuit and exposed through isClosing.
        /// </summary>
        private bool m_IsAppClosing = false;
        /// <summary>
        /// Created in Start; OnApplicationPause checks it for null, so resume handling tolerates it
        /// not existing yet.
        /// </summary>
        private SpecialGiftService specialGiftService;

        public bool isClosing { get { return m_IsAppClosing; } }
        /// <summary>
        /// Hourly collect component, created in Start only when HAS_COLLECT_COMPONENT is set,
        /// otherwise null.
        /// </summary>
        private CollectComponent collect;
        /// <summary>
        /// Coin-store collect component, created in Start only when
        /// HAS_COIN_STORE_COLLECT_COMPONENT is set, otherwise null.
        /// </summary>
        private CollectComponent coinStoreCollect;

        /// <summary>
        /// Created in Start only when HAS_FEATURED_MACHINE_FROM_SERVER is set, so it stays null
        /// otherwise.
        /// </summary>
        [HideInInspector]
        public FeaturedMachineManager featuredMachineManager { get; private set; }

        /// <summary>
        /// Stage now on screen; every replacement path stores its name in PreviousStageName and
        /// destroys its GameObject before pointing this at the new stage.
        /// </summary>
        private AbstractStage currentStage;
        /// <summary>
        /// One-shot data keyed by stage name, or by scene name for scene stages; entries are
        /// removed when read, so each queued item reaches only the next opening of that stage.
        /// </summary>
        private Dictionary<String, IStageData> m_PendingStageData = new Dictionary<String, IStageData>();

        /// <summary>
        /// Upserts: a second call for the same stage overwrites the earlier data instead of queuing
        /// both. Null data is ignored and leaves any existing entry in place.
        /// </summary>
        public void setPendingStageData(String stage, IStageData data)
        {
            if (data == null)
            {
                return;
            }
            if (m_PendingStageData.ContainsKey(stage))
            {
                m_PendingStageData[stage] = data;
            }
            else
            {
                m_PendingStageData.Add(stage, data);
            }
        }

        /// <summary>
        /// Consuming read: returns the queued data and removes it, or null when nothing is queued,
        /// so a later open of the same stage gets no data unless it is set again.
        /// </summary>
        private IStageData getPendingStageData(String stage)
        {
            if (m_PendingStageData.ContainsKey(stage))
            {
                IStageData data = m_PendingStageData[stage];
                m_PendingStageData.Remove(stage);
                return data;
            }
            return null;
        }

        /// <summary>
        /// Name of the most recently replaced stage; null until the first replacement.
        /// </summary>
        public String PreviousStageName
        {
            get;
            set;
        }

        /// <summary>
        /// Appended to the generic pool only for the first, non-generic notification scheduled in
        /// setAllCollectionNotifications.
        /// </summary>
        private List<String> o_TimeSpecificNotificationMessages = new List<String>()
        {
            "Your BONUS COINS are waiting! Get ‘em while they’re hot."
        };

        /// <summary>
        /// Pool for regular collect notification bodies; the chosen entry is passed to
        /// LocalizationManager.GetTextValue as a key before sending.
        /// </summary>
        private List<String> o_genericNotificationMessages = new List<string>()
        {
            "Your coins are waiting. Come and get them!", "Coins are waiting. Collect now!", "Your BONUS COINS are waiting! Get ‘em while they’re hot.",
            "Your bonus coins are waiting! Don’t miss out!",
            "Know what time it is? BONUS TIME! Don’t miss out!",
            "Tick tock, don’t have a shock… But you’re ready for another BONUS. Get it now!",
            "Collect your free coins now.",
            "Collect your bonus coins now!",
            "Your BONUS coins are waiting. Act now!",
        };

        /// <summary>
        /// Headers for regular collect notifications, one picked at random for each notification
        /// scheduled.
        /// </summary>
        private String[] o_notificationHeaders = {"Your bonus is ready!", "READY FOR A BONUS?", "BOOST YOUR BALANCE.", "BONUS TIME!", "Take a bonus break.", "KACHING","Psst…"};

        /// <summary>
        /// Coin-store header and body are picked independently, so any header can pair with any
        /// body.
        /// </summary>
        private String[] o_notificationHeadersCoinStore = { "IT’S BONUS TIME", "CRAZY FOR COINS?" };
        private String[] o_notificationBodyCoinStore = { "PICK UP YOUR DAILY STORE BONUS NOW! GET COINS", "COME AND GET YOUR DAILY STORE BONUS. CLAIM COINS" };

        /// <summary>
        /// Raised with the component's label and availability, forwarded only when the matching
        /// feature flag is set.
        /// </summary>
        public event System.Action<String, bool> onCollectChange;
        public event System.Action<String, bool> onCoinStoreCollectChange;
        /// <summary>
        /// When nobody subscribes, openSpecialGiftScreen credits the gift's coins and levels
        /// directly instead.
        /// </summary>
        public event System.Action<SpecialGift> onSpecialGift;
        /// <summary>
        /// Raised after a successful server sync has reloaded the player, so subscribers can
        /// refresh values read earlier.
        /// </summary>
        public event Action onSyncedFromServer;

        private static AppEnvironment _instance;


        public static AppEnvironment instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Uses Unity's overloaded == on UnityEngine.Object, so this is true both before Start
        /// assigns the instance and after the component has been destroyed.
        /// </summary>
        public static bool wasDestroyed
        {
            get
            {
                if (_instance == null)
                {
                    return true;
                }
                return false;
            }
        }

        void OnApplicationQuit()
        {
            m_IsAppClosing = true;
        }

        /// <summary>
        /// Order matters: the Player must exist before any manager receives it, a stage already in
        /// the scene is adopted instead of loading FIRST_STAGE, and the collect components read
        /// their next dates from the player. Several calls here take callbacks, which may run after
        /// Start returns.
        /// </summary>
        void Start()
        {
            _instance = this;


            // Pinned at 60 here and again every frame in Update.
            Application.targetFrameRate = 60;
            // Keeps the device screen from dimming while the game runs.
            UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Lazy loading of the ScreenManager instance. Must be before json loading from resources.
            ScreenManager.sharedManager();

            //Setup Player
            m_Player = player = new Player();

            FacebookManager.instance.SetFacebookData(m_Player);
            AnalyticsManager.sharedManager().setPlayer(player);
            AssetBundleManager.instance.SetPlayer(player);

            if (GameConfig.data.HAS_FEATURED_MACHINE_FROM_SERVER)
            {
                featuredMachineManager = new FeaturedMachineManager();
            }

            AppSettingsManager.Init();
            AppSettingsManager.Instance.getModifiersFromServer(player);

            // Applies the player's saved music and effects volumes to the sound manager at launch.
            SoundManager.sharedManager().musicValueCoefficient = player.musicVolume;
			SoundManager.sharedManager().effectsValueCoefficient = player.soundEffectVolume;

            if (GameConfig.data.HAS_INBOX_SERVICE)
            {
                InboxService.instance.Setup(player);
            }

            //Check if the game is scene dependent
            GameObject stageObj = GameObject.Find("stage");
            // If the scene already holds an object named stage, its AbstractStage is adopted as
            // the current stage instead of instantiating FIRST_STAGE.
            bool needToStartStage = true;
            if (stageObj != null)
            {
                AbstractStage stageScript = stageObj.GetComponent<AbstractStage>();
                InitStageScript(stageScript, StageOpenTriggerType.OnApplicationLaunch);
                currentStage = stageScript;
                needToStartStage = false;
            }

            //Start game
            String firstStage = GameConfig.data.FIRST_STAGE;
            // First-time experience: when enabled, the player has not spun (score and level still
            // initial) and the pref flag is unset, the first machine bundle with version 0 becomes
            // the opening stage, forcing a stage load even if a scene stage was adopted above.
            bool didSeeFirstTimeExperience = PlayerPreferencesWriter.GetBool(PlayerPreferencesWriter.DID_SEE_FIRST_TIME_EXPERIENCE_KEY);
            if (GameConfig.data.HAS_MACHINE_FIRST_TIME_EXPERIENCE && !isPlayerPerformAnySpin() && !didSeeFirstTimeExperience)
            {
                foreach (AssetBundleConfiguration config in GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS)
                {
                    // Takes the first match in configuration order; with no match firstStage stays
                    // FIRST_STAGE and needToStartStage keeps its earlier value.
                    if (config.assetBundleType == AssetBundleType.Machine && config.version == 0)
                    {
                        firstStage = config.name;
                        needToStartStage = true;
                        break;
                    }
                }
            }

            if (needToStartStage)
            {
                // Synchronous load through ResourceManager.LoadPrefab, consuming any pending data
                // queued under firstStage.
                ReplaceStage(firstStage, StageOpenTriggerType.OnApplicationLaunch);
            }

            //Init Collect component
            if (GameConfig.data.HAS_COLLECT_COMPONENT)
            {
                // Parented under this object and seeded with the player's stored next-collect
                // date; its label changes flow back through OnCollectChange to onCollectChange
                // subscribers.
                GameObject collectObject = new GameObject("collectComponent");
                collect = (CollectComponent)collectObject.AddComponent(typeof(CollectComponent));
                collect.setComponentType(eCollectComponentType.REGULAR_COLLECT);
                collect.onCollectChange += new CollectComponent.CollectChange(OnCollectChange);
                collect.setNextCollectDate(player.getNextCollectDate());
                collect.transform.parent = this.transform;
            }

            //Add coin store collect bonus component
            if (GameConfig.data.HAS_COIN_STORE_COLLECT_COMPONENT)
            {
                // Same setup as the regular component but typed COIN_STORE_COLLECT, seeded from
                // the coin-store date and routed through OnCoinStoreCollectChange.
                GameObject collectObject = new GameObject("coinStoreCollectComponent");
                coinStoreCollect = (CollectComponent)collectObject.AddComponent(typeof(CollectComponent));
                coinStoreCollect.setComponentType(eCollectComponentType.COIN_STORE_COLLECT);
                coinStoreCollect.onCollectChange += new CollectComponent.CollectChange(OnCoinStoreCollectChange);
                coinStoreCollect.setNextCollectDate(player.getNextCoinStoreCollectDate());
                coinStoreCollect.transform.parent = this.transform;
            }

            // Init cleanup notifications
            NotificationManager.ClearRecivedNotifications();
            // Clears delivered notifications and cancels the forgot-to-collect reminder (id 6)
            // that a pause or exit may have scheduled.
            removeForgotToTakeCollectBonusNotification();

            //Init singleton manager classes
            //GameSettingsManager must be initialized before BillingManager
            GameSettingsManager.sharedManager();
            BillingManager.sharedManager();
            AppStateManager.sharedManager();

            //Init Admob Mediation
            if (GameConfig.data.USE_EXPERIMENTAL_ADMOB_MEDIATION)
            {
                AdMobMediationEventManager.Create();
            }

            //Ad Manager in charge of showing an ad
            AdManager.instance.setPlayer(player);
            AdManager.instance.LoadAdUrl(player);
            AdManager.instance.LoadShouldDisplayAds(player);

            // loading more banners after having downloaded all existing we preload them to not annoy the user at banner presentation

            AdManager.instance.preFetchMoreGames(player);

            //Special gift
            specialGiftService = new SpecialGiftService();
            // The callback asks the service again and either raises onSpecialGift or credits the
            // gift directly.
            specialGiftService.checkForSpecialGift(player, () => manageSpecialGift());

            // Get Daily sale and present the popup upon launch.
            CoinStoreManager.instance.setPlayer(player);
            // When the daily sale arrives, its image URL goes to AdManager and the sale promo is
            // opened; the same request is repeated on every resume.
            CoinStoreManager.instance.getDailySale((saleImageUrl) =>{
                AdManager.instance.setSalePromoImageURL(saleImageUrl);
                AdManager.instance.openSalePromo(); 
            });
            

            // Create helper that handles the OneSignalManager callbacks in this UnityObject (handles only handleIdsAvailable
            GameObject oneSignalObj = new GameObject("OneSignalHelper");
            // Helper receives the device id and ENABLED or DISABLED according to the player's
            // notification setting.
            OneSignalHelper sigHelper = oneSignalObj.AddComponent<OneSignalHelper>();
            sigHelper.setDeviceID(player.getDeviceId());

            if (player.getNotificationState())
            {
                sigHelper.setNotificationState(ENABLED);
            }
            else
            {
                sigHelper.setNotificationState(DISABLED);
            }

            // The customer id is set only when a dev key is configured; OnEnable sets the key
            // itself and, once player exists, the same id.
            if (!string.IsNullOrEmpty(GameConfig.data.APPSFLYER_DEV_KEY))
            {
                AppsFlyer.setCustomerUserID(player.getDeviceId());
            }

            // Launch uses the same placement names as a resume after five or more minutes away.
            AdManager.instance.ShowInterstitial("Application UnPause", refreshPriorityList: true);
            AdManager.instance.showPromotion("Application UnPause");

            //Setup facebook links listener

            if (string.IsNullOrEmpty(GameConfig.data.FB_APP_ID))
            {
                Debug.LogWarning("FB APP ID is not configured in this game");
            }
            else
            {
                Debug.Log("Starting Facebook"); 
                // onFBInit marks Facebook as ready and fetches the player's Facebook details.
                FB.Init(GameConfig.data.FB_APP_ID, onInitComplete: onFBInit);
            }

            //Analytics Manager
            String sessionId = generateSessionId();
            // A fresh GUID per launch becomes the persistent session_id shared parameter; a resume
            // after five or more minutes replaces it.
            AnalyticsManager.sharedManager().setPersistentSharedParameter("session_id", sessionId);
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("SESSION_START");
            AnalyticsManager.sharedManager().reportEvent("App finished Loading");

            SetupUnirate();
            LogManager.sharedManager.Log("AppEnvironment Finished Loading");

            // These two run last. On a successful load the sync reloads the player and raises
            // onSyncedFromServer, which may change values set up earlier in Start; the auto-save
            // then sends the prefs up every 30 seconds.
            syncPlayerPrefs();
            // Sync starts last because a successful load reloads the player and raises
            // onSyncedFromServer; the first auto-save follows 30 seconds later.
            StartAutoSavePlayerPrefsDB();

        }


        /// <summary>
        /// Returns the current stage's own name, or N/A before any stage is set.
        /// </summary>
        public String getStageName()
        {
            if (currentStage != null)
            {
                return currentStage.getStageName();
            }
            return "N/A";
        }

        /// <summary>
        /// Random GUID in the default hyphenated format.
        /// </summary>
        private String generateSessionId()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Lobby stages with a positive version whose bundle isn't loaded are downloaded first,
        /// then opened from a scene (loadFromScene) or an async prefab; any other stage, including
        /// one with no configuration, goes straight to an async prefab load. Pending data is read
        /// when loading completes, so data set in the meantime still applies.
        /// </summary>
        public void ReplaceStageAsync(string stageName, StageOpenTriggerType openTriggerType, Action OnReplaceStageComplete)
        {
            AssetBundleConfiguration stageConfig = GameConfig.data.getStageConfiguration(stageName);
            if (stageConfig != null && stageConfig.assetBundleType == AssetBundleType.Lobby)
            {
                //Lobby stage always assumes loading from asset bundle (as a prefab), otherwise treated as regular stage
                if (0 < stageConfig.getVersion() && !AssetBundleManager.instance.isAssetBundleLoaded(stageConfig.name))
                {
                    StageRequirements stageReq = GameConfig.data.getStageRequirements(stageConfig.name);
                    AssetBundleManager.instance.DownloadAssetBundlesForStage(stageReq, (String name, AssetBundleManager.DownloadCompletionInfo info) =>
                    {
                        // On any other download result the FIRST_STAGE prefab is instantiated
                        // instead, while stageName is still used for the pending-data lookup and
                        // the requirements passed to ReplaceStage.
                        if (info.result == AssetBundleManager.DownloadCompletionResult.DownloadSucceeded)
                        {
                            if(stageConfig.loadFromScene)
                            {
                                // Scene path passes waitForNewStageToBeReady as false; the wrapper
                                // calls OnReplaceStageComplete and then endTransition, both only
                                // when a callback was supplied.
                                ReplaceCurrentStageWithStageScene(stageName, false, () =>
                                {
                                    if (OnReplaceStageComplete != null)
                                    {
                                        OnReplaceStageComplete.Invoke();
                                        AdManager.instance.endTransition();
                                    }
                                });
                            }
                            else
                            {
                                ResourceManager.sharedManager.LoadPrefabAsync("stage", stageName, (GameObject stagePrefab) =>
                                {
                                    IStageData pendingData = getPendingStageData(stageName);
                                    ReplaceStage(stagePrefab, stageName, openTriggerType, OnReplaceStageComplete, pendingData);
                                });
                            }
                        }
                        else
                        {
                            ResourceManager.sharedManager.LoadPrefabAsync("stage", GameConfig.data.FIRST_STAGE, (GameObject stagePrefab) =>
                            {
                                IStageData pendingData = getPendingStageData(stageName);
                                ReplaceStage(stagePrefab, stageName, openTriggerType, OnReplaceStageComplete, pendingData);
                            });
                        }
                    });
                }
                else if (stageConfig.loadFromScene)
                {
                    // Reached when the lobby has version 0 or its bundle is already loaded, so its
                    // scene is loaded with no download.
                    ReplaceCurrentStageWithStageScene(stageName, false, () =>
                    {
                        if (OnReplaceStageComplete != null)
                        {
                            OnReplaceStageComplete.Invoke();
                            AdManager.instance.endTransition();
                        }
                    });
                }
                else
                {
                    // Lobby that isn't scene-based: its prefab is loaded asynchronously like any
                    // other stage.
                    ResourceManager.sharedManager.LoadPrefabAsync("stage", stageName, (GameObject stagePrefab) =>
                    {
                        IStageData pendingData = getPendingStageData(stageName);
                        ReplaceStage(stagePrefab, stageName, openTriggerType, OnReplaceStageComplete, pendingData);
                    });
                }
            }
            else
            {
                ResourceManager.sharedManager.LoadPrefabAsync("stage", stageName, (GameObject stagePrefab) =>
                {
                    IStageData pendingData = getPendingStageData(stageName);
                    ReplaceStage(stagePrefab, stageName, openTriggerType, OnReplaceStageComplete, pendingData);
                });
            }
        }

        /// <summary>
        /// Synchronous variant used at launch: loads the prefab immediately and passes any pending
        /// data, with no completion callback.
        /// </summary>
        public void ReplaceStage(String stageName, StageOpenTriggerType openTriggerType)
        {
            GameObject stagePrefab = ResourceManager.sharedManager.LoadPrefab("stage", stageName);
            ReplaceStage(stagePrefab, stageName, openTriggerType, null, getPendingStageData(stageName));
        }

        /// <summary>
        /// startTransition here is balanced by endTransition in ReplaceCurrentStageAndNotify once
        /// the coroutine finishes the swap.
        /// </summary>
        public void ReplaceCurrentStageWithStageScene(String stageSceneName, bool waitForNewStageToBeReady = true, Action onCompletion = null)
        {
            AdManager.instance.startTransition();
            StartCoroutine(ReplaceCurrentStageWithStageSceneCoroutine(stageSceneName, waitForNewStageToBeReady, onCompletion));
        }

        private IEnumerator ReplaceCurrentStageWithStageSceneCoroutine(String stageSceneName, bool waitForNewStageToBeReady = true, Action onCompletion = null)
        {
            // Additive loading keeps the current stage alive, so both stages exist while the new
            // one is initialized.
            AsyncOperation loadLevelAsyncOperation = Application.LoadLevelAdditiveAsync(stageSceneName);
            yield return loadLevelAsyncOperation;

            // Push current stage back (so that the opening of the new stage will look smooth)
            Vector3 currStagePos = currentStage.transform.position;
            // currentStage must be set before this coroutine runs, since it is read right after
            // the scene loads.
            currStagePos.z = currStagePos.z + 20;
            currentStage.transform.position = currStagePos;

            currentStage.setStageTransitionButtonsEnabledStatus(false);

            // The new stage is the first AbstractStage found that isn't currentStage, so with more
            // than two stages loaded the pick depends on FindObjectsOfType order.
            AbstractStage[] stages = GameObject.FindObjectsOfType<AbstractStage>();
            AbstractStage newStage = null;
            foreach (AbstractStage potentialNewStage in stages)
            {
                if (potentialNewStage != currentStage)
                {
                    newStage = potentialNewStage;
                    break;
                }
            }
            // Transition buttons stay disabled on both stages until the completion wrapper
            // re-enables them on the new one.
            newStage.setStageTransitionButtonsEnabledStatus(false);
            
            
            //To avoid mixing reports between 2 stages
            AnalyticsManager.sharedManager().ClearSharedParameters();

            // Pending data is looked up under the scene name, so setPendingStageData must use that
            // same name for scene stages.
            InitStageScript(newStage, StageOpenTriggerType.OpenedFromAnotherStage, getPendingStageData(stageSceneName));
            // close gets no callback; the old object is destroyed separately in
            // ReplaceCurrentStageAndNotify.
            currentStage.close(null);

            // Now hide both blocking views
            if (waitForNewStageToBeReady)
            {
                // With waitForNewStageToBeReady, the swap and callbacks wait until the new stage's
                // open callback fires.
                newStage.open(() =>
                {
                    ReplaceCurrentStageAndNotify(newStage, () =>
                    {
                        if (onCompletion != null) onCompletion();
                        newStage.setStageTransitionButtonsEnabledStatus(true);
                    });
                });
            }
            else
            {
                // Without waiting, the old stage is destroyed right away while the new one may
                // still be opening.
                ReplaceCurrentStageAndNotify(newStage, () =>
                {
                    if (onCompletion != null) onCompletion();
                    newStage.setStageTransitionButtonsEnabledStatus(true);
                });
            }
        }

        /// <summary>
        /// Records the outgoing name, destroys it, makes the new stage current and releases
        /// unreferenced assets before the callback. No asset-bundle unloading or streaming-bundle
        /// download happens on this path.
        /// </summary>
        private void ReplaceCurrentStageAndNotify(AbstractStage newStage, Action onCompletion)
        {
            PreviousStageName = currentStage.getStageName();
            GameObject.Destroy(currentStage.gameObject);
            currentStage = newStage;
            Resources.UnloadUnusedAssets();
            if(onCompletion != null)
            {
                onCompletion();
            }
            AdManager.instance.endTransition();
        }

        /// <summary>
        /// The AbstractStage is taken from the instance or its children, so the script may sit on a
        /// child object. With a current stage present, its name is saved, it is destroyed, and
        /// AssetBundleManager moves from the old stage's requirements to the new one's; Find yields
        /// null for a stage missing from STAGES_REQUIREMENTS.
        /// </summary>
        private void ReplaceStage(GameObject stagePrefab, String stageName, StageOpenTriggerType openTriggerType, Action OnReplaceStageComplete, IStageData stageData = null)
        {
            GameObject stageObj = Instantiate(stagePrefab) as GameObject;

            AbstractStage stageScript = stageObj.GetComponentInChildren<AbstractStage>();

            if (currentStage != null)
            {
                PreviousStageName = currentStage.getStageName();

                // Destroy is deferred to the end of the frame, so currentStage.getStageName() in
                // the lookups below still works.
                GameObject.Destroy(currentStage.gameObject);

                List<StageRequirements> reqs = GameConfig.data.STAGES_REQUIREMENTS;

                StageRequirements currentStageReq = reqs.Find(stageReq => stageReq.stageName.Equals(currentStage.getStageName()));
                StageRequirements nextStageReq = reqs.Find(stageReq => stageReq.stageName.Equals(stageName));
                
                AssetBundleManager.instance.unloadOldStageAndKeepNewStage(currentStageReq, nextStageReq);
                AssetBundleManager.instance.DownloadRequiredStreamingBundles(nextStageReq);
            }
            
            
            //To avoid mixing reports between 2 stages
            AnalyticsManager.sharedManager().ClearSharedParameters();

            // The new stage gets data, player and trigger type before becoming current; the
            // completion callback runs last, after unused assets are released.
            InitStageScript(stageScript, openTriggerType, stageData);
            currentStage = stageScript;
            Resources.UnloadUnusedAssets();

            if (OnReplaceStageComplete != null)
            {
                OnReplaceStageComplete.Invoke();
            }
        }

        /// <summary>
        /// Stage data is only set when data is non-null; player and trigger type are always set.
        /// </summary>
        private void InitStageScript(AbstractStage stageScript, StageOpenTriggerType openTriggerType, IStageData data = null)
        {
            if (data != null)
            {
                stageScript.setStageData(data);
            }
            stageScript.setPlayer(player);
            stageScript.setOpenTriggerType(openTriggerType);
        }

        /// <summary>
        /// Forwarded only when the feature flag is set and someone subscribes.
        /// </summary>
        private void OnCollectChange(String newLabel, bool canCollect)
        {
            // Normal Collect
            if (onCollectChange != null && GameConfig.data.HAS_COLLECT_COMPONENT)
            {
                onCollectChange(newLabel, canCollect);
            }
        }

        /// <summary>
        /// collect exists only when HAS_COLLECT_COMPONENT is set; this and the other
        /// regular-collect accessors below dereference it directly.
        /// </summary>
        public void initiateCollectUpdate()
        {
            collect.initiateUpdate();
        }

        private void OnCoinStoreCollectChange(String newLabel, bool canCollect)
        {
            if (onCoinStoreCollectChange != null && GameConfig.data.HAS_COIN_STORE_COLLECT_COMPONENT)
            {
                onCoinStoreCollectChange(newLabel, canCollect);
            }
        }

        /// <summary>
        /// Does nothing when the coin-store component was never created.
        /// </summary>
        public void initiateCoinStoreCollectUpdate()
        {
            if (coinStoreCollect != null)
            {
                coinStoreCollect.initiateUpdate();
            }
        }

        /// <summary>
        /// Prompt triggers after 5 events with the day, use and weekly thresholds at zero, a remind
        /// period of 2, no launch prompt and a customized view; the rate and decline handlers only
        /// report analytics events.
        /// </summary>
        private void SetupUnirate()
        {
            UniRate.Create();
			UniRate.Instance.eventsUntilPrompt = 5;
			UniRate.Instance.daysUntilPrompt = 0f;
            UniRate.Instance.usesUntilPrompt = 0;
            UniRate.Instance.usesPerWeekForPrompt = 0f;
            UniRate.Instance.remindPeriod = 2f;
            UniRate.Instance.autoLocalization = false;
            UniRate.Instance.promptAtLaunch = false;
            UniRate.Instance.onlyPromptIfLatestVersion = false;
            UniRate.Instance.useCustomizedPromptView = true;
            UniRate.Instance.OnUserAttemptToRate += () => {AnalyticsManager.sharedManager().reportEvent("rate was pressed");};
            UniRate.Instance.OnUserDeclinedToRate += () => {AnalyticsManager.sharedManager().reportEvent("rate was declined");};
        }

        /// <summary>
        /// Calls saveDirty once per frame after every Update has run, so changes made during the
        /// frame are saved together.
        /// </summary>
        private void LateUpdate()
        {
            m_Player.saveDirty();
        }

        /// <summary>
        /// Callback of checkForSpecialGift, which runs at launch and on each resume.
        /// </summary>
        private void manageSpecialGift()
        {
            if (specialGiftService.HasSpecialGift())
            {
                SpecialGift gift = specialGiftService.GetSpecialGift();
                openSpecialGiftScreen(gift);
            }
            else
            {
                LogManager.sharedManager.Log("no special gift for user");
            }
        }

        /// <summary>
        /// Without an onSpecialGift subscriber the gift's coins and levels are credited silently;
        /// with one, crediting is left to the subscriber.
        /// </summary>
        private void openSpecialGiftScreen(SpecialGift gift)
        {
            if (onSpecialGift != null)
            {
                onSpecialGift(gift);
            }
            else
            {
                player.addBalance(gift.Coins);
                player.addLevel(gift.Levels);
            }
            LogManager.sharedManager.Log(gift.Message);
        }

        /// <summary>
        /// FB.Init completion callback.
        /// </summary>
        void onFBInit()
        {
            wasFacebookInitialized = true;
            FacebookManager.instance.getFacebookDetails(player);
        }

        /// <summary>
        /// Unity calls OnEnable before Start, so on first enable player is still null and only the
        /// AppsFlyer key is set; Start sets the customer id. Chartboost more-apps content is cached
        /// when none is available yet.
        /// </summary>
        void OnEnable()
        {
            LogManager.sharedManager.Log("On Enabled is called");
            if (!ChartboostSDK.Chartboost.hasMoreApps(ChartboostSDK.CBLocation.Default))
            {
                ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.Default);
            }

            if (!string.IsNullOrEmpty(GameConfig.data.APPSFLYER_DEV_KEY))
            {
                AppsFlyer.setAppsFlyerKey(GameConfig.data.APPSFLYER_DEV_KEY);
                if (player != null) AppsFlyer.setCustomerUserID(player.getDeviceId());
            }
        }

        /// <summary>
        /// Bonus the component computes for any level, without crediting anything.
        /// </summary>
        public int getCollectAmountForLevel(int level)
        {
            return collect.getCollectBonus(level);
        }

        public bool canCollect()
        {
            return collect.canCollect();
        }

        // Returns the amount of the collect
        public int Collect()
        {
            // Bonus uses the player's current level. After crediting, the next date is computed,
            // stored on the player, then read back from the player into the component so both
            // agree.
            int bonus = collect.getCollectBonus(player.getLevel());
            player.addBalance(bonus);
            player.increaseEventCounter();

            DateTime dt = collect.makeNextCollectDate();
            player.setNextCollectDate(dt);
            collect.setNextCollectDate(player.getNextCollectDate());

            // Notifications are rescheduled against the new interval before HOURLY_COLLECT is
            // reported with amount and progression.
            setAllCollectionNotifications();
            String collectProgression = collect.getCollectProgression().ToString();
            Dictionary<String, String> parameters = Reporter.makeStandardReportWithParameters(player, new Dictionary<String, String>{{"collectAmount", bonus.ToString()}, {"collectProgression", collectProgression}});
            AnalyticsManager.sharedManager().reportEvent("HOURLY_COLLECT", parameters);

            return bonus;
        }

        public bool canCollectCoinStoreBonus()
        {
            return coinStoreCollect.canCollect();
        }

        /// <summary>
        /// Same flow as Collect for the coin-store component, also setting hasTakenCoinStoreBonus
        /// the first time; returns nothing.
        /// </summary>
        public void CollectCoinStoreBonus()
        {
            int bonus = coinStoreCollect.getCollectBonus(player.getLevel());
            player.addBalance(bonus);
            player.increaseEventCounter();

            if (!player.hasTakenCoinStoreBonus)
            {
                player.hasTakenCoinStoreBonus = true;
            }

            DateTime dt = coinStoreCollect.makeNextCollectDate();
            player.setNextCollectCoinStoreDate(dt);
            coinStoreCollect.setNextCollectDate(player.getNextCoinStoreCollectDate());

            setCoinStoreCollectNotifications();

            Dictionary<String, String> parameters = Reporter.makeStandardReportWithParameters(player, new Dictionary<String, String> { { "collectAmount", bonus.ToString() } });
            AnalyticsManager.sharedManager().reportEvent("HOURLY_COIN_STORE_COLLECT", parameters);
        }

        public int getCollectCoinStoreAmount()
        {
            return coinStoreCollect.getCollectBonus(player.getLevel());
        }

        /// <summary>
        /// Header and body are chosen at random as localization keys, translated, then scheduled
        /// delay seconds from now under notificationId.
        /// </summary>
        private void setCollectNotification(int delay, bool isGeneric, int notificationId)
        {
            string notificationHeader = LocalizationManager.sharedManager.GetTextValue(getRandomCollectionNotificationHeader());
            string notificationBody = LocalizationManager.sharedManager.GetTextValue(getRandomCollectionNotificationBody(isGeneric));

            NotificationManager.SendNotification(player, notificationHeader, notificationBody, delay, notificationId);
        }

        public void setNewCollectProgression()
        {
            collect.setNewCollectProgression();
        }

        public int getCollectProgression()
        {
            return collect.getCollectProgression();
        }

        /// <summary>
        /// True only on exact equality, so a progression past the required count is not treated as
        /// completed.
        /// </summary>
        public bool isProgressiveCollectCompleted()
        {
            return GameConfig.data.NUM_OF_COLLECT_REQUIRED_FOR_BONUS == collect.getCollectProgression();
        }

        public void resetProgressiveCollect()
        {
            collect.resetProgressiveCollect();
        }

        public int getProgressiveCollectWinIndex()
        {
            return collect.getCurrentProgressiveWinIndex;
        }

        /// <summary>
        /// Works on a copy, so adding the time-specific line never changes the field; with
        /// isGeneric false the pool holds 9 + 1 = 10 entries. Next(0, size) excludes size, so every
        /// index is valid.
        /// </summary>
        private String getRandomCollectionNotificationBody(Boolean isGeneric)
        {
            List<string> notificationMessages = new List<string>(o_genericNotificationMessages);
            if (!isGeneric)
            {
                for (int i = 0; i < o_TimeSpecificNotificationMessages.Count; i++)
                {
                    notificationMessages.Add(o_TimeSpecificNotificationMessages[i]);
                }
            }

            int size = notificationMessages.Count;
            System.Random random = new System.Random();
            int randomIndex = random.Next(0, size);
            return notificationMessages[randomIndex];
        }

        /// <summary>
        /// Picks one of the 7 headers; the upper bound of Next is exclusive.
        /// </summary>
        private String getRandomCollectionNotificationHeader()
        {
            int size = o_notificationHeaders.Length;
            System.Random random = new System.Random();
            int randomIndex = random.Next(0, size);
            return o_notificationHeaders[randomIndex];
        }

        /// <summary>
        /// UnityEngine.Random.Range with int arguments excludes the maximum, giving index 0 or 1
        /// for these two-entry arrays.
        /// </summary>
        private String getRandomCoinStoreCollectionNotificationHeader()
        {
            int randomIndex = UnityEngine.Random.Range(0, o_notificationHeadersCoinStore.Length);
            return o_notificationHeadersCoinStore[randomIndex];
        }

        private String getRandomCoinStoreCollectionNotificationBody()
        {
            int randomIndex = UnityEngine.Random.Range(0, o_notificationBodyCoinStore.Length);
            return o_notificationBodyCoinStore[randomIndex];
        }

        /// <summary>
        /// The player counts as having spun unless score and level both still equal their initial
        /// values; a player at the initial score but a higher level counts as having spun.
        /// </summary>
        private bool isPlayerPerformAnySpin()
        {

            return !(player.getScore() == GameData.INITIAL_SCORE && player.getLevel() == GameData.INITIAL_LEVEL);
        }

        /// <summary>
        /// The back key is ignored while a Chartboost impression is visible; otherwise it may show
        /// an interstitial to players who haven't spun, then goes to the top screen and the current
        /// stage, and only if neither consumes it does the exit dialog appear.
        /// </summary>
        void Update()
        {
            Application.targetFrameRate = 60;//this is a dirty hack since the targetframe rate gets overriden after a few seconds

            // Always false here, so back handling runs only on Android.
            bool isInSimulatorEnvironment = false;

            if (Application.platform == RuntimePlatform.Android || isInSimulatorEnvironment)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    if (ChartboostSDK.Chartboost.isImpressionVisible())
                    {
                        return;
                    }

                    if (!isPlayerPerformAnySpin())
                    {
                        AdManager.instance.ShowInterstitial("pressed back with score '0'", refreshPriorityList: true);
                    }

                    if (ScreenManager.sharedManager().CloseTopScreenByBackButton())
                    {
                        return;
                    }
                    if (currentStage.OnBackButtonPress())
                    {
                        return;
                    }
                    // The game is paused under the exit key only when a dialog is returned; both
                    // buttons release that same key.
                    Dialog dialog = DialogManager.sharedManager().displayDialog(DialogManager.EXIT_DIALOG_NAME, "Are you sure you want to exit?", "Yes", "No", GameConfig.data.FIRST_STAGE, false);
                    if (dialog)
                    {
                        PauseManager.sharedManager().Pause("exit");
                        // Confirming ends the analytics session and, for bonuses already
                        // collectable, schedules reminders before the app quits.
                        dialog.onButton1Press = () =>
                        {
                            LogManager.sharedManager.Log("Exit");
                            PauseManager.sharedManager().UnPause("exit");
                            AnalyticsManager.sharedManager().reportEvent("Application Quit");
                            AnalyticsManager.sharedManager().endSession();

                            if (GameConfig.data.HAS_COLLECT_COMPONENT && collect != null)
                            {
                                if (collect.canCollect())
                                {
                                    setAllCollectionNotifications();
                                    setForgotToTakeCollectBonusNotification();
                                }
                            }

                            if (GameConfig.data.HAS_COIN_STORE_COLLECT_COMPONENT && coinStoreCollect != null)
                            {
                                if (coinStoreCollect.canCollect())
                                {
                                    setCoinStoreCollectNotifications();
                                }
                            }

                            Application.Quit();
                        };
                        dialog.onButton2Press = () =>
                        {
                            PauseManager.sharedManager().UnPause("exit");
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Pause saves prefs, records the time, ends the analytics session and schedules reminders
        /// for collectable bonuses. Resume clears delivered notifications and the forgot reminder,
        /// restarts the session, requests the daily sale and special gift again, and reactivates
        /// Facebook once initialized.
        /// </summary>
        void OnApplicationPause(bool applicationPaused)
        {
            LogManager.sharedManager.Log("Application Paused:" + applicationPaused);

            if (player != null)
            {
                if (applicationPaused)
                {
                    PlayerPreferencesSyncer.savePlayerPrefsToDB(player);
                }
                else
                {
  				// try to prefetch 
                AdManager.instance.preFetchMoreGames(player);

                }
            }

            if (applicationPaused)
            {

                lastPauseTime = DateTime.Now;
                AnalyticsManager.sharedManager().endSession();

                if (GameConfig.data.HAS_COLLECT_COMPONENT && collect != null)
                {
                    if (collect.canCollect())
                    {
                        setAllCollectionNotifications();
                        setForgotToTakeCollectBonusNotification();
                    }
                }

                if (GameConfig.data.HAS_COIN_STORE_COLLECT_COMPONENT && coinStoreCollect != null)
                {
                    if (coinStoreCollect.canCollect())
                    {
                        setCoinStoreCollectNotifications();
                    }
                }
            }
            else
            {
                NotificationManager.ClearRecivedNotifications();
                removeForgotToTakeCollectBonusNotification();

                // Only a resume after a recorded pause of at least five minutes gets a new session
                // id, an inbox poll and the unpause interstitial; paused at 12:00 and resumed at
                // 12:04 gives 4 minutes and skips all of it.
                if (lastPauseTime != DateTime.MinValue)
                {
                    DateTime now = DateTime.Now;
                    double minutesSinceLostFocus = now.Subtract(lastPauseTime).TotalMinutes;
                    if (minutesSinceLostFocus >= 5)
                    {
                        if (GameConfig.data.HAS_INBOX_SERVICE)
                        {
                            InboxService.instance.PollInbox(() => { });
                        }
                        String sessionId = generateSessionId();
                        AnalyticsManager.sharedManager().setPersistentSharedParameter("session_id", sessionId);

                        LogManager.sharedManager.Log("Application return from background");
                        AdManager.instance.ShowInterstitial("Application UnPause", refreshPriorityList:true);
                        AdManager.instance.showPromotion("Application UnPause");
                    }
                }

                // Runs on every resume, pairing with endSession on pause.
                AnalyticsManager.sharedManager().startSession();

                // Get Daily sale 
                if (player != null)
                {
                    CoinStoreManager.instance.setPlayer(player);
                    CoinStoreManager.instance.getDailySale((saleImageUrl) => {
                        AdManager.instance.setSalePromoImageURL(saleImageUrl);
                        AdManager.instance.openSalePromo();
                    });

                    // This SESSION_START carries a standard report plus device_language, while the
                    // launch one goes through reportEventWithStandardParameters.
                    Dictionary<String, String> parameters = Reporter.makeStandardReport(player);
                    parameters.Add("device_language", ResourceManager.sharedManager.getDeviceLanguageCode());
                    AnalyticsManager.sharedManager().reportEvent("SESSION_START", parameters);
                }

                if (specialGiftService != null)
                {
                    specialGiftService.checkForSpecialGift(player, () => manageSpecialGift());
                }

                if (wasFacebookInitialized)
                {
                    FB.ActivateApp();
                }

                
            }
        }

        /// <summary>
        /// Disabled notifications cancel the regular set instead of scheduling. Otherwise any
        /// earlier set is cancelled first, so repeated calls replace it rather than add to it.
        /// </summary>
        public void setAllCollectionNotifications()
        {
            // If notification is off then cancel all current notifications
            if (!player.getNotificationState())
            {
                NotificationManager.CancelRegularCollectNotifications(player);
                return;
            }

            // Five delays in seconds for ids 0 to 4: the component's initial interval (1.5 hours
            // gives 5400), then 1, 2, 4 and 7 days. Only the first uses time-specific bodies as
            // well.
            int[] delayArr = new int[] { (int)System.Math.Round(collect.getInitialBonusHoursInterval() * 3600f), 86400, 172800, 345600, 604800 };

            NotificationManager.CancelRegularCollectNotifications(player);

            int idIndex = 0;
            setCollectNotification(delayArr[0], false, idIndex);

            for (int i = 1; i < delayArr.Length; i++)
            {
                idIndex = i;
                setCollectNotification(delayArr[i], true, idIndex);
            }
        }

        /// <summary>
        /// Schedules id 6 at 600 seconds (ten minutes); disabled notifications cancel it instead.
        /// GameConfig.data.APP_ID must be a key of appToNotificationHeaderDict, or the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        public void setForgotToTakeCollectBonusNotification()
        {
            if (!GameConfig.data.HAS_FORGOT_TO_COLLECT_NOTIFICATION)
            {
                return;
            }
            if (!player.getNotificationState())
            {
                NotificationManager.CancelSpecificNotification(6);
                return;
            }

            int notificationCollectDelay = 600;
            int notificationId = 6;

            string notificationHeader = appToNotificationHeaderDict[GameConfig.data.APP_ID];
            string notificationBody = "Oops, you forgot to collect your free coins";

            NotificationManager.SendNotification(player, notificationHeader, notificationBody, notificationCollectDelay, notificationId);
        }

        /// <summary>
        /// Cancels the same id 6 used when scheduling; does nothing when the feature flag is off.
        /// </summary>
        public void removeForgotToTakeCollectBonusNotification()
        {
            if (!GameConfig.data.HAS_FORGOT_TO_COLLECT_NOTIFICATION)
            {
                return;
            }
            NotificationManager.CancelSpecificNotification(6);
        }

        /// <summary>
        /// Uses id 5, apart from the regular ids 0 to 4 and the forgot reminder's 6. The delay is
        /// the coin-store component's initial interval in seconds, so coinStoreCollect must exist.
        /// </summary>
        public void setCoinStoreCollectNotifications()
        {
            int id = 5;

            // If notification is off then cancel all current notifications
            if (!player.getNotificationState())
            {
                NotificationManager.CancelCoinStoreCollectNotifications();
                return;
            }

            int collectChanceDelay = (int)System.Math.Round(coinStoreCollect.getInitialBonusHoursInterval() * 3600f);

            NotificationManager.CancelCoinStoreCollectNotifications();

            string notificationHeader = LocalizationManager.sharedManager.GetTextValue(getRandomCoinStoreCollectionNotificationHeader());
            string notificationBody = LocalizationManager.sharedManager.GetTextValue(getRandomCoinStoreCollectionNotificationBody());

            NotificationManager.SendNotification(player, notificationHeader, notificationBody, collectChanceDelay, id);
        }

        /// <summary>
        /// On success the player is reloaded from the synced prefs before onSyncedFromServer fires;
        /// on failure only a log line is written and local values stay.
        /// </summary>
        public void syncPlayerPrefs()
        {
            PlayerPreferencesSyncer.instance.loadPlayerPrefsFromDB(player, () =>
            {
                LogManager.instance.Log("success synced from DB");
                player.load();
                if (onSyncedFromServer != null)
                {
                    onSyncedFromServer();
                }
            }, () =>
            {
                LogManager.instance.Log("failed to sync from DB");
            });

        }

        /// <summary>
        /// InvokeRepeating finds the method by name, so renaming savePlayerPrefsDB stops the
        /// auto-save. First save after 30 seconds, then every 30; a second call adds a second
        /// repeat.
        /// </summary>
        public void StartAutoSavePlayerPrefsDB()
        {
            InvokeRepeating("savePlayerPrefsDB", 30, 30);
        }

        public void savePlayerPrefsDB()
        {
            PlayerPreferencesSyncer.savePlayerPrefsToDB(player);
        }

        /// <summary>
        /// Unity runs Start before the first LateUpdate, so this is set by the time LateUpdate
        /// reads it.
        /// </summary>
        private Player m_Player;
        /// <summary>
        /// Maps GameConfig APP_ID to the forgot-to-collect notification header; only one app id has
        /// an entry.
        /// </summary>
        private Dictionary<String, String> appToNotificationHeaderDict = new Dictionary<string, string>()
        {
            {"vegaswinslots", "Vegas Win" }
        };
    }
}
