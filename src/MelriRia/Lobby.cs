using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The lobby stage. Its object holds the LobbyStageSettings and one ILobbyExtension; its GUI is a child.
	/// It answers every GUI action: machines are unlocked by level, downloaded and entered through the
	/// StageOpener; the store, collect, settings, contact us, more games and fan page open from here.
	/// </summary>
	public class Lobby : AbstractStage
	{
		public static readonly string STAGE_UNLOCKED_STRING = "STAGE_UNLOCKED_";

		private const string FAN_PAGE_URL = "https://fanpage.example/getfanpage.php";

		/// <summary>
		/// Whether a machine was added to or removed from the player's favourites.
		/// </summary>
		public enum eFavoriteMachineAction
		{
			AddedMachineToFavorites,
			RemovedMachineFromFavorites
		}

		protected AbstractLobbyGUI lobbyGUI;
		protected LobbyStageSettings lobbyStageSettings;
		protected StageOpener m_stageOpener;
		protected Player player;
		private ILobbyExtension m_Extension;
		private bool m_EnteringStage;
		private RaceManager raceManager;

		protected void Awake()
		{
			lobbyStageSettings = GetComponent<LobbyStageSettings>();
			lobbyGUI = GetComponentInChildren<AbstractLobbyGUI>();
			m_Extension = (ILobbyExtension)GetComponent(typeof(ILobbyExtension));
			m_stageOpener = new StageOpener(onStageDownloadCompleted, onStageDownloadStarted, onStageDownloadProgress, onOpenStage, shouldOpenStageAfterDownload);

			lobbyGUI.LobbyTag = lobbyStageSettings.lobbyTag;
			lobbyGUI.OnMachinePress = onMachinePress;
			lobbyGUI.OnMachineFavoritePress = onMachineFavoritePress;
			lobbyGUI.OnOpenStore = () => openCoinStore(StoreCurrencyType.COINS);
			lobbyGUI.OnOpenPremiumStore = () => openCoinStore(StoreCurrencyType.PREMIUM_COINS);
			lobbyGUI.OnCollectPress = onCollectPress;
			lobbyGUI.OnSettingsPress = openSettings;
			lobbyGUI.OnContactUsPress = openContactUs;
			lobbyGUI.OnMoreGamesPress = openMoreGames;
			lobbyGUI.OnFacebookPress = () => AnalyticsManager.sharedManager().reportEventWithStandardParameters("LOBBY_FACEBOOK_PRESSED");
			lobbyGUI.OnChapterReplace = onChapterReplace;
			lobbyGUI.OnCompetitionInfoPress = openCompetitionInfo;
			lobbyGUI.OnFanPageClick = openFanPage;
		}

		// setPlayer has run by now (the stage is set up right after it is made).
		protected void Start()
		{
			if (m_Extension != null)
			{
				m_Extension.Create(player, lobbyStageSettings);
			}
			lobbyGUI.setBalanceImmediate(player.getBalance());
			lobbyGUI.setPremiumBalanceImmediate(player.getPremiumBalance());
			lobbyGUI.setLevel(player.getLevel());
			lobbyGUI.setLevelProgress(player.getLevel(), player.getScore());
			lobbyGUI.setStagesRequirements(GameConfig.data.STAGES_REQUIREMENTS);
			updateStageLockStates();
			lobbyGUI.SetActiveFacebookConnectIncenative(lobbyStageSettings.hasFacebookConnect && !player.didConnectToFB());
			AppEnvironment.instance.onCollectChange += onCollectChange;
			AppEnvironment.instance.onCoinStoreCollectChange += onCoinStoreCollectChange;
			AppEnvironment.instance.initiateCollectUpdate();
			AppEnvironment.instance.initiateCoinStoreCollectUpdate();

			// The race outlives the lobby (a machine opened for it keeps it), so it is made once, at the root.
			raceManager = FindObjectOfType<RaceManager>();
			if (raceManager == null && lobbyStageSettings.hasRace)
			{
				raceManager = ((GameObject)Instantiate(ResourceManager.sharedManager.LoadPrefab("RaceManager", lobbyStageSettings.lobbyTag))).GetComponent<RaceManager>();
			}
			ITabProvider tabProvider = (ITabProvider)GetComponent(typeof(ITabProvider));
			if (tabProvider != null)
			{
				tabProvider.setupTabProvider(raceManager, player.lobbyPlayerPrefrenceData);
				lobbyGUI.initializeTabGui(tabProvider, raceManager);
				tabProvider.fetchPopularMachines(player, lobbyGUI.onTabFetchingRequestComplete, () => { });
			}
		}

		public override void setPlayer(Player player)
		{
			this.player = player;
		}

		public override string getStageName()
		{
			return lobbyStageSettings.lobbyTag;
		}

		public override void setOpenTriggerType(StageOpenTriggerType openTriggerType)
		{
			lobbyGUI.setStageOpenTriggerType(openTriggerType);
		}

		public override void open(Action onCompletion)
		{
			lobbyGUI.runStageEnterAnimationSequence(() => { if (onCompletion != null) onCompletion(); });
		}

		public override void close(Action onCompletion)
		{
			lobbyGUI.runStageExitAnimationSequence(() => { if (onCompletion != null) onCompletion(); });
		}

		public override void setStageTransitionButtonsEnabledStatus(bool isEnabled)
		{
			lobbyGUI.setStagesButtonEnabledStatus(isEnabled);
		}

		// The reward for connecting to Facebook (0 for a player who connected before).
		public void onFacebookConnectDone(long reward)
		{
			AppEnvironment.instance.syncPlayerPrefs();
			if (reward > 0)
			{
				player.addBalance(reward);
				lobbyGUI.shootCoinsAnimation();
				lobbyGUI.setBalance(player.getBalance());
			}
			lobbyGUI.SetActiveFacebookConnectIncenative(false);
			FacebookManager.instance.reportFBLogin(player, "lobby");
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_CONNECT_REWARD_SUCCESS", new Dictionary<string, string> { { "coin_reward", reward.ToString() } });
		}

		// A machine stays locked until the player has its level and balance, or it was unlocked before.
		public bool isStageLocked(string stageName)
		{
			StageRequirements requirements = GameConfig.data.STAGES_REQUIREMENTS.Find(x => x.stageName == stageName);
			if (requirements == null)
			{
				return false;
			}
			bool meetsRequirements = player.getLevel() >= requirements.requiredLevel && player.getBalance() >= requirements.requiredBalance;
			return !meetsRequirements && StageUnlock.isStageLocked(requirements, player);
		}

		private void updateStageLockStates()
		{
			foreach (StageRequirements requirements in GameConfig.data.STAGES_REQUIREMENTS)
			{
				lobbyGUI.setStageLockState(requirements.stageName, isStageLocked(requirements.stageName));
			}
		}

		private void onMachinePress(string stageName)
		{
			if (m_EnteringStage)
			{
				return;
			}
			if (isStageLocked(stageName))
			{
				lobbyGUI.runStageLockedAnimationSequence(stageName, () => { });
				return;
			}
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("LOBBY_MACHINE_PRESSED", new Dictionary<string, string> { { "machine", stageName } });
			m_stageOpener.startOpenStageRequest(stageName, player);
		}

		private void onMachineFavoritePress(string stageName)
		{
			LobbyPlayerPreferencesData preferences = player.lobbyPlayerPrefrenceData;
			if (preferences.getFavoriteMachines().Contains(stageName))
			{
				preferences.removeMachineFromFavorites(stageName);
			}
			else
			{
				preferences.addMachineToFavorites(stageName);
			}
		}

		// Another chapter (a lobby bundle) replaces this one; the lobby is off while it downloads.
		private void onChapterReplace(string stageName)
		{
			lobbyGUI.SetUIStatus(false);
			m_stageOpener.startOpenStageRequest(stageName, player);
		}

		private bool shouldOpenStageAfterDownload(AssetBundleManager.DownloadCompletionInfo downloadInfo)
		{
			return downloadInfo.localDownload || lobbyGUI.ShouldEnterStageAfterDownload(downloadInfo.stageName);
		}

		private void onStageDownloadStarted(string stageName)
		{
			lobbyGUI.onStageDownloadStarted(stageName);
			lobbyGUI.setStageDownloadStatus(stageName, true);
		}

		private void onStageDownloadProgress(string stageName, float progress)
		{
			lobbyGUI.setStageDownloadProgress(stageName, progress);
		}

		private void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string message)
		{
			lobbyGUI.setStageDownloadStatus(stageName, false);
			lobbyGUI.onStageDownloadCompleted(stageName, downloadSucceeded, message);
			AssetBundleConfiguration configuration = GameConfig.data.getStageConfiguration(stageName);
			if (configuration != null && configuration.assetBundleType == AssetBundleType.Lobby)
			{
				// Each lobby GUI has its own HandleChapterDownloadCompletion (not on AbstractLobbyGUI).
				System.Reflection.MethodInfo handleChapter = lobbyGUI.GetType().GetMethod("HandleChapterDownloadCompletion");
				if (handleChapter != null)
				{
					handleChapter.Invoke(lobbyGUI, new object[] { stageName, downloadSucceeded, message });
				}
			}
		}

		// The stage's bundles are there: the GUI plays its launch animation, then the stage is entered.
		private void onOpenStage(string stageName)
		{
			if (m_EnteringStage)
			{
				return;
			}
			m_EnteringStage = true;
			player.lobbyPlayerPrefrenceData.addMachineToRecent(stageName);
			lobbyGUI.SetUIStatus(false);
			lobbyGUI.runStageLaunchAnimationSequence(stageName, () =>
			{
				AdManager.instance.startTransition();
				if (raceManager != null && raceManager.isRaceEnabled && raceManager.raceMachines.Contains(stageName))
				{
					AppEnvironment.instance.setPendingStageData(stageName, new RaceStageData { raceManager = raceManager });
				}
				m_stageOpener.openStage(stageName);
			});
		}

		private void onCollectPress()
		{
			if (AppEnvironment.instance.canCollect())
			{
				AppEnvironment.instance.Collect();
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", lobbyStageSettings.lobbyTag));
				lobbyGUI.shootCoinsAnimation();
				lobbyGUI.setBalance(player.getBalance());
				updateStageLockStates();
			}
		}

		private void onCollectChange(string collectString, bool canCollect)
		{
			lobbyGUI.setCollectState(canCollect, collectString);
		}

		private void onCoinStoreCollectChange(string collectString, bool canCollect)
		{
			lobbyGUI.setCoinStoreCollectState(canCollect, collectString, player.hasTakenCoinStoreBonus);
		}

		// The store the server names opens; a bought pack's coins and premium coins are credited and the
		// purchase reported.
		private void openCoinStore(StoreCurrencyType currencyType)
		{
			CoinStoreManager.instance.getCoinStore(lobbyStageSettings.lobbyTag, gameObject, currencyType, (coinStore) =>
			{
				if (coinStore == null)
				{
					return;
				}
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_STORE_OPEN");
				coinStore.onStorePurchase = (pack, reciept) =>
				{
					if (pack.totalCoins > 0)
					{
						player.addBalance(pack.totalCoins);
						lobbyGUI.displayPurchaseSuccessfulMessage(pack.totalCoins, () =>
						{
							lobbyGUI.shootCoinsAnimationFromPosition(coinStore.PurchasedItemPosition);
							lobbyGUI.setBalance(player.getBalance());
						});
					}
					if (pack.totalDiamonds > 0)
					{
						player.addPremiumBalance(pack.totalDiamonds);
						lobbyGUI.shootPremiumCoinsAnimationFromPosition(coinStore.PurchasedItemPosition);
						lobbyGUI.setPremiumBalance(player.getPremiumBalance());
					}
					updateStageLockStates();
					CoinStoreManager.ReportPurchase(player, pack, reciept, coinStore.type.ToString(), "LOBBY", CoinStoreManager.instance.coinStoreSaleId);
				};
			});
		}

		private void openSettings()
		{
			SettingsScreen.Create(lobbyStageSettings.lobbyTag, player.getDeviceId(), gameObject, player, lobbyStageSettings.hasWhatsNewScreen);
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("SETTINGS_OPENED");
		}

		private void openContactUs()
		{
			GameObject contactUsPrefab = ResourceManager.sharedManager.LoadPrefab("ContactUs", lobbyStageSettings.lobbyTag);
			GameObject contactUs = (GameObject)Instantiate(contactUsPrefab);
			ContactUsScreen contactUsComponent = contactUs.GetComponent<ContactUsScreen>();
			contactUsComponent.resourceTag = lobbyStageSettings.lobbyTag;
			contactUsComponent.setSupportFormData(player);
			AnalyticsManager.sharedManager().reportEvent("Opened Contact Us");
		}

		private void openMoreGames()
		{
			AdManager.instance.showMoreGames((background, textures) =>
			{
				GameObject moreGamesPrefab = ResourceManager.sharedManager.LoadPrefab("MoreGamesScreen", lobbyStageSettings.lobbyTag);
				GameObject moreGamesObject = (GameObject)Instantiate(moreGamesPrefab);
				moreGamesObject.GetComponentInChildren<MoreGamesScreen>().loadMoreGames(AdManager.instance.getMoreGamesTilesList(), textures, background);
			});
		}

		private void openCompetitionInfo()
		{
			GameObject leaderboardPrefab = ResourceManager.sharedManager.LoadPrefab("RaceLeaderboard", lobbyStageSettings.lobbyTag);
			GameObject leaderboard = (GameObject)Instantiate(leaderboardPrefab);
			leaderboard.transform.SetParent(transform, false);
		}

		private void openFanPage()
		{
			Tools.openUrl(FAN_PAGE_URL + "?device_id=" + player.getDeviceId() + "&app_id=" + GameConfig.data.APP_ID);
		}

		void OnDestroy()
		{
			m_stageOpener.Unsubscribe();
			if (!AppEnvironment.wasDestroyed)
			{
				AppEnvironment.instance.onCollectChange -= onCollectChange;
				AppEnvironment.instance.onCoinStoreCollectChange -= onCoinStoreCollectChange;
			}
		}
	}
}
