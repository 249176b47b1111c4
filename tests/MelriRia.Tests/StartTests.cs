using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Area730.Notifications;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	public class StartTests : StartTest
	{
		[Fact]
		public void FirstStartMakesThePlayerAndTheNextStartReadsItBack()
		{
			// Exceptions logged anywhere during the start are gathered here so the test fails on
			// them even if no call throws.
			var exceptions = new List<string>();
			Application.LogCallback onLog = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message + "\n" + stack); };
			// The log event is static, so the handler is taken off in the finally block and does
			// not keep collecting in later tests.
			Application.logMessageReceived += onLog;
			try
			{
				StartGame();
				Player first = player;
				Assert.Equal(2000, first.getBalance());
				Assert.Equal(GameData.INITIAL_LEVEL, first.getLevel());
				Assert.Equal(first.musicVolume, SoundManager.sharedManager().musicValueCoefficient);
				Assert.Equal(3f, AppSettingsManager.Instance.HourlyBonusCollectInterval);
				Assert.Equal(6f, AppSettingsManager.Instance.HourlyCoinStoreBonusCollectInterval);
				bool synced = false;
				// Subscribed before Settle, because the sync only completes once server replies
				// are handled in frames.
				app.onSyncedFromServer += () => synced = true;

				Settle();
				Assert.True(synced);
				// Each of these requests must have arrived at least once, and every copy must
				// carry this player's device id.
				foreach (string name in new[] { "getAppSettings", "login", "specialgift", "getcoinstore", "playerprefssync" })
				{
					Assert.NotEmpty(server.Received(name));
					Assert.All(server.Received(name), request => Assert.Equal(first.getDeviceId(), request["device_id"]));
				}
				Assert.True(CoinStoreManager.instance.canStoreBeDsiplayed);
				Assert.Empty(exceptions);

				// After the restart, 2000 + 480 gives the 2480 balance, and level 1 + 2 gives 3,
				// both read back from the PlayerPrefs file.
				first.addBalance(480);
				first.addLevel(2);
				Restart();
				// A new Player object, yet the device id is kept across the restart.
				Assert.NotSame(first, player);
				Assert.Equal(first.getDeviceId(), player.getDeviceId());
				Assert.Equal(2480, player.getBalance());
				Assert.Equal(3, player.getLevel());
				Assert.Empty(exceptions);
			}
			finally
			{
				Application.logMessageReceived -= onLog;
			}
		}

		[Fact]
		public void CollectBonusesComeBackAfterTheirHoursAndPayForTheLevel()
		{
			StartGame();
			Settle();
			var labels = new List<(string label, bool canCollect)>();
			app.onCollectChange += (label, canCollect) => labels.Add((label, canCollect));
			Player p = player;
			// Level 1 + 9 = 10, so one collect pays 500 + 20 × 10 = 700, and the coin store bonus
			// also pays 700.
			p.addLevel(9);
			long balance = p.getBalance();

			Assert.True(app.canCollect());
			Assert.Equal(500 + 20 * 10, app.Collect());
			Assert.True(app.canCollectCoinStoreBonus());
			app.CollectCoinStoreBonus();
			Assert.Equal(balance + 2 * 700, p.getBalance());
			Assert.True(p.hasTakenCoinStoreBonus);
			Assert.False(app.canCollect());
			Assert.False(app.canCollectCoinStoreBonus());
			Assert.Equal(("03:00:00", false), labels.Last());

			// Half a second first, so the label is read between two whole seconds.
			EngineLoop.FrameTime = 0.5f;
			EngineLoop.RunFrame();
			EngineLoop.FrameTime = 60f;
			EngineLoop.RunFrames(179);
			Assert.False(app.canCollect());
			Assert.Equal(("00:00:59", false), labels.Last());
			EngineLoop.RunFrames(2);
			Assert.True(app.canCollect());
			Assert.Equal((CollectComponent.COLLECT_LABEL, true), labels.Last());
			Assert.False(app.canCollectCoinStoreBonus());
			// Another 180 frames bring the total to 21660.5 s, past the coin store bonus's 6
			// hours.
			EngineLoop.RunFrames(180);
			Assert.True(app.canCollectCoinStoreBonus());
			Assert.Equal(700, app.getCollectCoinStoreAmount());

			// Every second collect completes a round of the progressive collect, which adds a drawn reward times the level's multiplier.
			var config = (GameConfig)GameConfig.data;
			config.hasCollectComponentBonus = true;
			config.numberOfCollectsRequiredForBonus = 2;
			// With two collects per round, the first collect of the round leaves the progression
			// incomplete.
			app.setNewCollectProgression();
			Assert.False(app.isProgressiveCollectCompleted());
			Assert.Equal(700, app.Collect());
			// 181 frames (10860 s) open the hourly collect again for the second collect of the
			// round.
			EngineLoop.RunFrames(181);
			app.setNewCollectProgression();
			Assert.True(app.isProgressiveCollectCompleted());
			int extra = app.Collect() - 700;
			// At level 10 the drawn reward is multiplied by 1.5 and truncated to int before it is
			// added.
			Assert.Contains(AppSettingsManager.Instance.ProgressiveCollectBonusRewardsValues, reward => (int)(reward * 1.5f) == extra);
			app.setNewCollectProgression();
			Assert.Equal(1, app.getCollectProgression());
		}

		[Fact]
		public void PauseSavesAndRemindsAndAReturnAfterFiveMinutesIsANewSession()
		{
			StartGame();
			Settle();
			Player p = player;
			p.addBalance(1000);
			var scheduled = AndroidNotifications.ScheduledNotifications;
			scheduled.Clear();

			EngineLoop.SendApplicationPause(true);
			Settle();
			// Pausing sends the PlayerPrefs to the server; the balance, 2000 + 1000 = 3000, is
			// stored as a quoted string.
			var saved = server.Received("playerprefssync").Single(r => r["action"] == "sendPlayerPrefs");
			Assert.Contains("\"3000\"", saved["entrys"]);
			// Both bonuses are waiting: five collect reminders, from the bonus interval up to a week, and the coin store's.
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, scheduled.Select(n => n.id).OrderBy(id => id));
			// Delays are in milliseconds: 3 × 3600 × 1000 for the first collect reminder, a week
			// for the last one (id 4), and 6 hours for the coin store (id 5).
			Assert.Equal(3 * 3600 * 1000L, scheduled.Single(n => n.id == 0).delay);
			Assert.Equal(7 * 86400 * 1000L, scheduled.Single(n => n.id == 4).delay);
			Assert.Equal(6 * 3600 * 1000L, scheduled.Single(n => n.id == 5).delay);

			string session = SessionStarts().Last()["session_id"];
			Assert.False(string.IsNullOrEmpty(session));
			EngineLoop.SendApplicationPause(false);
			Settle();
			// A resume soon after the pause sends a second SESSION_START event that keeps the same
			// session id.
			Assert.Equal(2, SessionStarts().Count);
			Assert.Equal(session, SessionStarts().Last()["session_id"]);

			app.Collect();
			app.CollectCoinStoreBonus();
			scheduled.Clear();
			EngineLoop.SendApplicationPause(true);
			// Once both bonuses are collected, a pause schedules no reminders.
			Assert.Empty(scheduled);
			// Moving lastPauseTime five minutes back makes the next resume count as a new session
			// with a new id.
			typeof(AppEnvironment).GetField("lastPauseTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(app, DateTime.Now.AddMinutes(-5));
			EngineLoop.SendApplicationPause(false);
			Settle();
			Assert.Equal(3, SessionStarts().Count);
			Assert.NotEqual(session, SessionStarts().Last()["session_id"]);

			// Progressive jackpots are saved at the end of the frame; quitting saves the rest.
			p.setBronzeProgressiveJackpot("wolf", 987654321);
			// The jackpot is not yet in the PlayerPrefs file; it is written only after the next
			// frame ends.
			Assert.DoesNotContain("987654321", File.ReadAllText(PlayerPrefs.FilePath));
			EngineLoop.RunFrame();
			Assert.Contains("987654321", File.ReadAllText(PlayerPrefs.FilePath));
			Application.Quit();
			Assert.True(app.isClosing);
		}

		List<StandIns.ReceivedRequest> SessionStarts()
		{
			// SESSION_START events in the order the server received them.
			return server.Events.Where(e => e["event_tag"] == "SESSION_START").ToList();
		}

		[Fact]
		public void EventsReachTheServerWithTheStandardFieldsAndLoggedExceptionsBecomeErrorEvents()
		{
			StartGame();
			Settle();
			string device = player.getDeviceId();
			Assert.Contains(server.Events, e => e["event_tag"] == "App Started Loading");
			var start = server.Events.Single(e => e["event_tag"] == "SESSION_START");
			Assert.Equal("vegaswinslots", start["app_id"]);
			Assert.Equal(device, start["device_id"]);
			// The session starts with the 2000 balance of a new player.
			Assert.Equal("2000", start["balance"]);

			int bonus = app.Collect();
			Debug.LogError("a plain error");
			Debug.LogException(new InvalidOperationException("reels jammed"));
			Settle();
			var collect = server.Events.Single(e => e["event_tag"] == "HOURLY_COLLECT");
			Assert.Equal(bonus.ToString(), collect["collectAmount"]);
			Assert.Equal((2000 + bonus).ToString(), collect["balance"]);
			// The collect is the first counted event of the session and shares the start's session
			// id.
			Assert.Equal("1", collect["event_counter"]);
			Assert.Equal(start["session_id"], collect["session_id"]);
			var errors = server.Events.Where(e => e["event_tag"] == "ERROR_EVENT").ToList();
			var error = Assert.Single(errors, e => e["Message"].Contains("reels jammed"));
			Assert.Equal(device, error["device_id"]);
			Assert.NotNull(error["StackTrace"]);
			// Only exceptions turn into ERROR_EVENTs, each carrying the device id and a stack
			// trace; a plain LogError does not.
			Assert.DoesNotContain(errors, e => e["Message"].Contains("a plain error"));
		}

		[Fact]
		public void LevelsAndBetsFollowTheAppSettingsTables()
		{
			StartGame();
			Player p = player;
			// 199 points do not reach level 2; one more does, and the score then restarts from 0.
			p.addScore(199);
			p.levelUp();
			Assert.Equal(1, p.getLevel());
			p.addScore(1);
			p.levelUp();
			Assert.Equal(2, p.getLevel());
			Assert.Equal(0, p.getScore());
			Assert.Equal(200 * 8, LevelComponent.getLevelUpNeededScore(2));
			// The level-up bonus is 300 plus 50% of the 1600 points needed at level 2, which is
			// 1100.
			Assert.Equal(300 + 1600 * 50 / 100, LevelComponent.getLevelUpBonus(2));
			p.addScore(1599);
			Assert.False(LevelComponent.shouldLevelUp(p));
			p.addScore(1);
			Assert.True(LevelComponent.shouldLevelUp(p));

			Assert.Equal(new[] { 1, 5, 10, 20, 50 }, LevelComponent.getBetsUnlockedForLevel(2, 0));
			Assert.Equal(new[] { 1, 5, 10, 20, 50, 100 }, LevelComponent.getBetsUnlockedForLevel(2, 100));
			Assert.Equal(8, LevelComponent.getMaxBetIndexForLevel(14));
			Assert.Equal(1000, LevelComponent.getMaxBetForLevel(14));
			// Levels and amounts beyond the table stop at index 18, the last bet.
			Assert.Equal(18, LevelComponent.getMaxBetIndexForLevel(int.MaxValue));
			Assert.True(LevelComponent.hasBetUnlock(10));
			Assert.False(LevelComponent.hasBetUnlock(11));
			Assert.Equal(10, LevelComponent.getLevelNeededForBet(600));
			Assert.Equal(5, LevelComponent.getMinimumIndexbyAmount(100));
			Assert.Equal(18, LevelComponent.getMinimumIndexbyAmount(int.MaxValue));
			Assert.Equal(1, LevelComponent.getMinimumBetByLevel(40));
			Assert.Equal(new[] { 1, 3, 5, 10 }, LevelComponent.getBetsUnlockedForPremiumBalance(12, 1));
			Assert.Equal(new[] { 1 }, LevelComponent.getBetsUnlockedForPremiumBalance(0, 1));

			// The Vegas tables: each band's key is its last level.
			typeof(GameConfig).GetField("_useVegasCasinoLevelCalculations", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(GameConfig.data, true);
			// The Vegas tables are read when AppSettingsManager is built, so its instance is
			// cleared and Init builds it again.
			typeof(AppSettingsManager).GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
			AppSettingsManager.Init();
			Assert.Equal(new[] { 1, 2 }, LevelComponent.getBetsUnlockedForLevel(3, 0));
			Assert.Equal(1, LevelComponent.getMinimumBetByLevel(4));
			// Level 4 is the last level of its band, so level 5 falls in the next band and needs a
			// minimum bet of 2.
			Assert.Equal(2, LevelComponent.getMinimumBetByLevel(5));
			Assert.Equal(5, LevelComponent.getMinimumBetByLevel(30));
			Assert.Equal(750, LevelComponent.getMinimumBetByLevel(1000));
		}
	}
}
