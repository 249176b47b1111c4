using System.Linq;
using UnityEngine;
using Xunit;
using static MelriRia.Tests.MachineFixture;

namespace MelriRia.Tests
{
	// Challenges advancing by their type, a milestone paid and saved by ChallengeManager and read
	// back by the trail, and a race ranking the player against the server's leaderboard.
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
		public void AMilestoneIsPaidOnceSavedAndReadBackByTheTrail()
		{
			StartGame();
			Settle();
			long before = player.getBalance();
			ChallengeConstructorData data = Data(eChallengeType.WINNING_SPINS_CHALLENGE);
			var manager = new ChallengeManager(data, "arabianpandaslots", player);
			MachineSettings line = Settings("arabianpandaslots");

			ResultSet won = Grid(line, Plain, Plain, Plain);
			manager.ModifyResultSetAfterCalculation(won, 10, false, 10, 10, 10);
			Assert.Equal(ChallengeManager.CalculateReward(0, 0, player, 1f), player.getBalance() - before);
			Assert.Equal(1500, player.getBalance() - before);
			Assert.True(manager.IsChallengeComplete);
			Assert.Single(won.GetSideExperiencesResultData().OfType<ChallengeResultData>());

			manager.Reset();
			ResultSet lost = Grid(line, Plain, Plain, Plain);
			manager.ModifyResultSetAfterCalculation(lost, 10, false, 0, 10, 10);
			manager.ModifyResultSetAfterCalculation(won, 10, false, 0, 10, 10);
			Assert.Equal(1500, player.getBalance() - before);
			Assert.False(manager.IsChallengeComplete);
			Assert.Empty(lost.GetSideExperiencesResultData().OfType<ChallengeResultData>());

			Settle();
			var report = Assert.Single(server.Received("trailplayerinformation"));
			Assert.Equal(("c", "L", "1"), (report["challenge_id"], report["trail_id"], report["score"]));

			// What the trail screens read: the saved state and the trail's challenge data.
			PlayerPrefs.FilePath = PlayerPrefs.FilePath;
			ChallengeSavedStateController.ChallengeState state = new ChallengeSavedStateController(null).GetChallengeState("c");
			Assert.Equal((1, false), (state.accumulated, state.complete));
			Assert.Equal(1, new PandaTrailChallengesData(data).dataPack.accumulated);

			// The two remaining milestones: each paid as it is crossed, the last completing the challenge.
			manager.ModifyResultSetAfterCalculation(Grid(line, Plain, Plain, Plain), 10, false, 10, 10, 10);
			manager.ModifyResultSetAfterCalculation(Grid(line, Plain, Plain, Plain), 10, false, 10, 10, 10);
			Assert.Equal(1500 + ChallengeManager.CalculateReward(1, 1, player, 1f) + ChallengeManager.CalculateReward(2, 2, player, 1f), player.getBalance() - before);
			state = new ChallengeSavedStateController(null).GetChallengeState("c");
			Assert.Equal((3, true), (state.accumulated, state.complete));
			Assert.Equal(3, new PandaTrailChallengesData(data).dataPack.accumulated);
			Settle();
			Assert.Null(new ChallengeSavedStateController(null).GetChallengeState("other"));
		}

		[Fact]
		public void ARaceRanksThePlayerFromTheServerAndEndsOnTime()
		{
			StartGame();
			Settle();
			server.SetReply("raceleaderboard", "{\"success\":true,\"leaderboard\":[{\"id\":\"a\",\"name\":\"Ann\",\"score\":500},{\"id\":\"b\",\"name\":\"Bo\",\"score\":300},{\"id\":\"c\",\"name\":\"Cy\",\"score\":100}]}");
			RaceManager race = new GameObject("RaceManager").AddComponent<RaceManager>();
			race.isRaceEnabled = true;
			race.raceTimeLeft = 5f;
			race.playerScore = 300;
			Assert.True(RunUntil(() => race.playerRankWasUpdated));
			Assert.True(race.isRaceConnected);
			Assert.Equal(new[] { "a", RaceManager.PLAYER_ID, "b", "c" }, race.getSortedLeaderBoardDesc().Select(entry => entry.playerID));
			Assert.Equal("300", server.Received("raceleaderboard").First()["score"]);

			race.ResetRankForNetPoll();
			race.playerScore = 600;
			race.setLeaderboard(new JSONObject("{\"success\":true,\"leaderboard\":[{\"id\":\"a\",\"name\":\"Ann\",\"score\":500}]}"));
			Assert.True(race.playerRankWasUpdated);
			Assert.Equal(RaceManager.PLAYER_ID, race.getSortedLeaderBoardDesc()[0].playerID);
			race.setLeaderboard(new JSONObject("{\"success\":false}"));
			Assert.False(race.isRaceConnected);

			EngineLoop.RunSeconds(6f);
			Assert.False(race.isRaceEnabled);
			Assert.Equal("00:00:00", race.formattedRaceTime);
		}
	}
}
