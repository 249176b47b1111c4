using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	// The lobby stage: machine unlocks, what a machine press leads to, a pack bought from the store it
	// opens, inbox claims and the lobby's saved data.
	public class LobbyTests : StartTest
	{
		// The lobby extension's GUI, as far as the lobby's decisions show on it.
		class TestLobbyGUI : AbstractLobbyGUI
		{
			public Dictionary<string, bool> locks = new Dictionary<string, bool>();
			public List<string> lockedPresses = new List<string>(), launched = new List<string>();
			public List<(string stage, bool ok, string message)> downloads = new List<(string, bool, string)>();
			public override void setStageLockState(string stageName, bool isLocked) { locks[stageName] = isLocked; }
			public override void runStageLockedAnimationSequence(string stageName, Action onComplete) { lockedPresses.Add(stageName); onComplete(); }
			public override void runStageLaunchAnimationSequence(string stageName, Action onComplete) { launched.Add(stageName); onComplete(); }
			public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString) { downloads.Add((stageName, downloadSucceeded, resultString)); }
			public override void setLevelProgress(int level, long progress) { }
			public override void setLevel(int level) { }
			public override void setCollectState(bool canCollect, string collectTimeString) { }
			public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore) { }
			public override void disableCoinStoreCollectIndication() { }
			public override void setBalance(long balance) { }
			public override void setBalanceImmediate(long balance) { }
			public override void setBalance(long balance, float duration) { }
			public override void shootCoinsAnimation() { }
			public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition) { }
			public override void shootPremiumCoinsAnimationFromPosition(Vector3 shootingSourcePosition) { }
			public override void setStagesRequirements(List<StageRequirements> listOfRequirements) { }
			public override void setStageDownloadProgress(string stageName, float progress) { }
			public override void onStageDownloadStarted(string stageName) { }
			public override void SetUIStatus(bool enabled) { }
			public override void setStageDownloadStatus(string stageName, bool isDownloading) { }
			public ITabProvider tabProvider;
			public bool popularFetched;
			public override void initializeTabGui(ITabProvider tabProvider, RaceManager raceManger) { this.tabProvider = tabProvider; }
			public override void onTabFetchingRequestComplete() { popularFetched = true; }
		}

		class MachineStage : AbstractStage
		{
			public override void setPlayer(Player player) { }
			public override string getStageName() { return "m1"; }
		}

		public LobbyTests()
		{
			typeof(InboxService).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			typeof(LobbyPersistentData).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		// The first scene with the lobby's stage prefab (its settings, GUI and Lobby) and four machines:
		// m1 and mdl at level 1 (mdl needs a bundle), m5 at level 5, m5rich at level 5 with a high balance.
		TestLobbyGUI OpenLobby(bool withTabs = false)
		{
			GameObject stage = Prefab("lobby/stage");
			if (withTabs) stage.AddComponent<PandaSlotsLobbyTabProvider>();
			LobbyStageSettings settings = stage.AddComponent<LobbyStageSettings>();
			settings.lobbyTag = "lobby";
			settings._extraPrefabs = new List<string>();
			settings._extraSounds = new List<string>();
			settings._requiredScenes = new List<string>();
			settings.excludedPreviewScreenStages = new List<string>();
			var gui = new GameObject("gui");
			gui.transform.SetParent(stage.transform, false);
			gui.AddComponent<TestLobbyGUI>();
			stage.AddComponent<Lobby>();
			Program.BuildFirstScene();
			foreach ((string name, int level, long balance, string bundle) in new[] { ("m1", 1, 0L, null), ("mdl", 1, 0L, "mdl"), ("m5", 5, 0L, null), ("m5rich", 5, 1000000000L, null) })
			{
				var configuration = new AssetBundleConfiguration { name = name, assetBundleType = AssetBundleType.Machine, version = bundle == null ? 0 : 1 };
				var requirements = new StageRequirements { stageName = name, requiredLevel = level, requiredBalance = balance, requiredAssetBundles = bundle == null ? new List<string>() : new List<string> { bundle } };
				// As if serialized in the scene's GameConfig: its lists and the lookups its Awake builds from them.
				GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS.Add(configuration);
				GameConfig.data.STAGES_REQUIREMENTS.Add(requirements);
				Field<Dictionary<string, AssetBundleConfiguration>>(GameConfig.data, "stageConfigurationsDictionary")[name] = configuration;
				Field<Dictionary<string, StageRequirements>>(GameConfig.data, "stageRequrementsDictionary")[name] = requirements;
			}
			EngineLoop.RunFrame();
			Settle();
			Assert.True(RunUntil(() => app.getStageName() == "lobby"));
			return UnityEngine.Object.FindObjectsOfType<TestLobbyGUI>().Single(found => found.gameObject.activeInHierarchy);
		}

		[Fact]
		public void MachinesUnlockByLevelBalanceOrAnEarlierUnlock()
		{
			TestLobbyGUI gui = OpenLobby();
			Assert.Equal((false, false, true, true), (gui.locks["m1"], gui.locks["mdl"], gui.locks["m5"], gui.locks["m5rich"]));
			Lobby lobby = gui.GetComponentInParent<Lobby>();

			// Reaching level 5 unlocks m5 (not m5rich, short of balance) and names it once as new.
			Assert.Empty(StageUnlock.getNewMachinesUnlockedForPlayer(player));
			player.addLevel(4);
			Assert.Equal(5, player.getLevel());
			Assert.Equal(new[] { "m5" }, StageUnlock.getNewMachinesUnlockedForPlayer(player));
			Assert.False(lobby.isStageLocked("m5"));
			Assert.True(lobby.isStageLocked("m5rich"));
			StageUnlock.setStageUnlockedToPlayerPreferences("m5");
			Assert.Empty(StageUnlock.getNewMachinesUnlockedForPlayer(player));

			// A stage unlocked before (saved flag, or opened this session) stays open whatever the player has.
			StageRequirements rich = GameConfig.data.STAGES_REQUIREMENTS.Single(r => r.stageName == "m5rich");
			Assert.True(StageUnlock.isStageLocked(rich, player));
			LobbyPersistentData.instance.SetStageUnlocked("m5rich");
			Assert.False(StageUnlock.isStageLocked(rich, player));
			Assert.False(lobby.isStageLocked("m5rich"));
			StageUnlock.setStageUnlockedToPlayerPreferences("m5rich");
			typeof(LobbyPersistentData).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			Assert.False(StageUnlock.isStageLocked(rich, player));
			Assert.False(lobby.isStageLocked("nosuchstage"));
		}

		[Fact]
		public void AMachinePressIsRefusedDownloadedOrEntered()
		{
			TestLobbyGUI gui = OpenLobby();
			gui.OnMachinePress("m5");
			Assert.Equal(new[] { "m5" }, gui.lockedPresses);

			// No bundles here: the download fails, the GUI is told and the lobby stays.
			gui.OnMachinePress("mdl");
			Assert.True(RunUntil(() => gui.downloads.Count > 0));
			Assert.Equal(("mdl", false), (gui.downloads[0].stage, gui.downloads[0].ok));
			Assert.Contains("Download failed", gui.downloads[0].message);
			Assert.Empty(gui.launched);

			Prefab("m1/stage").AddComponent<MachineStage>();
			gui.OnMachinePress("m1");
			Assert.Equal(new[] { "m1" }, gui.launched);
			Assert.True(RunUntil(() => app.getStageName() == "m1"));
			Assert.Equal("m1", player.lobbyPlayerPrefrenceData.getRecentMachinesPlayed().First());
		}

		[Fact]
		public void ARaceMachineOpensWithTheLobbysRace()
		{
			RaceManager race = new GameObject("RaceManager").AddComponent<RaceManager>();
			race.raceMachines = new List<string> { "m1" };
			race.isRaceEnabled = true;
			race.raceTimeLeft = 60f;
			TestLobbyGUI gui = OpenLobby();
			Prefab("m1/stage").AddComponent<MachineStage>();
			gui.OnMachinePress("m1");
			Assert.True(RunUntil(() => app.getStageName() == "m1"));
			MachineStage machine = UnityEngine.Object.FindObjectsOfType<MachineStage>().Single(found => found.gameObject.activeInHierarchy);
			Assert.Same(race, Assert.IsType<RaceStageData>(machine.getStageData()).raceManager);
		}

		[Fact]
		public void APaidPackIsCreditedAndAnUnpaidOneIsNot()
		{
			TestLobbyGUI gui = OpenLobby();
			GameObject storePrefab = Prefab("lobby/CoinStoreScreen");
			storePrefab.AddComponent<Screen>();
			CoinStoreScreen store = storePrefab.AddComponent<CoinStoreScreen>();
			store.closeButton = new GameObject("close").AddComponent<tk2dUIItem>();
			store.buyButton = new GameObject("buy").AddComponent<tk2dUIItem>();
			store.closeButton.transform.SetParent(storePrefab.transform, false);
			store.buyButton.transform.SetParent(storePrefab.transform, false);
			store.coinPackButtons = Enumerable.Range(0, 8).Select(i =>
			{
				var button = new GameObject("pack" + i);
				button.transform.SetParent(storePrefab.transform, false);
				button.AddComponent<CoinPackButton>();
				return button.AddComponent<tk2dUIItem>();
			}).ToArray();

			gui.OnOpenStore();
			CoinStoreScreen opened = UnityEngine.Object.FindObjectsOfType<CoinStoreScreen>().Single(found => found.gameObject.activeInHierarchy);
			EngineLoop.RunFrame();
			CoinPackData first = CoinStoreManager.instance.getCoinPacks()[0];
			long before = player.getBalance();
			bool cancelled = false;
			BillingManager.sharedManager().OnPurchasedCancelled += () => cancelled = true;

			opened.buyButton.SimulateClick();
			Settle();
			Assert.True(cancelled);
			Assert.Equal(before, player.getBalance());
			Assert.Empty(server.Purchases);

			AppStore.Store.ApproveNextPurchase();
			opened.buyButton.SimulateClick();
			Settle();
			Assert.Equal(before + first.totalCoins, player.getBalance());
			Assert.Single(server.Purchases);
		}

		[Fact]
		public void AnInboxGiftIsClaimedIntoTheBalance()
		{
			OpenLobby();
			server.SetReply("inbox", "{\"success\":true,\"messages\":[{\"id\":\"m1\",\"type\":\"gift\",\"amount\":500}]}");
			InboxService inbox = InboxService.instance;
			inbox.Setup(player);
			Settle();
			Assert.Equal(1, inbox.messageCount);

			int added = 0;
			inbox.onBalanceAdd += (amount, position) => added += amount;
			bool claimed = false;
			inbox.SendRequest(inbox.getMessageByID("m1"), () => claimed = true, (state, reason) => Assert.Fail(reason), InboxService.REQUEST_TYPE.CLAIM);
			Settle();
			Assert.True(claimed);
			Assert.Equal((500, 0), (added, inbox.messageCount));

			// A refused claim keeps the message and says why.
			server.SetReply("inbox", "{\"success\":true,\"messages\":[{\"id\":\"m2\",\"type\":\"gift\",\"amount\":100}]}");
			inbox.PollInbox(null);
			Settle();
			server.SetReply("inbox", "{\"success\":false,\"error\":\"bad_action\",\"reason\":\"claimed\"}");
			InboxService.CLAIM_FAILURE_STATES failure = InboxService.CLAIM_FAILURE_STATES.CONNECTION_ERROR;
			inbox.SendRequest(inbox.getMessageByID("m2"), () => Assert.Fail("claimed twice"), (state, reason) => failure = state, InboxService.REQUEST_TYPE.CLAIM);
			Settle();
			Assert.Equal((InboxService.CLAIM_FAILURE_STATES.BAD_ACTION, 1, 500), (failure, inbox.messageCount, added));
		}

		[Fact]
		public void TheLobbysTabProviderFeedsTheGuiItsMachines()
		{
			TestLobbyGUI gui = OpenLobby(withTabs: true);
			Assert.Same(gui.GetComponentInParent<PandaSlotsLobbyTabProvider>(), gui.tabProvider);
			Assert.Equal(new[] { "m1", "mdl", "m5", "m5rich" }, gui.tabProvider.getMachinesListForTab(eTabType.ALL));
			Assert.Equal(new[] { 1, 1, 1, 1 }, gui.tabProvider.getBlockSizesForTab(eTabType.ALL));
			gui.OnMachineFavoritePress("m5");
			Assert.Equal(new[] { "m5" }, gui.tabProvider.getMachinesListForTab(eTabType.FAVORITES));
			gui.OnMachineFavoritePress("m5");
			Assert.Empty(gui.tabProvider.getMachinesListForTab(eTabType.FAVORITES));
			// The popular list is asked of the server, and the GUI hears when it came.
			Assert.True(RunUntil(() => gui.popularFetched));
			Assert.Single(server.Received("getpopularmachines"));
		}

		[Fact]
		public void FavouriteAndRecentMachinesAreKeptForTheNextStart()
		{
			TestLobbyGUI gui = OpenLobby();
			gui.OnMachineFavoritePress("m1");
			gui.OnMachineFavoritePress("m5");
			gui.OnMachineFavoritePress("m1");
			player.lobbyPlayerPrefrenceData.addMachineToRecent("m5");
			Restart();
			Settle();
			Assert.Equal(new[] { "m5" }, player.lobbyPlayerPrefrenceData.getFavoriteMachines());
			Assert.Equal("m5", player.lobbyPlayerPrefrenceData.getRecentMachinesPlayed().First());
		}

		// ---- Bundle downloads ----

		// A pressed machine's bundle is asked of the server: its refusal fails the download, an answer brings the bundle.
		[Fact]
		public void ABundleDownloadFailsOrArrivesByTheServersAnswer()
		{
			OpenLobby();
			var results = new List<AssetBundleManager.DownloadCompletionResult>();
			AssetBundleManager.instance.onDownloadCompleted += (stage, info) => results.Add(info.result);
			AbstractLobbyGUI gui = UnityEngine.Object.FindObjectOfType<AbstractLobbyGUI>();
			gui.OnMachinePress("mdl");
			Assert.True(RunUntil(() => results.Count > 0));
			Assert.Equal(AssetBundleManager.DownloadCompletionResult.DownloadFailed, results[0]);
			Assert.Single(server.Received("bundles/mdl"));

			server.SetReply("bundles/mdl", "bundle");
			gui.OnMachinePress("mdl");
			Assert.True(RunUntil(() => AssetBundleManager.instance.isAssetBundleLoaded("mdl")));
		}
	}
}
