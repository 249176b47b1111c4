using System;
using System.Linq;
using MelriRia.Purchasing;
using StandIns;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	public class GameServerTests : StartTest
	{
		/// <summary>
		/// Registers a prefab at the resource path holding a Dialog whose two buttons and three
		/// text labels are child objects; each label gets a tk2dTextMesh so Text can read it back.
		/// </summary>
		static void DialogPrefab(string resourcePath)
		{
			GameObject prefab = Prefab(resourcePath);
			Dialog dialog = prefab.AddComponent<Dialog>();
			dialog.button1 = Child(prefab, "button1").AddComponent<tk2dUIItem>();
			dialog.button2 = Child(prefab, "button2").AddComponent<tk2dUIItem>();
			dialog.button1TextObject = Child(prefab, "button1 text");
			dialog.button2TextObject = Child(prefab, "button2 text");
			dialog.messageTextObject = Child(prefab, "message");
			foreach (GameObject text in new[] { dialog.button1TextObject, dialog.button2TextObject, dialog.messageTextObject }) text.AddComponent<tk2dTextMesh>();
		}

		static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child;
		}

		// The dialog with this message that opened after the one given (which may still be sliding out), once its buttons are wired.
		static Dialog OpenDialog(string message, Dialog after = null)
		{
			Dialog found = null;
			// The lambda assigns found as it polls, so the dialog seen when the condition first
			// holds is the one returned.
			Assert.True(RunUntil(() => (found = UnityEngine.Object.FindObjectsOfType<Dialog>().FirstOrDefault(d => d != after && Text(d.messageTextObject) == message)) != null), "no dialog: " + message);
			EngineLoop.RunFrame();
			return found;
		}

		static string Text(GameObject textObject)
		{
			return textObject.GetComponent<ITextComponent>().text;
		}

		[Fact]
		public void AValidLoginReplacesTheConnectionStageWithTheConfiguredOne()
		{
			StartGame();
			// Right after the start the connection stage is current; the lobby replaces it once
			// the login completes.
			Assert.Equal("connectionstage", app.getStageName());
			Assert.True(RunUntil(() => app.getStageName() == "lobby"));
			Assert.Equal("connectionstage", app.PreviousStageName);
			// One more frame passes before the replaced ConnectionStage object is gone from the
			// scene.
			EngineLoop.RunFrame();
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<ConnectionStage>());
			// The lobby is handed the same Player instance the test holds.
			Assert.Same(player, UnityEngine.Object.FindObjectOfType<LobbyStage>().player);
		}

		[Fact]
		public void ANetworkErrorOffersARetryAndARefusedLoginShowsTheServersExitDialog()
		{
			const string networkError = "An error with the network\nhas occured, try again?";
			DialogPrefab("connectionstage/Dialog");
			DialogPrefab("connectionstage/Alert");
			GameServer down = GameServer.Start();
			// The server is started only for its address and disposed at once, so the first login
			// attempt finds nothing listening and fails as a network error.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", down.Url);
			down.Dispose();
			StartGame();
			Dialog retry = OpenDialog(networkError);
			// The retry dialog's second button carries "Yes", and clicking it logs in again.
			Assert.Equal("Yes", Text(retry.button2TextObject));

			// A reply without "isvalid" counts as a network error too.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			server.SetReply("login", "{}");
			retry.button2.SimulateClick();
			// The earlier retry dialog is excluded because it shows the same message and may still
			// be on screen.
			retry = OpenDialog(networkError, retry);
			// Only one login reached the live server, since the first attempt went to the closed
			// address.
			Assert.Single(server.Received("login"));

			server.SetReply("login", "{\"isvalid\":false,\"text\":\"Closed for maintenance\",\"buttontext\":\"Exit\"}");
			retry.button2.SimulateClick();
			Dialog refusal = OpenDialog("Closed for maintenance");
			Assert.Equal(2, server.Received("login").Count);
			// A refusal puts the server's buttontext on the dialog's first button.
			Assert.Equal("Exit", Text(refusal.button1TextObject));
			Assert.Equal("connectionstage", app.getStageName());

			refusal.button1.SimulateClick();
			// Clicking it requests quitting at once, and the quit is then reported to the server
			// as an "Application Quit" event.
			Assert.True(EngineLoop.QuitRequested);
			Assert.True(RunUntil(() => server.Events.Any(e => e["event_tag"] == "Application Quit")));
		}

		[Fact]
		public void PrefsGoUpEveryThirtySecondsAndComeBackWithoutLosingProgress()
		{
			StartGame();
			Settle();
			Player p = player;
			p.addBalance(8000);
			p.addScore(500);

			// The start set up a save every 30 s of game time.
			Assert.True(Time.time < 29f);
			EngineLoop.RunSeconds(29f - Time.time);
			Assert.Equal(0, Saves());
			// Running to 29 s gives no save; 1.5 s more crosses 30 s, and RunUntil waits for the
			// request to arrive.
			EngineLoop.RunSeconds(1.5f);
			Assert.True(RunUntil(() => Saves() == 1));
			EngineLoop.RunSeconds(30f);
			Assert.True(RunUntil(() => Saves() == 2));

			// The device now holds less money than the server and a higher level: the next start keeps the higher of each.
			p.addBalance(-9000);
			p.addLevel(4);
			Restart();
			// Traced: the last save holds the balance after adding 8000, which is 10000; the
			// device drops 9000 to 1000, so the restart takes 10000 back, while the level raised
			// by 4 from 1 to 5 exists only on the device and is kept, as is the score of 500.
			Assert.True(RunUntil(() => player.getBalance() == 10000));
			Assert.Equal(5, player.getLevel());
			Assert.Equal(500, player.getScore());
		}

		int Saves()
		{
			// Only requests whose action is sendPlayerPrefs count, so other traffic to the same
			// endpoint is not taken for a save.
			return server.Received("playerprefssync").Count(r => r["action"] == "sendPlayerPrefs");
		}

		[Fact]
		public void AppSettingsFromTheServerReplaceTheDefaultsTheyNameAndAFailedReplyRestoresThem()
		{
			// The reply names three modifiers and the premium bet list; what it leaves out keeps
			// its default, as the bet unlock check below shows.
			server.SetReply("getAppSettings", "{\"success\":true,\"appModifiersInfo\":{\"hourly_bonus_base_amount_value\":1000,\"hourly_bonus_collect_interval\":1,\"level_up_needed_score_pow\":2},\"completePremiumBetList\":[2,4,8]}");
			StartGame();
			Settle();
			AppSettingsManager settings = AppSettingsManager.Instance;
			Assert.Equal(1000 + 20, app.getCollectAmountForLevel(1));
			Assert.Equal(6f, settings.HourlyCoinStoreBonusCollectInterval);
			// With the server's power of 2, level 3 needs 200 × 3² = 1800; the defaults restored
			// below give 200 × 3³ = 5400.
			Assert.Equal(200 * 9, LevelComponent.getLevelUpNeededScore(3));
			Assert.Equal(new[] { 2, 4, 8 }, settings.CompletePremiumBetList);
			Assert.Equal(AppSettingsManager.getDefaultCompleteBetUnlockDictionary(), settings.CompleteBetUnlockSortedDictionary);
			app.Collect();
			EngineLoop.FrameTime = 60f;
			// 61 frames of 60 s advance 3660 s of game time, enough for a new collection under the
			// server's interval of 1.
			EngineLoop.RunFrames(61);
			Assert.True(app.canCollect());

			// The server's bet list names each bet with the level that unlocks it.
			server.SetReply("getAppSettings", "{\"success\":true,\"appModifiersInfo\":{},\"completeBetUnlockDictionary\":[{\"1\":1},{\"50\":2},{\"100\":3}]}");
			// Asking again outside the start makes the manager request and apply the settings
			// anew; RunUntil waits for the reply.
			settings.getModifiersFromServer(player);
			Assert.True(RunUntil(() => settings.CompleteBetUnlockSortedDictionary.Count == 3));
			// Each reply entry maps a bet to its level, so {"50":2} becomes key 2 with value 50 in
			// the sorted dictionary.
			Assert.Equal(new[] { (1, 1), (2, 50), (3, 100) }, settings.CompleteBetUnlockSortedDictionary.Select(bet => (bet.Key, bet.Value)));
			// Level 2 unlocks the bets of levels 1 and 2, which are 1 and 50.
			Assert.Equal(new[] { 1, 50 }, LevelComponent.getBetsUnlockedForLevel(2, 1));

			server.SetReply("getAppSettings", "{\"success\":false}");
			settings.getModifiersFromServer(player);
			// A reply with success false puts back every default, among them a base amount of 500
			// and an interval of 3.
			Assert.True(RunUntil(() => settings.HourlyBonusBaseAmountValue == 500));
			Assert.Equal(3f, settings.HourlyBonusCollectInterval);
			Assert.Equal(200 * 27, LevelComponent.getLevelUpNeededScore(3));
			Assert.Equal(AppSettingsManager.getDefaultCompletePremiumBetList(), settings.CompletePremiumBetList);
			Assert.Equal(AppSettingsManager.getDefaultCompleteBetUnlockDictionary(), settings.CompleteBetUnlockSortedDictionary);
		}

		// The start asks for an interstitial and a promotion; one whose image is missing or can't load is not shown, and its request still ends.
		[Fact]
		public void TheStartsInterstitialAndPromotionAreDroppedWhenTheirImageIsMissing()
		{
			// Naming only the MelriRia network makes the start ask it for the interstitial.
			server.SetReply("getAdNetworksPriority", "{\"adNetworks\":[\"MelriRia\"]}");
			server.SetReply("getinterstitial", "{\"interstitials\":[{\"interstitial_image_url\":\"https://cdn.example/missing.png\",\"ad_url\":\"https://cdn.example/app\",\"to_app_id\":\"app\"}]}");
			server.SetReply("getpromotionbyplacement", "{\"success\":true,\"promotion\":\"fb_connection_promotion\",\"promotion_data\":{\"success\":true,\"showCloseButton\":true}}");
			StartGame();
			Settle();
			Assert.Single(server.Received("getpromotionbyplacement"));
			Assert.Contains(LogManager.sharedManager.getRecentLogs(), log => log.message == "Facebook connection promotion: image does not exist");

			AdNetwork ad = AdManager.instance.getAdNetwork(AdManager.AdNetworkId.MelriRia);
			Assert.True(RunUntil(() => ad.IsInterstitialDisplayed("Application UnPause") || ad.IsInterstitialLoadFailed("Application UnPause")));
			// The interstitial for the "Application UnPause" placement ends as failed, never
			// displayed.
			Assert.Equal((false, true), (ad.IsInterstitialDisplayed("Application UnPause"), ad.IsInterstitialLoadFailed("Application UnPause")));
		}

		[Fact]
		public void TheStartCreditsTheSpecialGiftAndLoadsTheDailySale()
		{
			server.SetReply("specialgift", "{\"isgift\":true,\"coinsgift\":\"5000\",\"levelsgift\":\"2\",\"gifttext\":\"Welcome back!\"}");
			server.SetReply("getcoinstore", "{\"storeType\":\"REGULAR_STORE_TYPE\",\"saleid\":\"weekend\",\"saleImage\":\"https://cdn.example/sale.png\","
				+ "\"coinpacks\":{\"coinpack1\":{\"itemId\":\"coinpack2\",\"coins\":300000,\"freecoins\":900000}},"
				+ "\"premiumcoinpacks\":{\"coinpack1\":{\"premiumcoins\":25,\"id\":\"com.lanvirel.vegaswinslots.coinpack9\",\"dollars\":3.99}}}");
			StartGame();
			Settle();
			// The gift's coins and levels, sent as the strings 5000 and 2, are credited as
			// numbers, and its text is logged.
			Assert.Equal(7000, player.getBalance());
			Assert.Equal(3, player.getLevel());
			Assert.Contains(LogManager.sharedManager.getRecentLogs(), log => log.message == "Welcome back!");

			CoinStoreManager store = CoinStoreManager.instance;
			Assert.True(store.canStoreBeDsiplayed);
			Assert.Equal("weekend", store.coinStoreSaleId);
			CoinPackData first = store.getCoinPacks()[0];
			// The regular pack's itemId is widened to the full product tag, while the premium
			// pack's id is taken as it stands.
			Assert.Equal("com.lanvirel.vegaswinslots.coinpack2", first.coinPackTag);
			Assert.Equal(300000, first.coins);
			Assert.Equal(900000, first.freeCoins);
			CoinPackData premium = store.getPremiumCoinPacks()[0];
			Assert.Equal("com.lanvirel.vegaswinslots.coinpack9", premium.coinPackTag);
			Assert.Equal(25, premium.premiumCoins);
			Assert.Equal(3.99, premium.dollars);

			// The next return asks again; without a gift nothing more is credited.
			server.SetReply("specialgift", "{\"isgift\":false}");
			// A pause followed by an unpause stands for leaving and returning to the app, which
			// asks for the gift again.
			EngineLoop.SendApplicationPause(true);
			EngineLoop.SendApplicationPause(false);
			Settle();
			Assert.Equal(2, server.Received("specialgift").Count);
			Assert.Equal(7000, player.getBalance());
		}

		[Fact]
		public void TheNoMoreCoinsOfferIsTakenOnlyWhenEveryPackIsValid()
		{
			StartGame();
			Settle();
			var offer = new DynamicNoMoreCoins();
			offer.pollServer(player);
			Settle();
			// With no reply set for the offer, the poll leaves it without packs.
			Assert.Empty(offer.getCoinPacks());

			const string pack = "{\"coinPackTag\":\"com.lanvirel.vegaswinslots.coinpack3\",\"dollars\":19.99,\"coins\":100000,\"freeCoins\":400000,\"premiumCoins\":10}";
			server.SetReply("getdynamicnomorecoins", "{\"success\":true,\"saleid\":\"nmc\",\"showCoinsAmountText\":true,\"image\":\"https://cdn.example/nmc.png\",\"packs\":[" + pack + "]}");
			offer.pollServer(player);
			Settle();
			CoinPackData taken = Assert.Single(offer.getCoinPacks());
			Assert.Equal("com.lanvirel.vegaswinslots.coinpack3", taken.coinPackTag);
			Assert.Equal(19.99, taken.dollars, 4);
			Assert.Equal(100000, taken.coins);
			Assert.Equal(400000, taken.freeCoins);
			Assert.Equal(10, taken.premiumCoins);

			// This reply adds a pack without coins or premium coins; the offer then keeps the very
			// pack object it took before.
			server.SetReply("getdynamicnomorecoins", "{\"success\":true,\"image\":\"https://cdn.example/nmc.png\",\"packs\":[" + pack + ",{\"coinPackTag\":\"com.lanvirel.vegaswinslots.coinpack1\",\"dollars\":99.99,\"freeCoins\":1}]}");
			offer.pollServer(player);
			Settle();
			Assert.Same(taken, Assert.Single(offer.getCoinPacks()));
		}
	}
}
