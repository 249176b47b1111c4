/*
 * Builds lobby stage prefabs in code and starts the first scene on them. OpenLobby uses a
 * recording GUI, TestLobbyGUI, which notes each lock state, press, launch and download the Lobby
 * reports. OpenPandaLobby wires the full Panda GUI, its news stand, tab buttons and two machine
 * button prefabs. Both end in StartLobby, which registers four machines in GameConfig and waits
 * until the app's stage is the lobby. The constructor clears two static singletons, so unlocks and
 * inbox messages never pass from one test to the next. Server replies are set before the lobby
 * starts or polls, and tests then step the engine loop until the expected state appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	// The lobby stage: machine unlocks, what a machine press leads to, a pack bought from the store it
	// opens, inbox gifts, the race badges, featured machines, the daily bonus and the lobby's saved data.
	public class LobbyTests : StartTest
	{
		// The lobby extension's GUI, as far as the lobby's decisions show on it.
		class TestLobbyGUI : AbstractLobbyGUI
		{
			/// <summary>
			/// Holds the last lock state the lobby set for each stage name; a name the lobby never
			/// set has no entry, so indexing it throws.
			/// </summary>
			public Dictionary<string, bool> locks = new Dictionary<string, bool>();
			public List<string> lockedPresses = new List<string>(), launched = new List<string>();
			public List<(string stage, bool ok, string message)> downloads = new List<(string, bool, string)>();
			public override void setStageLockState(string stageName, bool isLocked) { locks[stageName] = isLocked; }
			/// <summary>
			/// Calls onComplete at once, so the lobby's sequence goes on with no animation time.
			/// </summary>
			public override void runStageLockedAnimationSequence(string stageName, Action onComplete) { lockedPresses.Add(stageName); onComplete(); }
			/// <summary>
			/// Records the launch and completes at once, which lets the lobby replace the stage
			/// with the pressed machine.
			/// </summary>
			public override void runStageLaunchAnimationSequence(string stageName, Action onComplete) { launched.Add(stageName); onComplete(); }
			public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString) { downloads.Add((stageName, downloadSucceeded, resultString)); }
			public override void setLevelProgress(int level, long progress) { }
			public override void setLevel(int level) { }
			public override void setCollectState(bool canCollect, string collectTimeString) { }
			public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore) { }
			/// <summary>
			/// Counts the calls, so the store test can show that two collect clicks disable the
			/// indication only once.
			/// </summary>
			public int storeIndicationsDisabled;
			public override void disableCoinStoreCollectIndication() { storeIndicationsDisabled++; }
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
			/// <summary>
			/// Keeps the provider the lobby hands over, so tests can ask it for tab lists directly.
			/// </summary>
			public override void initializeTabGui(ITabProvider tabProvider, RaceManager raceManger) { this.tabProvider = tabProvider; }
			public override void onTabFetchingRequestComplete() { popularFetched = true; }
		}

		/// <summary>
		/// The stage a launch opens; its name m1 is what app.getStageName reports once the machine
		/// is entered.
		/// </summary>
		class MachineStage : AbstractStage
		{
			public override void setPlayer(Player player) { }
			public override string getStageName() { return "m1"; }
		}

		public LobbyTests()
		{
			// Nulling the static instance fields makes the next use of InboxService and
			// LobbyPersistentData build fresh ones. Tests run one at a time, as the assembly
			// attribute sets, so no other test is using these statics while they are cleared.
			typeof(InboxService).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			typeof(LobbyPersistentData).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		// The first scene with the lobby's stage prefab (its settings, GUI and Lobby) and four machines:
		// m1 and mdl at level 1 (mdl needs a bundle), m5 at level 5, m5rich at level 5 with a high balance.
		TestLobbyGUI OpenLobby(bool withTabs = false)
		{
			GameObject stage = Prefab("lobby/stage");
			// With the provider on the stage, the lobby passes it to initializeTabGui, which
			// stores it in tabProvider.
			if (withTabs) stage.AddComponent<PandaSlotsLobbyTabProvider>();
			LobbySettings(stage);
			Part(stage, "gui", typeof(TestLobbyGUI));
			stage.AddComponent<Lobby>();
			StartLobby();
			// Exactly one GUI must be active in the hierarchy; Single throws if there is none or
			// there are two.
			return UnityEngine.Object.FindObjectsOfType<TestLobbyGUI>().Single(found => found.gameObject.activeInHierarchy);
		}

		static LobbyStageSettings LobbySettings(GameObject stage)
		{
			LobbyStageSettings settings = stage.AddComponent<LobbyStageSettings>();
			// The tag "lobby" is the stage name that StartLobby waits for.
			settings.lobbyTag = "lobby";
			// The lists are set empty rather than left null, so the lobby has nothing extra to
			// load or require.
			settings._extraPrefabs = new List<string>();
			settings._extraSounds = new List<string>();
			settings._requiredScenes = new List<string>();
			settings.excludedPreviewScreenStages = new List<string>();
			return settings;
		}

		static void StartLobby()
		{
			Program.BuildFirstScene();
			GameConfig config = (GameConfig)GameConfig.data;
			// Lets AClaimedFeaturedMachineIsOpenForItsTime ask the server for featured machines;
			// hasInboxService is set on a non-public field through Serialized.
			config.hasFeaturedMachineFromServer = true;
			Serialized(config, "hasInboxService", true);
			// The rows are name, required level, required balance and bundle. m1 and mdl open at
			// level 1, and only mdl needs a bundle, version 1. m5 opens at level 5, and m5rich
			// needs level 5 and a balance of 1000000000. A row with no bundle gets version 0 and
			// an empty bundle list.
			foreach ((string name, int level, long balance, string bundle) in new[] { ("m1", 1, 0L, null), ("mdl", 1, 0L, "mdl"), ("m5", 5, 0L, null), ("m5rich", 5, 1000000000L, null) })
			{
				var configuration = new AssetBundleConfiguration { name = name, assetBundleType = AssetBundleType.Machine, version = bundle == null ? 0 : 1 };
				var requirements = new StageRequirements { stageName = name, requiredLevel = level, requiredBalance = balance, requiredAssetBundles = bundle == null ? new List<string>() : new List<string> { bundle } };
				// As if serialized in the scene's GameConfig: its lists and the lookups its Awake builds from them.
				GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS.Add(configuration);
				GameConfig.data.STAGES_REQUIREMENTS.Add(requirements);
				// The lookups are keyed by name, so a repeated name would overwrite its lookup
				// entry while adding a second list entry.
				Field<Dictionary<string, AssetBundleConfiguration>>(GameConfig.data, "stageConfigurationsDictionary")[name] = configuration;
				Field<Dictionary<string, StageRequirements>>(GameConfig.data, "stageRequrementsDictionary")[name] = requirements;
			}
			EngineLoop.RunFrame();
			Settle();
			// The lobby is ready only once the app names the lobby's stage as current.
			Assert.True(RunUntil(() => app.getStageName() == "lobby"));
		}

		// A part of a prefab: a child object with its components.
		static GameObject Part(GameObject parent, string name, params Type[] components)
		{
			var part = new GameObject(name);
			// worldPositionStays is false, so the part keeps its local position under the parent.
			part.transform.SetParent(parent.transform, false);
			foreach (Type component in components) part.AddComponent(component);
			return part;
		}

		static T Part<T>(GameObject parent, string name, params Type[] components) where T : Component
		{
			// T is put first, so it is added even when no other types are given and
			// GetComponent<T> returns that component.
			return Part(parent, name, components.Prepend(typeof(T)).ToArray()).GetComponent<T>();
		}


		// The Panda lobby's stage prefab: the Lobby with its settings, tab provider, PandaLobby and news stand,
		// the Panda GUI with its parts, and a button prefab for each machine the server names popular (m1, m5).
		PandaSlotsLobbyGUI OpenPandaLobby(Action<LobbyStageSettings> lobbySettings = null)
		{
			GameObject stage = Prefab("lobby/stage");
			LobbyStageSettings settings = LobbySettings(stage);
			// The caller's flags, such as hasRace or hasDailyBonus, are set before Lobby is added,
			// so the lobby starts with them.
			if (lobbySettings != null) lobbySettings(settings);
			stage.AddComponent<PandaSlotsLobbyTabProvider>();
			stage.AddComponent<Lobby>();
			PandaSlotsLobbyGUI gui = Part<PandaSlotsLobbyGUI>(stage, "gui");
			PandaNewsStand newsStand = Part<PandaNewsStand>(stage, "news", typeof(tk2dSwipe));
			// The swipe and the GUI links are non-public serialized fields, set by name.
			Serialized(newsStand, "m_Swipe", newsStand.GetComponent<tk2dSwipe>());
			PandaLobby pandaLobby = stage.AddComponent<PandaLobby>();
			Serialized(pandaLobby, "m_GUI", gui);
			Serialized(pandaLobby, "m_NewsStand", newsStand);

			GameObject g = gui.gameObject;
			gui.bottomBarObject = Part(g, "bottom bar");
			gui.openStoreButton = Part<tk2dUIItem>(g, "store", typeof(tk2dSprite));
			gui.openPremiumStoreButton = Part<tk2dUIItem>(g, "premium store");
			gui.settingsButton = Part<tk2dUIItem>(g, "settings");
			gui.inboxButton = Part<tk2dUIItem>(g, "inbox");
			gui.inboxMessageCountHolder = Part(g, "inbox count");
			gui.coinToShootPrefab = Part(g, "coin");
			foreach (string text in new[] { "balanceTextObject", "premiumBalanceTextObject", "levelLabelObject", "levelProgressLabelObject", "inboxMessageCountText" })
			{
				// Each text field is looked up by name and given its own child with a TextMeshPro.
				typeof(PandaSlotsLobbyGUI).GetField(text).SetValue(gui, Part(g, text, typeof(TMPro.TextMeshPro)));
			}
			gui.levelProgress = Part<tk2dUIProgressBar>(g, "level progress");
			gui.collectButton = Part<PandaSlotsLobbyCollectButton>(g, "collect", typeof(tk2dUIItem));
			// The collect button listens to the tk2dUIItem on its own object, so its clicks come
			// from gui.collectButton.button.
			gui.collectButton.button = gui.collectButton.GetComponent<tk2dUIItem>();
			gui.collectButton.timeText = Part<TMPro.TextMeshPro>(gui.collectButton.gameObject, "time");
			gui.collectButton.enableCollectObject = Part(gui.collectButton.gameObject, "ready");
			gui.collectButton.disableCollectObject = Part(gui.collectButton.gameObject, "waiting");
			gui.coinStoreCollectIndication = Part(g, "store bonus", typeof(CoinStoreCollectIndicationAnimation));
			// The store bonus indication starts hidden.
			gui.coinStoreCollectIndication.SetActive(false);
			gui.competitionInfoButtonObject = Part(g, "race info", typeof(TMPro.TextMeshPro), typeof(tk2dUIItem));
			gui.scrollArea = Part<tk2dUIScrollableArea>(g, "scroll");
			gui.machineButtonsContainer = Part(g, "machines");
			gui.machineInstantiationPoint = Part(gui.machineButtonsContainer, "first machine");
			gui.machineInstantiationPoint.transform.localPosition = new Vector3(100, 0, 0);
			Serialized(gui, "m_VideoPromotionBtn", Part<tk2dUIItem>(g, "video"));
			Serialized(gui, "homeAllButton", Part<tk2dUIItem>(g, "home", typeof(tk2dSprite), typeof(BoxCollider)));
			Serialized(gui, "raceTabDisableLayer", Part(g, "race tab off"));
			foreach (string tab in new[] { "popularTabButton", "allTabButton", "recentTabButton", "raceTabButton", "favoritesTabButton" })
			{
				Serialized(gui, tab, Part<tk2dUIItem>(g, tab, typeof(tk2dSprite)));
			}

			// Only m1 and m5 get button prefabs, the two machines the popular reply below names,
			// so the lobby ends up with exactly two buttons.
			foreach (string machine in new[] { "m1", "m5" })
			{
				GameObject buttonPrefab = Prefab("lobby/" + machine);
				PandaSlotsLobbyMachineButton button = buttonPrefab.AddComponent<PandaSlotsLobbyMachineButton>();
				button.machineName = machine;
				button.button = buttonPrefab.AddComponent<tk2dUIItem>();
				button.machineLockLayer = Part<PandaSlotsLobbyMachineLockLayer>(buttonPrefab, "lock", typeof(TMPro.TextMeshPro));
				Serialized(button.machineLockLayer, "m_lockedToolTipText", button.machineLockLayer.GetComponent<TMPro.TextMeshPro>());
			}
			// These prefabs are the race badge, the coin shot at the balance, and the timed unlock
			// badge with the "time" text that the featured test reads.
			Prefab("ActiveCompetitionIndication");
			Prefab(Tools.k_coinToShootAtBalanceName);
			Part(Prefab("TimedUnlockIndication"), "time", typeof(TMPro.TextMeshPro));
			server.SetReply("getpopularmachines", "{\"machines\":[\"m1\",\"m5\"]}");
			StartLobby();
			// The buttons appear only after the popular reply has been handled, so this wait
			// covers that reply.
			Assert.True(RunUntil(() => Buttons().Length == 2));
			return UnityEngine.Object.FindObjectsOfType<PandaSlotsLobbyGUI>().Single(found => found.gameObject.activeInHierarchy);
		}

		static PandaSlotsLobbyMachineButton[] Buttons()
		{
			return UnityEngine.Object.FindObjectsOfType<PandaSlotsLobbyMachineButton>();
		}

		static PandaSlotsLobbyMachineButton Button(string machine)
		{
			// Single throws unless exactly one button names the machine.
			return Buttons().Single(button => button.machineName == machine);
		}

		[Fact]
		public void MachinesUnlockByLevelBalanceOrAnEarlierUnlock()
		{
			TestLobbyGUI gui = OpenLobby();
			// At level 1 only m1 and mdl are open; m5 and m5rich both need level 5.
			Assert.Equal((false, false, true, true), (gui.locks["m1"], gui.locks["mdl"], gui.locks["m5"], gui.locks["m5rich"]));
			Lobby lobby = gui.GetComponentInParent<Lobby>();

			// Reaching level 5 unlocks m5 (not m5rich, short of balance) and names it once as new.
			Assert.Empty(StageUnlock.getNewMachinesUnlockedForPlayer(player));
			// addLevel(4) takes the player from level 1 to 5.
			player.addLevel(4);
			Assert.Equal(5, player.getLevel());
			// Only m5 is newly open; m5rich still lacks its balance.
			Assert.Equal(new[] { "m5" }, StageUnlock.getNewMachinesUnlockedForPlayer(player));
			Assert.False(lobby.isStageLocked("m5"));
			Assert.True(lobby.isStageLocked("m5rich"));
			// Once m5 is saved to preferences as unlocked, it is no longer named as new.
			StageUnlock.setStageUnlockedToPlayerPreferences("m5");
			Assert.Empty(StageUnlock.getNewMachinesUnlockedForPlayer(player));

			// A stage unlocked before (saved flag, or opened this session) stays open whatever the player has.
			StageRequirements rich = GameConfig.data.STAGES_REQUIREMENTS.Single(r => r.stageName == "m5rich");
			Assert.True(StageUnlock.isStageLocked(rich, player));
			// A stage marked unlocked in this session's persistent data opens whatever the
			// player's balance.
			LobbyPersistentData.instance.SetStageUnlocked("m5rich");
			Assert.False(StageUnlock.isStageLocked(rich, player));
			Assert.False(lobby.isStageLocked("m5rich"));
			StageUnlock.setStageUnlockedToPlayerPreferences("m5rich");
			// After the instance is cleared, a fresh LobbyPersistentData is used, yet m5rich stays
			// open through the flag saved in preferences.
			typeof(LobbyPersistentData).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			Assert.False(StageUnlock.isStageLocked(rich, player));
			// A stage name with no requirements is not locked.
			Assert.False(lobby.isStageLocked("nosuchstage"));

			// A stage of the player's level with no bundle configuration is not a machine, so never named new.
			GameConfig.data.STAGES_REQUIREMENTS.Add(new StageRequirements { stageName = "m5nobundle", requiredLevel = 5, requiredAssetBundles = new List<string>() });
			Assert.Empty(StageUnlock.getNewMachinesUnlockedForPlayer(player));
		}

		[Fact]
		public void AMachinePressIsRefusedDownloadedOrEntered()
		{
			TestLobbyGUI gui = OpenLobby();
			// m5 is locked at level 1, so the press runs only the locked sequence.
			gui.OnMachinePress("m5");
			Assert.Equal(new[] { "m5" }, gui.lockedPresses);

			// No bundles here: the download fails, the GUI is told and the lobby stays.
			gui.OnMachinePress("mdl");
			Assert.True(RunUntil(() => gui.downloads.Count > 0));
			Assert.Equal(("mdl", false), (gui.downloads[0].stage, gui.downloads[0].ok));
			Assert.Contains("Download failed", gui.downloads[0].message);
			Assert.Empty(gui.launched);

			// With an m1 stage prefab in place, the launch has a stage to open.
			Prefab("m1/stage").AddComponent<MachineStage>();
			gui.OnMachinePress("m1");
			Assert.Equal(new[] { "m1" }, gui.launched);
			Assert.True(RunUntil(() => app.getStageName() == "m1"));
			// The machine entered goes to the front of the recent machines.
			Assert.Equal("m1", player.lobbyPlayerPrefrenceData.getRecentMachinesPlayed().First());
		}

		// The race that runs, as the scene's race manager holds it.
		static RaceManager Race(float seconds, string machine)
		{
			RaceManager race = new GameObject("RaceManager").AddComponent<RaceManager>();
			// The race is enabled directly, with its machine list and time left, without a server
			// poll.
			race.raceMachines = new List<string> { machine };
			race.isRaceEnabled = true;
			race.raceTimeLeft = seconds;
			return race;
		}

		[Fact]
		public void ARaceMachineOpensWithTheLobbysRace()
		{
			// The race exists before the lobby opens; the machine entered from the lobby must
			// carry that same RaceManager in its stage data.
			RaceManager race = Race(60f, "m1");
			TestLobbyGUI gui = OpenLobby();
			Prefab("m1/stage").AddComponent<MachineStage>();
			gui.OnMachinePress("m1");
			Assert.True(RunUntil(() => app.getStageName() == "m1"));
			MachineStage machine = UnityEngine.Object.FindObjectsOfType<MachineStage>().Single(found => found.gameObject.activeInHierarchy);
			Assert.Same(race, Assert.IsType<RaceStageData>(machine.getStageData()).raceManager);
		}

		[Fact]
		public void TheStoresBonusIsCollectedOnceAndAPaidPackIsCreditedAndReported()
		{
			TestLobbyGUI gui = OpenLobby();
			GameObject storePrefab = Prefab("lobby/CoinStoreScreen");
			storePrefab.AddComponent<Screen>();
			CoinStoreScreen store = storePrefab.AddComponent<CoinStoreScreen>();
			store.closeButton = new GameObject("close").AddComponent<tk2dUIItem>();
			store.buyButton = new GameObject("buy").AddComponent<tk2dUIItem>();
			store.closeButton.transform.SetParent(storePrefab.transform, false);
			store.buyButton.transform.SetParent(storePrefab.transform, false);
			// The store gets eight pack buttons, each with a CoinPackButton.
			store.coinPackButtons = Enumerable.Range(0, 8).Select(i => Part<tk2dUIItem>(storePrefab, "pack" + i, typeof(CoinPackButton))).ToArray();
			CoinStoreCollectComponent storeBonus = storePrefab.AddComponent<CoinStoreCollectComponent>();
			storeBonus.collectButton = Part<tk2dUIItem>(storePrefab, "collect");
			storeBonus.amountLabelObject = Part(storePrefab, "amount", typeof(TMPro.TextMeshPro));

			gui.OnOpenStore();
			CoinStoreScreen opened = UnityEngine.Object.FindObjectsOfType<CoinStoreScreen>().Single(found => found.gameObject.activeInHierarchy);
			// A frame lets the opened store start before its buttons are clicked.
			EngineLoop.RunFrame();

			// The store's bonus is collected once, and the lobby's store indication goes.
			long bonus = app.getCollectCoinStoreAmount(), before = player.getBalance();
			opened.GetComponent<CoinStoreCollectComponent>().collectButton.SimulateClick();
			// The second click pays nothing, so the balance rises by the bonus only once and the
			// indication is disabled only once.
			opened.GetComponent<CoinStoreCollectComponent>().collectButton.SimulateClick();
			Assert.Equal((before + bonus, 1), (player.getBalance(), gui.storeIndicationsDisabled));

			CoinPackData first = CoinStoreManager.instance.getCoinPacks()[0];
			before = player.getBalance();
			bool cancelled = false;
			// The cancellation event shows that the first buy ended unpaid.
			BillingManager.sharedManager().OnPurchasedCancelled += () => cancelled = true;

			// With no approved purchase the buy is cancelled: the balance is unchanged and no
			// validation is sent.
			opened.buyButton.SimulateClick();
			Settle();
			Assert.True(cancelled);
			Assert.Equal(before, player.getBalance());
			Assert.Empty(server.Purchases);

			// A paid pack is credited and reported, and sent for validation, which the server refuses.
			AppStore.Store.ApproveNextPurchase();
			opened.buyButton.SimulateClick();
			// The server refuses validation, so the wait ends when the "invalid purchase" event
			// arrives; the coins are already credited by then.
			Assert.True(RunUntil(() => server.Events.Any(e => e["event_tag"] == "invalid purchase")));
			Assert.Equal(before + first.totalCoins, player.getBalance());
			var report = server.Events.Single(e => e["event_tag"] == "PURCHASE");
			var validation = Assert.Single(server.Purchases);
			// The report names the pack, the regular coin store, the LOBBY placement, no sale, the
			// coins as text and the device.
			Assert.Equal((first.coinPackTag, CoinStoreType.REGULAR_COIN_STORE.ToString(), "LOBBY", "N/A", first.totalCoins.ToString(), player.getDeviceId()), (report["packID"], report["source"], report["placement"], report["saleId"], report["coins"], report["device_id"]));
			// The validation carries the same receipt as the report, under the same key, with the
			// pack's dollar price.
			Assert.Equal((first.coinPackTag, report["reciept"], first.dollars.ToString()), (validation["packID"], validation["reciept"], validation["dollars"]));
			Assert.DoesNotContain(server.Events, e => e["event_tag"] == "valid purchase");
		}

		// Prices and amounts as the store and win screens show them: a price keeps its dot on a comma-decimal device,
		// and an amount a hair under a whole number shows that number.
		[Fact]
		public void PricesAndAmountsShowTheirOwnDigitsOnAnyDevice()
		{
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			try
			{
				// Under de-DE the culture's decimal sign is a comma; the prices must still read
				// 4.99 as "$4<sup>99</sup>" and 1234.5 as "$1,234<sup>50</sup>". The finally block
				// restores the culture for later tests.
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
				Assert.Equal(("$4<sup>99</sup>", "$1,234<sup>50</sup>"), (Tools.getPriceString(4.99), Tools.getPriceString(1234.5)));
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
			// 2.999 shows as "3", not "2".
			Assert.Equal("3", Tools.convertToThreeDigitWithDecimal(2.999f));
		}

		// Claimed through the inbox service as its screen claims: a gift's coins reach the balance; a free-spins
		// gift opens the machine selection with each of its machines, and the machine picked opens with the gift;
		// a refused claim says why.
		[Fact]
		public void InboxGiftsPayOrOpenTheirMachinesAndARefusedClaimSaysWhy()
		{
			GameObject selectionPrefab = Prefab("lobby/FreeSpinsMachineSelection");
			selectionPrefab.AddComponent<Screen>();
			FreeSpinsMachineSelection selection = selectionPrefab.AddComponent<FreeSpinsMachineSelection>();
			GameObject container = Part(selectionPrefab, "container");
			// The selection gets one machine button as a template; its tk2dUIItem and theme sprite
			// are the parts it is built from.
			VegasSlotsMachineButton machineButton = Part<VegasSlotsMachineButton>(container, "machine", typeof(tk2dUIItem));
			machineButton.button = machineButton.GetComponent<tk2dUIItem>();
			Part(machineButton.gameObject, "theme", typeof(tk2dSprite));
			Serialized(selection, "machineButton", machineButton);
			Serialized(selection, "m_Container", container);
			foreach (string button in new[] { "m_NextPage", "m_PrevPage", "m_CloseButton" }) Serialized(selection, button, Part<tk2dUIItem>(selectionPrefab, button));
			Serialized(selection, "m_tk2dSwipe", selectionPrefab.AddComponent<tk2dSwipe>());
			Serialized(selection, "indicationSprite", Part<tk2dSprite>(selectionPrefab, "page"));
			Prefab("m1/stage").AddComponent<MachineStage>();
			// The inbox holds three messages: a gift of 500, a free-spins message of 10 spins at
			// bet 100 for m5 then m1, and a gift of 100.
			server.SetReply("inbox", "{\"success\":true,\"messages\":[{\"id\":\"g\",\"type\":\"gift\",\"amount\":500},{\"id\":\"fs\",\"type\":\"open_machine\",\"free_spins\":10,\"bet\":100,\"stages\":[\"m5\",\"m1\"]},{\"id\":\"x\",\"type\":\"gift\",\"amount\":100}]}");
			OpenPandaLobby();
			InboxService inbox = InboxService.instance;
			Assert.Equal(3, inbox.messageCount);
			long before = player.getBalance();
			// The success callback is null and any failure fails the test with its reason.
			Action<string> claim = id => inbox.SendRequest(inbox.getMessageByID(id), null, (state, reason) => Assert.Fail(reason), InboxService.REQUEST_TYPE.CLAIM);
			claim("g");
			Settle();
			// The 500 gift is paid, and the message count drops from 3 to 2.
			Assert.Equal((before + 500, 2), (player.getBalance(), inbox.messageCount));

			server.SetReply("inbox", "{\"success\":false,\"error\":\"bad_action\",\"reason\":\"claimed\"}");
			// The failure starts as CONNECTION_ERROR, so a change to BAD_ACTION shows the failure
			// callback ran with the state taken from the reply.
			InboxService.CLAIM_FAILURE_STATES failure = InboxService.CLAIM_FAILURE_STATES.CONNECTION_ERROR;
			inbox.SendRequest(inbox.getMessageByID("x"), () => Assert.Fail("claimed twice"), (state, reason) => failure = state, InboxService.REQUEST_TYPE.CLAIM);
			Settle();
			// The refused claim leaves the count at 2 and the balance unchanged.
			Assert.Equal((InboxService.CLAIM_FAILURE_STATES.BAD_ACTION, 2, before + 500), (failure, inbox.messageCount, player.getBalance()));

			server.SetReply("inbox", "{\"success\":true}");
			claim("fs");
			Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<FreeSpinsMachineSelection>() != null));
			List<VegasSlotsMachineButton> offered = UnityEngine.Object.FindObjectOfType<FreeSpinsMachineSelection>().getMachineButtonsList();
			// The machines are offered in the message's own order.
			Assert.Equal(new[] { "m5", "m1" }, offered.Select(button => button.machineName));
			// offered[1] is m1, the only machine with a stage prefab here.
			offered[1].button.SimulateClick();
			Assert.True(RunUntil(() => app.getStageName() == "m1"));
			UserGift gift = Assert.IsType<UserGift>(UnityEngine.Object.FindObjectOfType<MachineStage>().getStageData());
			// The machine opens with the gift's 10 free spins at bet 100.
			Assert.Equal((10, 100), (gift.freeSpins, gift.bet));
		}

		// The lobby's badges follow its race: shown on the race's machines while it runs, off while the
		// server can't be reached, back when it answers, gone when the race ends.
		[Fact]
		public void TheRaceBadgesFollowTheRace()
		{
			Race(25f, "m1");
			PandaSlotsLobbyGUI gui = OpenPandaLobby(settings => settings.hasRace = true);
			GameObject raceTabOff = Field<GameObject>(gui, "raceTabDisableLayer");
			// Inactive children are searched too, so a hidden badge is still found; StartsWith
			// matches the badge's instantiated name.
			Func<GameObject> badge = () => Button("m1").GetComponentsInChildren<Transform>(true).Select(part => part.gameObject).SingleOrDefault(part => part.name.StartsWith("ActiveCompetitionIndication"));
			Assert.True(RunUntil(() => badge() != null && badge().activeSelf));
			Assert.False(raceTabOff.activeSelf);
			// The race was given 25 seconds, so its time reads between 00:00:10 and 00:00:29 while
			// the test runs.
			Assert.Matches(@"^00:00:[12]\d$", gui.competitionInfoButtonObject.GetComponent<ITextComponent>().text);
			Assert.DoesNotContain(Button("m5").GetComponentsInChildren<Transform>(true), part => part.name.StartsWith("ActiveCompetitionIndication"));

			// A refused poll hides the badge and shows the race tab's disable layer.
			server.SetReply("raceleaderboard", "{\"success\":false}");
			Assert.True(RunUntil(() => !badge().activeSelf));
			Assert.True(raceTabOff.activeSelf);
			// A successful poll, even with an empty leaderboard, brings the badge back.
			server.SetReply("raceleaderboard", "{\"success\":true,\"leaderboard\":[]}");
			Assert.True(RunUntil(() => badge().activeSelf));
			Assert.False(raceTabOff.activeSelf);

			// The badge is removed and the race tab is disabled again once the 25 seconds have run
			// out.
			Assert.True(RunUntil(() => badge() == null));
			Assert.True(raceTabOff.activeSelf);
		}

		// The race board opened from the lobby shows the race from the next poll on: its players with the player's rank,
		// its title and prizes.
		[Fact]
		public void TheLobbysRaceBoardShowsTheRace()
		{
			// The race runs for 150 seconds on m1 with three prizes; the board opened below is
			// filled from it.
			server.SetReply("raceleaderboard", "{\"success\":true,\"race\":{\"id\":\"r1\",\"title\":\"Spring race\",\"description\":\"Most coins\",\"type\":\"COLLECT_COINS\",\"min_bet\":200,\"max_bet\":0,\"prize_pool\":6000,\"prizes\":[3000,2000,1000],\"machines\":[\"m1\"],\"time_left\":150}," +
				"\"leaderboard\":[{\"id\":\"a\",\"name\":\"Ann\",\"score\":900},{\"id\":\"b\",\"name\":\"Bo\",\"score\":0}]}");
			RaceAndHotRoadMachineTests.BoardPrefab("lobby");
			RaceManager race = new GameObject("RaceManager").AddComponent<RaceManager>();
			PandaSlotsLobbyGUI gui = OpenPandaLobby(settings => settings.hasRace = true);
			// The race must be both enabled and connected before the board is opened.
			Assert.True(RunUntil(() => race.isRaceEnabled && race.isRaceConnected));
			Settle();
			gui.competitionInfoButtonObject.GetComponent<tk2dUIItem>().SimulateClick();
			RaceLeaderboardScript board = UnityEngine.Object.FindObjectOfType<RaceLeaderboardScript>();
			Func<LeaderboardPlayerScript[]> rows = () => board.fullStateScrollableContent.GetComponentsInChildren<LeaderboardPlayerScript>();
			// Rows are drawn only from the next poll on, so a freshly opened board is empty.
			Assert.Empty(rows());

			Assert.True(RunUntil(() => rows().Length == 3));
			// The player's row, named Me, sits between Ann and Bo.
			Assert.Equal(new[] { ("1", "Ann"), ("2", "Me"), ("3", "Bo") }, rows().Select(row => (row.rank.text, row.name.text)));
			// The prize pool of 6000 is shown with a thousands comma, as "6,000".
			Assert.Equal(("Spring race", "6,000"), (board.fullDynamicTitle.text, board.fullPrizePoolText.text));
			Assert.Equal(new[] { "3,000", "2,000", "1,000" }, board.prizeAreaRankings.Select(prize => prize.text));

			// The next poll's ranks are drawn too.
			server.SetReply("raceleaderboard", "{\"success\":true,\"leaderboard\":[{\"id\":\"a\",\"name\":\"Ann\",\"score\":900},{\"id\":\"b\",\"name\":\"Bo\",\"score\":2000}]}");
			Assert.True(RunUntil(() => rows().Any(row => row.rank.text == "1" && row.name.text == "Bo")));
			Assert.Equal(new[] { ("1", "Bo"), ("2", "Ann"), ("3", "Me") }, rows().Select(row => (row.rank.text, row.name.text)));
		}

		// A claimed featured machine is open while its time runs, with the time on its button, and locked
		// again after; a reply short of its fields opens nothing.
		[Fact]
		public void AClaimedFeaturedMachineIsOpenForItsTime()
		{
			// Without claimed_machines the featured m5 stays locked at level 1.
			server.SetReply("getfeaturedmachine", "{\"machines\":[\"m5\"]}");
			OpenPandaLobby();
			Settle();
			Assert.True(UnityEngine.Object.FindObjectOfType<PandaSlotsLobbyGUI>().isStageLocked("m5"));

			server.SetReply("getfeaturedmachine", "{\"machines\":[\"m5\"],\"claimed_machines\":{\"m5\":2}}");
			// Reopening the lobby asks for featured machines again, this time with m5 claimed for
			// 2.
			app.ReplaceStage("lobby", StageOpenTriggerType.OpenedFromAnotherStage);
			EngineLoop.RunFrame();
			Settle();
			Func<GameObject> timeBadge = () => Button("m5").GetComponentsInChildren<Transform>(true).Select(part => part.gameObject).SingleOrDefault(part => part.name.StartsWith("TimedUnlockIndication"));
			Assert.True(RunUntil(() => Buttons().Length == 2 && timeBadge() != null));
			PandaSlotsLobbyGUI gui = UnityEngine.Object.FindObjectOfType<PandaSlotsLobbyGUI>();
			Assert.False(gui.isStageLocked("m5"));
			Assert.False(Button("m5").machineLockLayer.gameObject.activeSelf);
			// Claimed for 2, the badge reads 0:00:02 or 0:00:01 while that time runs.
			Assert.Matches("^0:00:0[12]$", timeBadge().transform.FindChild("time").GetComponent<ITextComponent>().text);

			// When the time is out m5 locks again, its lock layer shows, and the badge is removed.
			Assert.True(RunUntil(() => gui.isStageLocked("m5")));
			Assert.True(Button("m5").machineLockLayer.gameObject.activeSelf);
			Assert.True(RunUntil(() => timeBadge() == null));
		}

		// A new day's first lobby pays the daily bonus of the player's day through its screen, once a day.
		[Fact]
		public void TheDayFirstLobbyPaysTheDailyBonus()
		{
			GameObject screenPrefab = Prefab("lobby/DailyBonusScreen");
			screenPrefab.AddComponent<Screen>();
			BonanzaDailyBonus dailyBonus = screenPrefab.AddComponent<BonanzaDailyBonus>();
			dailyBonus.collectButton = Part<tk2dUIItem>(screenPrefab, "collect");
			dailyBonus.inviteButton = Part<tk2dUIItem>(screenPrefab, "invite");
			// The bonus has three days, worth 500, 1000 and 2000, each with its own amount text
			// and selection box.
			dailyBonus.daysAmounts = new float[] { 500, 1000, 2000 };
			dailyBonus.daysAmountTexts = dailyBonus.daysAmounts.Select(amount => Part<TMPro.TextMeshPro>(screenPrefab, "day")).ToArray();
			dailyBonus.selectionBoxes = dailyBonus.daysAmounts.Select(amount => Part(screenPrefab, "selection")).ToArray();
			dailyBonus.friends = new tk2dSprite[0];
			dailyBonus.todayText = Part<TMPro.TextMeshPro>(screenPrefab, "today");
			dailyBonus.totalText = Part<TMPro.TextMeshPro>(screenPrefab, "total");
			PandaSlotsLobbyGUI gui = OpenPandaLobby(settings => settings.hasDailyBonus = true);
			BonanzaDailyBonus shown = UnityEngine.Object.FindObjectsOfType<BonanzaDailyBonus>().Single();
			// On the player's first day, today's amount and the total are both 500.
			Assert.Equal(("500", "500"), (shown.todayText.text, shown.totalText.text));

			long before = player.getBalance();
			shown.collectButton.SimulateClick();
			// The first day's 500 is paid on the click itself.
			Assert.Equal(before + 500, player.getBalance());
			// The test waits for the screen to be destroyed (a destroyed object compares equal to
			// null) and for the balance text to show the new balance.
			Assert.True(RunUntil(() => shown == null && gui.balanceTextObject.GetComponent<ITextComponent>().text == Tools.getNumericFormatString(before + 500)));

			// A lobby opened again on the same day shows no daily bonus.
			app.ReplaceStage("lobby", StageOpenTriggerType.OpenedFromAnotherStage);
			EngineLoop.RunFrame();
			Settle();
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<BonanzaDailyBonus>());
		}

		// Where the lobby has one, its collect indication shows while the hourly bonus waits and goes once it is collected.
		[Fact]
		public void TheCollectIndicationShowsWhileTheHourlyBonusWaits()
		{
			Part(Prefab("lobby/BonusCollectIndication"), "glow", typeof(SpriteRenderer));
			PandaSlotsLobbyGUI gui = OpenPandaLobby(settings => settings.hasBonusCollectIndication = true);
			// The indications are looked up by name among the bottom bar's active children.
			Func<Transform[]> indications = () => gui.bottomBarObject.GetComponentsInChildren<Transform>().Where(part => part.name.Contains("BonusCollectIndication")).ToArray();
			Assert.Single(indications());

			long before = player.getBalance();
			// Collecting the hourly bonus raises the balance, removes the indication and turns the
			// collect button's ready object off.
			gui.collectButton.button.SimulateClick();
			Assert.True(player.getBalance() > before);
			Assert.True(RunUntil(() => indications().Length == 0));
			Assert.False(gui.collectButton.enableCollectObject.activeSelf);
		}

		// Where the lobby and the server say so, a pressed machine shows its preview; a press on it enters the machine.
		[Fact]
		public void AMachineShowsItsPreviewBeforeItOpens()
		{
			GameObject previewPrefab = Prefab("lobby/PreviewScreen");
			previewPrefab.AddComponent<Screen>();
			previewPrefab.AddComponent<PandaPreviewScreen>();
			PandaPreviewScreenButton choice = Part<PandaPreviewScreenButton>(previewPrefab, "play", typeof(tk2dUIItem));
			choice.m_UiItem = choice.GetComponent<tk2dUIItem>();
			Prefab("m1/stage").AddComponent<MachineStage>();
			// The preview needs both the lobby's flag and the server's showPreviewScreen.
			server.SetReply("getAppSettings", "{\"success\":true,\"showPreviewScreen\":true}");
			OpenPandaLobby(settings => settings.hasMachinePreviewScreen = true);
			Button("m1").button.SimulateClick();
			Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<PandaPreviewScreen>() != null));
			// A second later the lobby is still current: the preview waits for its button.
			EngineLoop.RunSeconds(1f);
			Assert.Equal("lobby", app.getStageName());
			UnityEngine.Object.FindObjectOfType<PandaPreviewScreen>().GetComponentInChildren<PandaPreviewScreenButton>().m_UiItem.SimulateClick();
			Assert.True(RunUntil(() => app.getStageName() == "m1"));
		}

		[Fact]
		public void TheLobbysTabProviderFeedsTheGuiItsMachines()
		{
			TestLobbyGUI gui = OpenLobby(withTabs: true);
			Assert.Same(gui.GetComponentInParent<PandaSlotsLobbyTabProvider>(), gui.tabProvider);
			// ALL lists the four machines in the order they were registered, each of block size 1.
			Assert.Equal(new[] { "m1", "mdl", "m5", "m5rich" }, gui.tabProvider.getMachinesListForTab(eTabType.ALL));
			Assert.Equal(new[] { 1, 1, 1, 1 }, gui.tabProvider.getBlockSizesForTab(eTabType.ALL));
			// A stage with no bundle configuration is no machine of the list.
			GameConfig.data.STAGES_REQUIREMENTS.Add(new StageRequirements { stageName = "m5nobundle", requiredLevel = 5, requiredAssetBundles = new List<string>() });
			Assert.Equal(new[] { "m1", "mdl", "m5", "m5rich" }, gui.tabProvider.getMachinesListForTab(eTabType.ALL));
			gui.OnMachineFavoritePress("m5");
			Assert.Equal(new[] { "m5" }, gui.tabProvider.getMachinesListForTab(eTabType.FAVORITES));
			// A second press on the same machine removes it from the favourites.
			gui.OnMachineFavoritePress("m5");
			Assert.Empty(gui.tabProvider.getMachinesListForTab(eTabType.FAVORITES));
			// The popular list is asked of the server, and the GUI hears when it came.
			Assert.True(RunUntil(() => gui.popularFetched));
			// Only one popular request is sent.
			Assert.Single(server.Received("getpopularmachines"));
		}

		[Fact]
		public void FavouriteMachinesAreKeptForTheNextStart()
		{
			TestLobbyGUI gui = OpenLobby();
			gui.OnMachineFavoritePress("m1");
			gui.OnMachineFavoritePress("m5");
			// Pressing m1 again removes it, so only m5 is saved before the restart.
			gui.OnMachineFavoritePress("m1");
			Restart();
			Settle();
			Assert.Equal(new[] { "m5" }, player.lobbyPlayerPrefrenceData.getFavoriteMachines());
		}

		// The Hollywood lobby's stage prefab: the Lobby and the Hollywood GUI with its parts, whose buttons' host holds
		// m5rich's button with a balance lock layer (no mesh adjuster under it).
		[Fact]
		public void AHollywoodMachinesBalanceLockShowsUntilThePlayerMeetsItsNeeds()
		{
			GameObject stage = Prefab("lobby/stage");
			LobbySettings(stage);
			stage.AddComponent<Lobby>();
			HollywoodSlotsLobbyGUI gui = Part<HollywoodSlotsLobbyGUI>(stage, "gui");
			gui.HollywoodSlotsMachineButtonsHost = Part(gui.gameObject, "machines");
			HollywoodSlotsMachineButton button = Part<HollywoodSlotsMachineButton>(gui.HollywoodSlotsMachineButtonsHost, "m5rich");
			button.machineName = "m5rich";
			// The lock layer is filled by MachineStageTest.Parts and set as a balance lock.
			button.machineLockLayer = MachineStageTest.Parts(Part<HollywoodSlotsLobbyMachineLockLayer>(button.gameObject, "lock"));
			button.machineLockLayer.lockType = ePandaLockType.BALANCE;
			MachineStageTest.Parts(button);
			MachineStageTest.Parts(gui);
			// The collect button gets empty fill and particle arrays in place of missing parts.
			Serialized(gui.collectButton, "progressFills", new GameObject[0]);
			gui.collectButton.collectParticleSystems = new ParticleSystem[0];
			StartLobby();

			button = UnityEngine.Object.FindObjectOfType<HollywoodSlotsMachineButton>();
			// At level 1, without the balance, the theme sprite stays hidden behind the lock.
			Assert.False(Field<SpriteRenderer>(button, "m_themeSprite").gameObject.activeSelf);

			// With the level and balance the lobby opened again shows the machine open.
			player.addLevel(4);
			player.addBalance(1000000000L);
			app.ReplaceStage("lobby", StageOpenTriggerType.OpenedFromAnotherStage);
			EngineLoop.RunFrame();
			Settle();
			button = UnityEngine.Object.FindObjectOfType<HollywoodSlotsMachineButton>();
			Assert.False(button.machineLockLayer.gameObject.activeSelf);
			Assert.True(Field<SpriteRenderer>(button, "m_themeSprite").gameObject.activeSelf);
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
			// With no reply set for the bundle, the download fails after one request.
			Assert.Equal(AssetBundleManager.DownloadCompletionResult.DownloadFailed, results[0]);
			Assert.Single(server.Received("bundles/mdl"));

			// With a reply set, the next press loads the mdl bundle.
			server.SetReply("bundles/mdl", "bundle");
			gui.OnMachinePress("mdl");
			Assert.True(RunUntil(() => AssetBundleManager.instance.isAssetBundleLoaded("mdl")));
		}
	}
}
