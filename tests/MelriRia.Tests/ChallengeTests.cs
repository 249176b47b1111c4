using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static MelriRia.Tests.MachineFixture;

namespace MelriRia.Tests
{
	// Challenges advancing by their type, a milestone paid and saved by ChallengeManager and read
	// back by the trail, and a race from the server's reply ranking the player, then ending with its popups.
	public class ChallengeTests : StartTest
	{
		const string Plain = "NORMAL_1 NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5";

		static ChallengeConstructorData Data(eChallengeType type, OddsData.SYMBOLS symbol = OddsData.SYMBOLS.SCATTER)
		{
			var data = new ChallengeConstructorData("c", type, "title", "info") { symbolToCollect = symbol, lobbyTag = "L" };
			data.targetMilestones = new[] { 1, 2, 3 }.Select((target, i) => new ChallengeConstructorData.ChallengeTargetMilestone { target = target, reward = i }).ToArray();
			return data;
		}

		[Fact]
		public void EachChallengeTypeAdvancesByItsRule()
		{
			MachineSettings line = Settings("arabianpandaslots");
			ResultSet plain = Grid(line, Plain, Plain, Plain);
			ResultSet wild = Grid(line, Plain, "NORMAL_1 WILD NORMAL_3 NORMAL_4 NORMAL_5", Plain);

			var mega = new BigWinChallenge(3, BIG_WIN_TYPE.MEGA_WIN, new ChallengeProgressionData());
			mega.handleSpinAfterCalculation(plain, 10, false, 100, 10); // a big win only
			Assert.Equal(0, mega.accumulated);
			mega.handleSpinAfterCalculation(plain, 10, false, 200, 10);
			mega.handleSpinAfterCalculation(plain, 10, false, 300, 10); // an ultra win counts too
			Assert.Equal(2, mega.accumulated);

			var bonus = new BonusScoreChallenge(1000, new ChallengeProgressionData());
			var bonusSpin = new SpinResult(plain) { bonusResult = new BonusResult { bonusScore = 175 } };
			bonus.handleSpinResultOnBonusEnd(bonusSpin);
			bonus.handleSpinResultOnBonusEnd(new SpinResult(plain));
			Assert.Equal(175, bonus.accumulated);

			var sacks = new FlyingSackChallenge(SackWinType.SMALL, 5, new ChallengeProgressionData());
			foreach (SackWinType sack in new[] { SackWinType.SMALL, SackWinType.BIG, SackWinType.NONE, SackWinType.SMALL })
				sacks.handleSpinResultOnFlyingSackEnd(new SpinResult(plain) { sackWinType = sack });
			Assert.Equal(2, sacks.accumulated);

			var scatters = new SymbolCollectionChallenge(Data(eChallengeType.SYMBOL_COLLECTION_CHALLENGE, OddsData.SYMBOLS.SCATTER));
			scatters.handleSpinAfterCalculation(Grid(line, "SCATTER NORMAL_2 SCATTER NORMAL_4 NORMAL_5", Plain, "NORMAL_1 NORMAL_2 NORMAL_3 NORMAL_4 SCATTER"), 10, false, 0, 10);
			Assert.Equal(3, scatters.accumulated);

			var winning = new WinningSpinsChallenge(Data(eChallengeType.WINNING_SPINS_CHALLENGE));
			var withWild = new WinWithWildChallenge(Data(eChallengeType.WIN_WITH_WILD_CHALLENGE));
			var streaks = new WinningStreaksChallenge(Data(eChallengeType.WINNING_STREAKS_CHALLENGE));
			foreach ((ResultSet grid, long win) in new[] { (wild, 0L), (wild, 20L), (plain, 20L), (plain, 20L), (plain, 0L), (wild, 5L), (plain, 0L) })
			{
				foreach (IChallenge challenge in new IChallenge[] { winning, withWild, streaks })
					challenge.handleSpinAfterCalculation(grid, 10, false, win, 10);
			}
			Assert.Equal((4, 2, 3), (winning.accumulated, withWild.accumulated, streaks.accumulated));
		}

