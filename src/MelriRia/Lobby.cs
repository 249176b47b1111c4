using System;
using System.Collections;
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
		private e_raceStates m_RaceState = e_raceStates.FIRST_CONNECTION_STATE;
		private RaceLeaderboardScript m_RaceLeaderboard;
		private bool m_ShowsBonusCollectIndication;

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
			StartCoroutine(initiateCollectUpdates());

			// The race outlives the lobby (a machine opened for it keeps it), so it is made once, at the root.
			raceManager = FindObjectOfType<RaceManager>();
			if (raceManager == null && lobbyStageSettings.hasRace)
			{
				raceManager = ((GameObject)Instantiate(ResourceManager.sharedManager.LoadPrefab("RaceManager", lobbyStageSettings.lobbyTag))).GetComponent<RaceManager>();
			}
			if (raceManager != null)
			{
				raceManager.onLeaderboardUpdated += onRaceLeaderboardUpdated;
			}
			ITabProvider tabProvider = (ITabProvider)GetComponent(typeof(ITabProvider));
			if (tabProvider != null)
			{
				tabProvider.setupTabProvider(raceManager, player.lobbyPlayerPrefrenceData);
				lobbyGUI.initializeTabGui(tabProvider, raceManager);
				tabProvider.fetchPopularMachines(player, lobbyGUI.onTabFetchingRequestComplete, () => { });
			}

			InboxService.instance.onFreeSpinsGiftAdd += onFreeSpinsGiftAdd;
			InboxService.instance.onSendGift += onSendGift;
			FBGiftsService.instance.Setup(player);
			FeaturedMachineManager featuredMachineManager = AppEnvironment.instance.featuredMachineManager;
			if (featuredMachineManager != null)
			{
				featuredMachineManager.onGetFeaturedMachinesSuccess = onFeaturedMachinesFetched;
				featuredMachineManager.onMachineTimeOut += updateStageLockStates;
				featuredMachineManager.getFeaturedMachineFromServer(player);
			}
			if (lobbyStageSettings.hasDailyBonus && startsNewDay())
			{
				showDailyBonus();
			}
			// A free-spins gift taken in a machine comes back to the lobby to choose its machine.
			if (stageData != null && stageData.getStageDataType() == eStageDataType.USER_GIFT)
			{
				openFreeSpinsMachineSelection((UserGift)stageData);
			}
		}

		// The GUI wires its parts in its own Start, which may run after this one: the collect states reach it a frame later.
		private IEnumerator initiateCollectUpdates()
		{
			yield return null;
			AppEnvironment.instance.initiateCollectUpdate();
			AppEnvironment.instance.initiateCoinStoreCollectUpdate();
		}

		void Update()
		{
			if (raceManager != null && lobbyStageSettings.hasRace)
			{
				updateRace();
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

		// A machine stays locked until the player has its level and balance, or it was unlocked before or for a time.
		public bool isStageLocked(string stageName)
		{
			StageRequirements requirements = GameConfig.data.STAGES_REQUIREMENTS.Find(x => x.stageName == stageName);
			if (requirements == null)
			{
				return false;
			}
			bool meetsRequirements = player.getLevel() >= requirements.requiredLevel && player.getBalance() >= requirements.requiredBalance;
			// A featured machine the player claimed is open while its time runs.
			FeaturedMachineManager featuredMachineManager = AppEnvironment.instance.featuredMachineManager;
			bool unlockedForATime = featuredMachineManager != null && featuredMachineManager.getTimeLeftForMachineUnlock(stageName) >= 0;
			return !meetsRequirements && !unlockedForATime && StageUnlock.isStageLocked(requirements, player);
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
			// Where the lobby and the server say so, the machine's preview comes first; closing it enters the machine.
			if (lobbyStageSettings.hasMachinePreviewScreen && player.showMachinePreviewScreen && !lobbyStageSettings.excludedPreviewScreenStages.Contains(stageName))
			{
				GameObject previewScreen = (GameObject)Instantiate(ResourceManager.sharedManager.LoadPrefab("PreviewScreen", lobbyStageSettings.lobbyTag));
				previewScreen.GetComponent<Screen>().onClose += closedScreen => launchStage(stageName);
				return;
			}
			launchStage(stageName);
		}

		private void launchStage(string stageName)
		{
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

		// Where the lobby has one, the collect indication shows while the hourly bonus waits.
		private void onCollectChange(string collectString, bool canCollect)
		{
			lobbyGUI.setCollectState(canCollect, collectString);
			if (lobbyStageSettings.hasBonusCollectIndication && canCollect != m_ShowsBonusCollectIndication)
			{
				m_ShowsBonusCollectIndication = canCollect;
				if (canCollect)
				{
					lobbyGUI.showBonusCollectIndiciation(lobbyStageSettings.lobbyTag);
				}
				else
				{
					lobbyGUI.destroyBonusCollectIndiciation();
				}
			}
		}

		private void onCoinStoreCollectChange(string collectString, bool canCollect)
		{
			lobbyGUI.setCoinStoreCollectState(canCollect, collectString, player.hasTakenCoinStoreBonus);
		}

		// The store the server names opens, with its bonus to collect where it has one; a bought pack's
		// coins and premium coins are credited and the purchase reported.
		private void openCoinStore(StoreCurrencyType currencyType)
		{
			CoinStoreManager.instance.getCoinStore(lobbyStageSettings.lobbyTag, gameObject, currencyType, (coinStore) =>
			{
				if (coinStore == null)
				{
					return;
				}
				CoinStoreCollectComponent storeCollect = coinStore.getCoinstoreScreenObject().GetComponent<CoinStoreCollectComponent>();
				if (storeCollect != null)
				{
					storeCollect.setCollectState(AppEnvironment.instance.canCollectCoinStoreBonus(), player.hasTakenCoinStoreBonus);
					storeCollect.setCollectAmount(AppEnvironment.instance.getCollectCoinStoreAmount());
					storeCollect.onCollect += () => onCoinStoreCollectPress(storeCollect.collectButton.transform.position);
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

		private void onCoinStoreCollectPress(Vector3 collectButtonPosition)
		{
			if (AppEnvironment.instance.canCollectCoinStoreBonus())
			{
				AppEnvironment.instance.CollectCoinStoreBonus();
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", lobbyStageSettings.lobbyTag));
				lobbyGUI.disableCoinStoreCollectIndication();
				lobbyGUI.shootCoinsAnimationFromPosition(collectButtonPosition);
				lobbyGUI.setBalance(player.getBalance());
				updateStageLockStates();
			}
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

		// The race board opens on the running race (a second press closes it); without one the GUI says why.
		private void openCompetitionInfo()
		{
			IRaceLobbyGUI raceLobbyGUI = lobbyGUI as IRaceLobbyGUI;
			if (m_RaceState != e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE)
			{
				if (raceLobbyGUI != null && m_RaceState == e_raceStates.NO_INTERNET_CONNECTION_STATE)
				{
					raceLobbyGUI.showRaceNoConnection();
				}
				else if (raceLobbyGUI != null)
				{
					raceLobbyGUI.showRaceNotActive();
				}
				return;
			}
			if (m_RaceLeaderboard == null)
			{
				GameObject leaderboardPrefab = ResourceManager.sharedManager.LoadPrefab("RaceLeaderboard", lobbyStageSettings.lobbyTag);
				GameObject leaderboard = (GameObject)Instantiate(leaderboardPrefab);
				leaderboard.transform.SetParent(transform, false);
				m_RaceLeaderboard = leaderboard.GetComponent<RaceLeaderboardScript>();
				m_RaceLeaderboard.setRaceManager(raceManager);
			}
			m_RaceLeaderboard.setLobbyStateOpen();
		}

		// The board opened from the lobby is drawn from each poll's answer.
		private void onRaceLeaderboardUpdated()
		{
			if (m_RaceLeaderboard != null)
			{
				m_RaceLeaderboard.onRaceInfoPollingSuccess();
			}
		}

		// The race badges and the race board follow the race: its machines and time while it runs, the
		// no-connection state while the server can't be reached, the race-over state when it ends.
		private void updateRace()
		{
			e_raceStates state = e_raceStates.CONNECTED_WITH_NO_RACE_STATE;
			if (raceManager.isRaceEnabled && raceManager.isRaceConnected)
			{
				state = e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE;
			}
			else if (raceManager.isRaceEnabled)
			{
				// Until the race's first answer it is neither shown nor taken for lost.
				state = m_RaceState == e_raceStates.FIRST_CONNECTION_STATE ? m_RaceState : e_raceStates.NO_INTERNET_CONNECTION_STATE;
			}
			if (state != m_RaceState)
			{
				if (state == e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE)
				{
					lobbyGUI.setCompetitionMachinesByName(raceManager.raceMachines.ToArray());
					lobbyGUI.setCompetitionActive(true);
				}
				else if (state == e_raceStates.NO_INTERNET_CONNECTION_STATE)
				{
					lobbyGUI.setCompetitionNoConnectionState();
					if (m_RaceLeaderboard != null)
					{
						m_RaceLeaderboard.handleMidRaceDisconnect();
					}
				}
				else if (m_RaceState == e_raceStates.FIRST_CONNECTION_STATE)
				{
					lobbyGUI.setCompetitionActive(false);
				}
				else
				{
					lobbyGUI.setCompetitionOverState();
					lobbyGUI.clearCompetitionIndications();
					if (m_RaceLeaderboard != null)
					{
						m_RaceLeaderboard.onRaceDisabled();
					}
				}
				m_RaceState = state;
			}
			if (state == e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE)
			{
				lobbyGUI.setCompetitionTimeLeft(raceManager.formattedRaceTime);
				if (m_RaceLeaderboard != null)
				{
					m_RaceLeaderboard.updateRaceTimer();
				}
			}
		}

		// The featured machine is shown, and the machines the player claimed open for their time.
		private void onFeaturedMachinesFetched()
		{
			string[] featuredMachines = AppEnvironment.instance.featuredMachineManager.unlockedMachines;
			if (featuredMachines.Length > 0)
			{
				lobbyGUI.setFeaturedMachineByName(featuredMachines[0], updateStageLockStates);
			}
			updateStageLockStates();
		}

		// The first lobby of a day starts or continues the player's run of days; it is what makes the daily bonus due.
		private bool startsNewDay()
		{
			DateTime today = DateTime.Now.Date;
			DateTime lastPlayed = player.getLastPlayedDate().Date;
			int daysPlayed = player.getConcurrentDaysPlayed();
			if (daysPlayed > 0 && lastPlayed == today)
			{
				return false;
			}
			player.setConcurrentDaysPlayed(daysPlayed > 0 && lastPlayed == today.AddDays(-1) ? daysPlayed + 1 : 1);
			player.setLastPlayedDate(DateTime.Now);
			return true;
		}

		// The daily bonus screen pays the player its day's bonus and shows the balance on the GUI; the GUI
		// hears of it too.
		private void showDailyBonus()
		{
			GameObject dailyBonusObject = (GameObject)Instantiate(ResourceManager.sharedManager.LoadPrefab("DailyBonusScreen", lobbyStageSettings.lobbyTag));
			IDailyBonus dailyBonus = (IDailyBonus)dailyBonusObject.GetComponent(typeof(IDailyBonus));
			dailyBonus.Construct(player, lobbyGUI);
			dailyBonus.Show(updateStageLockStates);
			lobbyGUI.OnShowDailyBonus(lobbyStageSettings.lobbyTag, player, onFacebookConnectDone, onDailyBonusWin);
		}

		// The bonus was paid to the player: the balance and the machines it opens show it.
		private void onDailyBonusWin(long win)
		{
			lobbyGUI.setBalance(player.getBalance());
			updateStageLockStates();
		}

		private void onFreeSpinsGiftAdd(int freeSpins, int bet, List<string> stages)
		{
			openFreeSpinsMachineSelection(new UserGift { freeSpins = freeSpins, bet = bet, stages = new List<string>(stages) });
		}

		// The player picks one of the gift's machines; it opens with the gifted spins.
		private void openFreeSpinsMachineSelection(UserGift gift)
		{
			GameObject selectionObject = (GameObject)Instantiate(ResourceManager.sharedManager.LoadPrefab("FreeSpinsMachineSelection", lobbyStageSettings.lobbyTag));
			selectionObject.transform.SetParent(transform, false);
			FreeSpinsMachineSelection selection = selectionObject.GetComponent<FreeSpinsMachineSelection>();
			selection.Setup(gift.stages, null);
			foreach (VegasSlotsMachineButton machineButton in selection.getMachineButtonsList())
			{
				machineButton.onMachinePress = stageName =>
				{
					selectionObject.GetComponent<Screen>().Close();
					AppEnvironment.instance.setPendingStageData(stageName, gift);
					m_stageOpener.startOpenStageRequest(stageName, player);
				};
			}
		}

		// A claimed Facebook gift sends one back to its sender.
		private void onSendGift(List<string> recipients, FBGiftsService.GIFT_TYPE giftType)
		{
			FBGiftsService.instance.SendGift(recipients, giftType, sentGiftType =>
			{
				GameObject sentScreen = (GameObject)Instantiate(ResourceManager.sharedManager.LoadPrefab("FBGiftSentSuccessFullyScreen", lobbyStageSettings.lobbyTag));
				sentScreen.GetComponent<FBGiftSentSuccessFullyScreen>().Setup(sentGiftType);
			}, () =>
			{
				DialogManager.sharedManager().displayAlert("Gift Service Error", "Could not complete your action, please check your internet connection", "OK", string.Empty);
			});
		}

		private void openFanPage()
		{
			Tools.openUrl(FAN_PAGE_URL + "?device_id=" + player.getDeviceId() + "&app_id=" + GameConfig.data.APP_ID);
		}

		void OnDestroy()
		{
			m_stageOpener.Unsubscribe();
			InboxService.instance.onFreeSpinsGiftAdd -= onFreeSpinsGiftAdd;
			InboxService.instance.onSendGift -= onSendGift;
			if (raceManager != null)
			{
				raceManager.onLeaderboardUpdated -= onRaceLeaderboardUpdated;
			}
			if (!AppEnvironment.wasDestroyed)
			{
				AppEnvironment.instance.onCollectChange -= onCollectChange;
				AppEnvironment.instance.onCoinStoreCollectChange -= onCoinStoreCollectChange;
				if (AppEnvironment.instance.featuredMachineManager != null)
				{
					AppEnvironment.instance.featuredMachineManager.onGetFeaturedMachinesSuccess -= onFeaturedMachinesFetched;
					AppEnvironment.instance.featuredMachineManager.onMachineTimeOut -= updateStageLockStates;
				}
			}
		}
	}
}