		[Fact]
		public void EachMilestoneIsPaidAsItIsCrossedSavedAndReadBackByTheTrail()
		{
			StartGame();
			Settle();
			ChallengeConstructorData data = Data(eChallengeType.WINNING_SPINS_CHALLENGE);
			MachineSettings line = Settings("arabianpandaslots");
			// Machine.Start hands the service the stage data before it builds it, and its player after.
			line.data.instanceStageData.stageData = data;
			var service = new DebugSpinService(line, new MachineData(line.MACHINE_TAG));
			service.setPlayer(player);

			// A spin on a grid forced as the debug menu forces it: what it paid beyond its own win, and its challenge data.
			(long reward, int results) Spin(string row)
			{
				service.updateResultSet(Enumerable.Range(0, 5).Select(reel => Enumerable.Range(0, 3).Select(r => new DebugMenu.ResultSetButton { itemIdentifier = row.Split(' ')[reel] }).ToArray()).ToArray());
				service.setResultSet(true);
				long before = player.getBalance();
				ISpinResult result = service.spin(10, 20, new SpinOptions());
				return (player.getBalance() - before + 200 - result.winAmount, result.resultSet.GetSideExperiencesResultData().OfType<ChallengeResultData>().Count());
			}

			const string Won = "NORMAL_1 NORMAL_1 NORMAL_1 NORMAL_1 NORMAL_1";
			Assert.Equal((0L, 0), Spin(Plain));
			Assert.Equal((ChallengeManager.CalculateReward(0, 0, player, 1f), 1), Spin(Won));
			Settle();
			var report = Assert.Single(server.Received("trailplayerinformation"));
			Assert.Equal(("c", "L", "1"), (report["challenge_id"], report["trail_id"], report["score"]));

			// What the trail screens read: the saved state and the trail's challenge data.
			ChallengeSavedStateController.ChallengeState state = new ChallengeSavedStateController(null).GetChallengeState("c");
			Assert.Equal((1, false), (state.accumulated, state.complete));
			Assert.Equal(1, new PandaTrailChallengesData(data).dataPack.accumulated);

			// The two remaining milestones: each paid as it is crossed, the last completing the challenge.
			Assert.Equal(ChallengeManager.CalculateReward(1, 1, player, 1f), Spin(Won).reward);
			Assert.Equal(ChallengeManager.CalculateReward(2, 2, player, 1f), Spin(Won).reward);
			state = new ChallengeSavedStateController(null).GetChallengeState("c");
			Assert.Equal((3, true), (state.accumulated, state.complete));
			Assert.Equal(3, new PandaTrailChallengesData(data).dataPack.accumulated);
			Settle();
			Assert.Null(new ChallengeSavedStateController(null).GetChallengeState("other"));
		}

		// A race popup's prefab at its Resources path: the popup script with its close button and texts.
		static void PopupPrefab<T>(string path) where T : Component
		{
			T popup = Prefab(path).AddComponent<T>();
			foreach (FieldInfo field in typeof(T).GetFields().Where(f => typeof(Component).IsAssignableFrom(f.FieldType)))
			{
				var child = new GameObject(field.Name);
				child.transform.SetParent(popup.transform, false);
				field.SetValue(popup, child.AddComponent(field.FieldType));
			}
		}

		[Fact]
		public void ARaceRanksThePlayerFromTheServerAndEndsOnTime()
		{
			StartGame();
			Settle();
			PopupPrefab<RaceStartedPopupScript>("RaceStartedPopup");
			PopupPrefab<RaceEndedPopupScript>("RaceEndedPopup");
			server.SetReply("raceleaderboard", "{\"success\":true,\"race\":{\"id\":\"r1\",\"title\":\"Spring race\",\"description\":\"Most coins\",\"type\":\"HIGHEST_WIN\",\"min_bet\":100,\"max_bet\":0,\"prize_pool\":5000,\"prizes\":[3000,2000],\"machines\":[\"m1\"],\"time_left\":5}," +
				"\"leaderboard\":[{\"id\":\"a\",\"name\":\"Ann\",\"score\":500},{\"id\":\"b\",\"name\":\"Bo\",\"score\":300},{\"id\":\"c\",\"name\":\"Cy\",\"score\":0}]}");
			RaceManager race = new GameObject("RaceManager").AddComponent<RaceManager>();
			Assert.True(RunUntil(() => race.isRaceEnabled));
			Assert.True(race.isRaceConnected);
			Assert.Equal((ePandaRaceType.HIGHEST_WIN, 100L), (race.raceType, race.minimalRaceBet));
			Assert.Equal(new[] { "m1" }, race.raceMachines);
			Assert.Equal("Spring race", Object.FindObjectOfType<RaceStartedPopupScript>().titleText.text);
			// On equal scores the player ranks first.
			Assert.Equal(new[] { "a", "b", RaceManager.PLAYER_ID, "c" }, race.getSortedLeaderBoardDesc().Select(entry => entry.playerID));

			EngineLoop.RunSeconds(6f);
			Assert.False(race.isRaceEnabled);
			Assert.Equal("00:00:00", race.formattedRaceTime);
			Assert.Equal("3", Object.FindObjectOfType<RaceEndedPopupScript>().rankText.text);

			// The next polls name the race that ran: it doesn't start again. A refused poll leaves the race unconnected.
			EngineLoop.RunSeconds(10f);
			Settle();
			Assert.False(race.isRaceEnabled);
			Assert.Single(Object.FindObjectsOfType<RaceStartedPopupScript>());
			server.SetReply("raceleaderboard", "{\"success\":false}");
			EngineLoop.RunSeconds(10f);
			Settle();
			Assert.False(race.isRaceConnected);
		}
	}
}
