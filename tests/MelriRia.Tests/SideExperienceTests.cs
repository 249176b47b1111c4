using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using StandIns;
using UnityEngine;
using Xunit;
using static MelriRia.Tests.MachineFixture;
using SYMBOLS = OddsData.SYMBOLS;

namespace MelriRia.Tests
{
	// Each side experience turned on in a shipped machine's settings, as its prefab would hold it, and
	// played through the spin service Machine.Start builds on them; grids come from the debug menu's
	// forced result, the settings' odds tables or the server's odds. Checked for what the experience
	// does to odds, symbols, wins and free spins.
	public class SideExperienceTests : EngineTest
	{
		const long Bet = 10;
		const string Lose0 = "NORMAL_1 NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5", Lose1 = "NORMAL_6 NORMAL_7 NORMAL_1 NORMAL_2 NORMAL_3", Lose2 = "NORMAL_4 NORMAL_5 NORMAL_6 NORMAL_7 NORMAL_8";
		const string Scatters = "SCATTER NORMAL_2 SCATTER NORMAL_4 SCATTER";
		static readonly string[] Losing = { Lose0, Lose1, Lose2 }, Scatter = { Scatters, Lose1, Lose2 };
		readonly Player player;
		GameServer server;
		string serverSetting;

		// The scene's GameConfig, woken with the lists Unity's serializer gives it, and the player.
		public SideExperienceTests()
		{
			player = Player(1000000);
		}

		public override void Dispose()
		{
			if (server != null)
			{
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverSetting);
				server.Dispose();
			}
			base.Dispose();
		}

		// Machine.Start: the service built on the machine's settings, then its player.
		T Service<T>(T service) where T : ISpinService
		{
			service.setPlayer(player);
			return service;
		}

		// A shipped machine's settings as its prefab holds them, with an experience turned on.
		static MachineSettings Prefab(string tag, Action<MachineSettings, SideExperiencesConfiguration> prefab)
		{
			MachineSettings settings = Settings(tag);
			prefab(settings, settings.data.sideExperiencesConfiguration);
			return settings;
		}

		// The line machine's service: the tester's debug kind, whose grid the debug menu can force.
		DebugSpinService Line(Action<MachineSettings, SideExperiencesConfiguration> prefab)
		{
			MachineSettings settings = Prefab("arabianpandaslots", prefab);
			return Service(new DebugSpinService(settings, new MachineData(settings.MACHINE_TAG)));
		}

		// The debug menu's result grid, given row by row from the top, forced on the spins that follow.
		static void Force(IDebugSpinService service, string[] rows)
		{
			service.updateResultSet(Enumerable.Range(0, rows[0].Split(' ').Length).Select(reel =>
				rows.Select(row => new DebugMenu.ResultSetButton { itemIdentifier = row.Split(' ')[reel] }).ToArray()).ToArray());
			service.setResultSet(true);
		}

		static SpinResult Spin(ISpinService service, int lines, params string[] rows)
		{
			if (rows.Length > 0) Force((IDebugSpinService)service, rows);
			return (SpinResult)service.spin(Bet, lines, new SpinOptions());
		}

		static SpinResult Spin(ISpinService service, params string[] rows) => Spin(service, 20, rows);

		// Rows of a grid given reel by reel, each "top middle bottom".
		static string[] Reels(params string[] reels) =>
			Enumerable.Range(0, 3).Select(row => string.Join(" ", reels.Select(reel => reel.Split(' ')[row]))).ToArray();

		// The side experiences' odds in the server's odds reply, taken in as the service polls it on its
		// eighth spin (played here on losing grids).
		void ServerOdds(ISpinService service, string odds)
		{
			if (server == null)
			{
				server = GameServer.Start();
				serverSetting = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			}
			server.SetReply("getodds", "{\"success\":true,\"side_experiences\":[" + odds + "]}");
			int polls = server.Received("getodds").Count;
			for (int i = 0; i < 8; i++) Spin(service, Losing);
			var clock = Stopwatch.StartNew();
			while (!(server.Received("getodds").Count > polls && GameObject.Find("ServerRequest") == null))
			{
				Assert.True(clock.Elapsed < TimeSpan.FromSeconds(20), "the odds poll was not answered");
				EngineLoop.RunFrame();
				Thread.Sleep(5);
			}
		}

		// A named odds table of the settings whose reels draw only the given symbol.
		static void AddTable(MachineSettings settings, string name, SYMBOLS symbol)
		{
			var table = new SymbolOddsTableData { useSymbolOddsTable = true, symbolOddsIdentifier = name };
			table.table.Single(row => row.symbol == symbol).odds = Enumerable.Repeat(1, 6).ToArray();
			settings.symbolOddsTables = (settings.symbolOddsTables ?? new SymbolOddsTableData[0]).Append(table).ToArray();
		}

		// The pay table's free spins for three scatters.
		static void ScatterFreeSpins(MachineSettings settings, int freeSpins) =>
			settings.payTableData.data.Single(row => row.symbolIdentifier == SYMBOLS.SCATTER).pay[2] = freeSpins;

		// Constant reels as a prefab serializes them: strips the generator stops on.
		static void ConstantReels(MachineSettings settings)
		{
			settings.data.useConstantReel = true;
			settings.data.serializedConstantReels = true;
			settings.data.constantReels = new[] { new ConstantReelsDefiniton { reels = Enumerable.Range(0, 5).Select(reel =>
				new ConstantReelDefiniton { symbols = new[] { "NORMAL_1", "NORMAL_2", "NORMAL_3", "NORMAL_4" } }).ToArray() } };
		}

		static List<T> Cells<T>(ISpinResult r) => r.resultSet.GetSideExperienceSymbolData().OfType<T>().ToList();
		static List<T> Results<T>(ISpinResult r) => r.resultSet.GetSideExperiencesResultData().OfType<T>().ToList();
		static IEnumerable<ResultSymbolData> All(ISpinResult r) => r.resultSet.actualSymbols.SelectMany(reel => reel);
		static int Count(ISpinResult r, Func<ResultSymbolData, bool> match) => All(r).Count(match);
		static bool IsWild(ResultSymbolData cell) => cell.symbolIdentifier == (int)SYMBOLS.WILD;
		static string Row(ISpinResult r, int row) => string.Join(" ", r.resultSet.actualSymbols.Select(reel => reel[row].itemIdentifier));
		static string Odds(string type, string fields) => "{\"type\":\"" + type + "\"," + fields + "}";

		// ---- Paying and meter ----

		[Fact]
		public void CollectingExperiencesPayWhenTheirSymbolsReachTheGoal()
		{
			// Reward from symbol: three of its symbol draw a reward (coins a line, or free spins).
			Func<RewardFromSymbolSideExperience.RewardType, int, DebugSpinService> rewardFromSymbol = (type, value) => Line((s, c) =>
				c.rewardFromSymbolSideExperienceConfiguration = new RewardFromSymbolSideExperienceConfiguration { hasRewardFromSymbolSideExperience = true, minimumSymbolAppearance = 3,
					symbolToCollectItemIdentifier = "NORMAL_9", rewards = new[] { new RewardFromSymbolSideExperience.RewardProperty { type = type, Value = value, weight = 1 } } });
			var service = rewardFromSymbol(RewardFromSymbolSideExperience.RewardType.COINS, 20);
			string[] three = { "NORMAL_9 NORMAL_3 NORMAL_6 NORMAL_1 NORMAL_4", "NORMAL_2 NORMAL_9 NORMAL_7 NORMAL_2 NORMAL_6", "NORMAL_3 NORMAL_5 NORMAL_9 NORMAL_3 NORMAL_5" };
			long before = player.getBalance();
			SpinResult r = Spin(service, three);
			Assert.Equal((20 * Bet, 3), (r.sideExperincesWins, Cells<RewardFromSymbolSideExperienceSymbolData>(r).Count));
			Assert.Equal(before - 200 + 20 * Bet, player.getBalance());
			Assert.Equal(0, Spin(service, three[0], three[1], Lose2).sideExperincesWins);
			service = rewardFromSymbol(RewardFromSymbolSideExperience.RewardType.FREE_SPINS, 7);
			r = Spin(service, three);
			Assert.Equal((7, true, 0L), (r.freeSpins, r.hasScatter, r.sideExperincesWins));
			Assert.Equal(7, service.getCurrentFreeSpins());

			// Bunny hop: each of its symbols moves the bunny a cell; the cell it lands on pays.
			service = Line((s, c) => c.bunnyHopSideExperienceConfiguration = new BunnyHopSideExperienceConfiguration { hasBunnyHopSideExperience = true, hopItemIdentifier = "NORMAL_9", board = new[] {
				new BunnyHopSideExperienceConfiguration.BunnyHopCell { type = eBunnyHopCellType.GO, value = 1 },
				new BunnyHopSideExperienceConfiguration.BunnyHopCell { type = eBunnyHopCellType.NONE },
				new BunnyHopSideExperienceConfiguration.BunnyHopCell { type = eBunnyHopCellType.COIN, value = 3 },
				new BunnyHopSideExperienceConfiguration.BunnyHopCell { type = eBunnyHopCellType.BOOST, value = 2 },
				new BunnyHopSideExperienceConfiguration.BunnyHopCell { type = eBunnyHopCellType.BUNNY, value = 5 },
				new BunnyHopSideExperienceConfiguration.BunnyHopCell { type = eBunnyHopCellType.MONEY_SACK, value = 2 } } });
			r = Spin(service, three[0], three[1], Lose2);
			Assert.Equal(3 * Bet, r.sideExperincesWins); // two hops to COIN 3
			Assert.Equal(2, Results<BunnyHopSideExperienceResultData>(r).Single().Path.Count);
			Assert.Equal(2 * Bet * 20, Spin(service, three[0], Lose1, Lose2).sideExperincesWins); // BOOST 2 carries past BUNNY to MONEY_SACK 2
			Assert.Equal(Bet, Spin(service).sideExperincesWins); // round to GO

			// Side bar: each collected symbol adds its share of the total bet until the goal pays it all.
			service = Line((s, c) => { c.hasSymbolSideBarSideExperience = true; c.sideBarSymbolToCollect = new List<string> { "NORMAL_8" };
				c.symbolSideBarConfiguration = new SymbolSideBarConfiguration { totalBetModifier = 0.5f, goal = 5 }; });
			string[] eights = { "NORMAL_8 NORMAL_2 NORMAL_3 NORMAL_8 NORMAL_5", Lose1, Lose2 };
			r = Spin(service, eights);
			Assert.Equal((0L, 300L, 3), (r.sideExperincesWins, Results<SymbolSideBarSideExperienceResultData>(r).Single().data.currentReward, Cells<SymbolSideBarSideExperienceData>(r).Count));
			Assert.All(Cells<SymbolSideBarSideExperienceData>(r), d => Assert.Equal(100, d.addedReward));
			Assert.Equal(600, Spin(service).sideExperincesWins);
			Assert.Equal(1, Results<SymbolSideBarSideExperienceResultData>(Spin(service, Losing)).Single().data.numberOfSymbolsCollected); // from zero again

			// Puzzle: pieces land on normal symbols at its odds; the tenth pays its share of the bets spent.
			service = Line((s, c) => c.hasPuzzleSideExperience = true);
			var pieces = new List<PuzzleSideExperienceSymbolData>();
			Force(service, Losing);
			for (int spins = 1; spins <= 1000; spins++)
			{
				r = Spin(service);
				pieces.AddRange(Cells<PuzzleSideExperienceSymbolData>(r));
				if (r.sideExperincesWins == 0) continue;
				Assert.Equal(spins * 200 / 100, r.sideExperincesWins);
				Assert.Equal(r.sideExperincesWins, Results<PuzzleSideExperienceResultData>(r).Single().reward);
				Assert.Equal(10, pieces.Select(p => p.puzzlePiece).Distinct().Count());
				break;
			}
			Assert.Equal(10, pieces.Count);
		}

		[Fact]
		public void BarsAndChallengesPayTheirPrizeOnceComplete()
		{
			// Hot road: scatters fill its bar and draw extra free spins; the full bar's free spins play at the average paid bet.
			var service = Line((s, c) => { ScatterFreeSpins(s, 1); c.HotRoadExperienceConfigutarions = new HotRoadExperienceConfigutarions { HasHotRoadExperience = true,
				BarCollectionTarget = 2, BaseBonusFreeSpins = 1, BaseSuperBonusFreeSpins = 4,
				rewards = new[] { new RewardFromSymbolSideExperience.RewardProperty { type = RewardFromSymbolSideExperience.RewardType.FREE_SPINS, Value = 1, weight = 1 } } }; });
			SpinResult r = Spin(service, Scatter);
			Assert.Equal((2, 1), (r.freeSpins, Results<HotRoadExperienceResultData>(r).Single().CurrentCollected));
			Spin(service, Losing); Spin(service); // its two free spins
			Force(service, Scatter);
			r = (SpinResult)service.spin(30, 20, new SpinOptions());
			Assert.Equal(5, r.freeSpins); // the base spin, one drawn and the super bonus's three more
			Assert.Equal(2, Results<HotRoadExperienceResultData>(r).Single().CurrentCollected);
			Assert.Equal(20, Spin(service, Losing).bet); // (10 + 30) / 2

			// Night of the wolf: each dollar symbol adds 1% of the total bet to the bar; the hundredth pays the
			// bar rounded up times the picked multiplier.
			service = Line((s, c) => c.hasNightOfTheWolfExperience = true);
			string dollars = "NORMAL_11 NORMAL_11 NORMAL_11 NORMAL_11 NORMAL_11";
			for (int i = 0; i < 7; i++) r = Spin(service, dollars, dollars, dollars);
			var bar = Results<NightOfTheWolfSideExperienceResultData>(r).Single();
			Assert.Equal((210f, 105), (bar.collectValue, bar.barProgression));
			Assert.InRange(bar.pickingMultiplier, 1, 20);
			Assert.Equal((210L, 210 * bar.pickingMultiplier), (bar.spinReward, r.sideExperincesWins));
			Assert.Equal(0, Results<NightOfTheWolfSideExperienceResultData>(Spin(service, Losing)).Single().barProgression);
			// Its first scatters stay wild through the free spins they give.
			r = Spin(service, "SCATTER_FIRST_SCATTER NORMAL_2 SCATTER_FIRST_SCATTER NORMAL_4 SCATTER_FIRST_SCATTER", Lose1, Lose2);
			Assert.Equal(3, Cells<NightOfTheWolfSideExperienceSymbolData>(r).Count(d => d.shouldTurnWild));
			r = Spin(service, Losing);
			Assert.Equal(new[] { true, false, true, false, true }, r.resultSet.actualSymbols.Select(reel => IsWild(reel[0])));

			// Timed challenge: collecting its symbol to the goal pays the prize (a tenth of each spin's bet) and a bonus.
			service = Line((s, c) => { c.hasTimedChallengeExperience = true; c.timeChallengeConfiguration.definitions = new[] { new TimeChallengeDefinition {
				challengeType = eTimedChallengeType.COLLECT_SYMBOL, timeToComplete = 600,
				symbolsToCollect = new[] { new TimeChallengeSymbolCollectDefinition { symbol = SYMBOLS.NORMAL_8, target = 3 } } } }; });
			r = Spin(service, Losing);
			Assert.Equal((0L, 1), (r.sideExperincesWins, Cells<TimedChallengeSideExperienceSymbolData>(r).Count));
			r = Spin(service, "NORMAL_8 NORMAL_2 NORMAL_3 NORMAL_8 NORMAL_5", Lose1, Lose2);
			var challenge = Results<TimedChallengeResultData>(r).Single();
			Assert.True(challenge.challengeCompleted && challenge.completedInTime);
			Assert.Equal(40, challenge.challengePrize);
			Assert.Contains(challenge.challengeBonus, new[] { 10L, 20L });
			Assert.Equal(challenge.winAmount, r.sideExperincesWins);
			Assert.Equal(40 + challenge.challengeBonus, r.sideExperincesWins);
			// A blackout counts a board of one symbol even when its top-left cell is wild.
			service = Line((s, c) => { c.hasTimedChallengeExperience = true; c.timeChallengeConfiguration.definitions = new[] { new TimeChallengeDefinition {
				challengeType = eTimedChallengeType.BLACKOUT, challengeGoal = 1, timeToComplete = 600 } }; });
			ResultSet shown = service.getResultSet(5, 3);
			service.addInitialSideExperienceData(shown); // as Machine.Start shows the machine
			shown.GetSideExperiencesResultData().OfType<TimedChallengeResultData>().Single().startNewChallenge(); // as its displayer does after the completed one
			string twos = "NORMAL_2 NORMAL_2 NORMAL_2 NORMAL_2 NORMAL_2";
			Assert.True(Results<TimedChallengeResultData>(Spin(service, "WILD NORMAL_2 NORMAL_2 NORMAL_2 NORMAL_2", twos, twos)).Single().challengeCompleted);

			// Combination side bar paying the average bet: after a full bar the first spin is free, with no paid spin to average; it counts from zero.
			service = Line((s, c) => { ScatterFreeSpins(s, 3); c.hasSymbolSideBarSideExperience = true; c.symbolSideBarConfiguration = new SymbolSideBarConfiguration { goal = 1,
				SymbolCombinationSideBarConfig = { ShouldCollectCombination = true, HasAvgBetRewardPerSpin = true, SymbolsToCollect = new List<SYMBOLS> { SYMBOLS.SCATTER } } }; });
			Assert.Equal(3, Spin(service, Scatter).freeSpins);
			Assert.Equal(0, Results<SymbolSideBarSideExperienceResultData>(Spin(service, Losing)).Single().data.numberOfSymbolsCollected);
		}

		[Fact]
		public void FrenzyProgressiveValuesGrowWithPaidBetsAndPayTheWheelsSlice()
		{
			var slices = new[] { FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINI, FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINOR,
				FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MAJOR, FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.GRAND };
			var service = Line((s, c) => { c.HasFrenzyExperience = true; s.data.bonusConfiguration.fixedOptionBonus = true;
				s.data.bonusConfiguration.fixedOptionBonusType = FixedOptionBonusType.FORTUNE_FRENZY; });
			SpinResult r = Spin(service, Scatter);
			Assert.Equal(10 * 200 + 2, Results<FrenzyProgressiveValuesSideExperienceResultData>(r).Single().ProgressiveValues[slices[0]]); // 10 x the total bet and 1% of each paid bet
			r = Spin(service, Losing); // a free spin adds nothing
			Assert.Equal(10 * 200 + 2, Results<FrenzyProgressiveValuesSideExperienceResultData>(r).Single().ProgressiveValues[slices[0]]);
			while (service.getCurrentFreeSpins() > 0) Spin(service);
			// Bonus spins until the fortune frenzy wheel lands on a progressive slice, which pays its value and starts over.
			Force(service, new[] { "BONUS NORMAL_2 BONUS NORMAL_4 BONUS", Lose1, Lose2 });
			for (int paid = 2; paid < 3000; paid++)
			{
				var values = Results<FrenzyProgressiveValuesSideExperienceResultData>(r = Spin(service)).Single();
				if (values.WonValues.Count == 0) continue;
				int slice = Array.IndexOf(slices, values.WonValues.Single());
				long start = new[] { 10, 25, 100, 500 }[slice] * 200;
				Assert.Equal(start + (long)(paid * (double)(200 * new[] { 0.01f, 0.005f, 0.002f, 0.001f }[slice])), r.sideExperincesWins);
				Assert.Equal(start, values.ProgressiveValues[slices[slice]]);
				return;
			}
			Assert.Fail("the wheel never landed on a progressive slice");
		}

		[Fact]
		public void ServerOddsSetWhenTheRareExperiencesPay()
		{
			// Coin rain pays its share of the paid bet, in whole tens, at the odds the server gives.
			var service = Line((s, c) => { c.hasCoinRain = true; ScatterFreeSpins(s, 1); });
			ServerOdds(service, Odds("COIN_RAIN", "\"onceEveryXSpins\":1,\"totalBetModifier\":2.57"));
			SpinResult r = Spin(service, Scatter);
			Assert.Equal(510, r.sideExperincesWins); // 2.57 x the total bet of 200 (514), in whole tens
			Assert.Equal(510, Results<CoinRainSideExperienceResultData>(r).Single().winAmount);
			Assert.Equal(0, Spin(service, Losing).sideExperincesWins); // a free spin spends nothing

			// Lucky call pays its multiple of the total bet.
			service = Line((s, c) => c.hasLuckyCallExperience = true);
			Assert.Equal(0, Spin(service, Losing).sideExperincesWins);
			ServerOdds(service, Odds("LUCKY_CALL_DATA", "\"odds\":1,\"multiplier\":3"));
			r = Spin(service, Losing);
			Assert.Equal(3 * 200, r.sideExperincesWins);
			Assert.Equal(3 * 200, Results<LuckyCallData>(r).Single().win);

			// The genie turns one symbol wild where that makes a win.
			service = Line((s, c) => c.hasGenieSideExperience = true);
			ServerOdds(service, Odds("GENIE_SIDE_EXPERIENCE", "\"genieOdds\":1,\"genieCooldown\":0"));
			r = Spin(service, Reels("NORMAL_3 NORMAL_1 NORMAL_4", "NORMAL_5 NORMAL_1 NORMAL_6", "NORMAL_7 NORMAL_2 NORMAL_8", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_7 NORMAL_8"));
			var genie = Cells<GenieSideExperienceSymbolData>(r);
			Assert.NotEmpty(genie);
			Assert.Single(genie.Select(d => d.origSymbolIdentifier).Distinct());
			Assert.True(r.winAmount > 0);
		}

		[Fact]
		public void RaceCountsWhatItsRaceTypeScoresOnSpinsAtARaceBet()
		{
			RaceManager race = new GameObject("race").AddComponent<RaceManager>();
			race.isRaceEnabled = true; race.minimalRaceBet = 100; race.maximalRaceBet = 1000; race.raceType = ePandaRaceType.COLLECT_COINS;
			var service = Line((s, c) => s.data.instanceStageData.stageData = new RaceStageData { raceManager = race });
			string[] win = { "NORMAL_8 NORMAL_8 NORMAL_8 NORMAL_4 NORMAL_5", Lose1, Lose2 };
			long w = Spin(service, win).winAmount;
			Assert.True(w > 0);
			service.spin(1, 20, new SpinOptions()); // a total bet of 20 is below the race's
			Assert.Equal(w, race.playerScore);
			race.raceType = ePandaRaceType.HIGHEST_WIN; race.playerScore = 0;
			Spin(service, win); Spin(service, Losing);
			Assert.Equal(w, race.playerScore);
			race.raceType = ePandaRaceType.COLLECT_SCATTERS; race.playerScore = 0;
			Spin(service, Scatter);
			Assert.Equal(1, race.playerScore);
		}

		// ---- Wins ----

		[Fact]
		public void MultipliersRaiseTheWinsOfTheirLines()
		{
			// Wild multiplier: lines through its wilds are paid again by the drawn multiplier.
			string[] grid = Reels("NORMAL_5 WILD NORMAL_6", "NORMAL_7 NORMAL_1 NORMAL_8", "NORMAL_6 NORMAL_1 NORMAL_7", "NORMAL_8 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_5 NORMAL_7");
			Action<SideExperiencesConfiguration, bool> multiplier = (c, onlyInScatter) => { c.hasWildMultiplierSideExperience = true;
				c.wildMultiplierSideExperienceConfiguration = new WildMultiplierSideExperienceConfiguration { onlyInScatter = onlyInScatter, sharedMultiplier = true,
					multiplierValues = new[] { new WeightedValue { value = 3, weight = 1 } } }; };
			SpinResult r = Spin(Line((s, c) => multiplier(c, false)), 1, grid);
			Assert.Equal((2 * 5 * Bet, 3 * 5 * Bet), (r.sideExperincesWins, r.lineWinsList.Single().winAmount)); // NORMAL_1 x3 pays 50, x3
			Assert.Equal(3, Results<WildMultiplierSideExperienceResultData>(r).Single().sharedMultiplier);
			var inScatter = Line((s, c) => multiplier(c, true));
			Assert.Equal(0, Spin(inScatter, 1, grid).sideExperincesWins);
			Spin(inScatter, 1, Scatter);
			Assert.Equal(100, Spin(inScatter, 1, grid).sideExperincesWins);

			// Wild line-win multiplier: its multiplier wilds multiply their line; weighted ones are placed by the population odds.
			grid = Reels("NORMAL_3 NORMAL_1 NORMAL_4", "NORMAL_5 WILD_X2 NORMAL_6", "NORMAL_7 NORMAL_1 NORMAL_8", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_7 NORMAL_8");
			r = Spin(Line((s, c) => { c.wildLineWinMultiplierSideExperienceConfiguration.hasWildWinLineMultiplierExperience = true;
				c.wildLineWinMultiplierSideExperienceConfiguration.shouldCalculateAllWildsInLine = true;
				c.wildLineWinMultiplierSideExperienceConfiguration.wildMultiplierList.Add(new WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier { itemIdentifier = "WILD_X2", multiplier = 2 }); }), 1, grid);
			Assert.True(IsWild(r.resultSet.actualSymbols[1][1]));
			Assert.Equal((5 * Bet, 2 * 5 * Bet), (r.sideExperincesWins, r.lineWinsList.Single().winAmount));
			r = Spin(Line((s, c) => { var wl = c.wildLineWinMultiplierSideExperienceConfiguration; wl.hasWildWinLineMultiplierExperience = true;
				wl.wildMultiplierList.Add(new WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier { itemIdentifier = "WILD_M", useMultiplierWeights = true,
					multiplierWeights = { new WildLineWinMultiplierSideExperienceConfiguration.WildMultiplierWeight { multiplier = 5, weight = 1, newName = "WILD_X5" } } });
				c.symbolPopulationOddsSideExperienceConfiguration.hasSymbolPopulationOddsSideExperience = true;
				c.symbolPopulationOddsSideExperienceConfiguration.symbolPopulationOddsList.Add(new SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds { itemIdentifier = "WILD_M", odds = 100 }); }),
				1, grid.Select(row => row.Replace("WILD_X2", "WILD")).ToArray());
			Assert.Equal(("WILD_X5", 4 * 5 * Bet), (r.resultSet.actualSymbols[1][1].itemIdentifier, r.sideExperincesWins));

			// Golden reels: three trigger symbols play 11 mini spins on its own strips, paying their lines at total bet / 25.
			var golden = Line((s, c) => c.has3dReelsExperience = true);
			Assert.Empty(Results<GoldenReelsResultData>(Spin(golden, "BONUS NORMAL_2 BONUS NORMAL_4 NORMAL_5", Lose1, Lose2)));
			r = Spin(golden, "BONUS NORMAL_2 BONUS NORMAL_4 BONUS", Lose1, Lose2);
			var reels = Results<GoldenReelsResultData>(r).Single();
			Assert.Equal(11, reels.spinEvents.Length);
			Assert.True(reels.win > 0);
			Assert.Equal((reels.win, reels.win), (reels.spinEvents.Sum(e => e.win), r.sideExperincesWins));
			Assert.All(reels.spinEvents.SelectMany(e => e.lineWins), lw => Assert.Equal(
				GoldenReelsSideExperience.payTableDefinition[lw.symbolType][lw.symbols.Length - 1] * lw.multiplier * 200 / 25, lw.win));

			// Raccoon hood's lucky sword turns a losing spin's low symbols high for the win, then shows them again.
			var raccoon = Line((s, c) => { var rc = c.raccoonHoodConfiguration; rc.hasRaccoonHoodExperience = true;
				rc.luckySwordConfiguration = new LuckySwordConfiguration { hasLuckySwordExperience = true, experienceOdds = 100, lowSymbolsList = { SYMBOLS.NORMAL_1 },
					HighSymbols = { new WeightedSymbolOdds { symbol = SYMBOLS.NORMAL_8, itemIdentifier = "NORMAL_8", weight = 1 } } }; });
			r = Spin(raccoon, "NORMAL_1 NORMAL_8 NORMAL_1 NORMAL_4 NORMAL_5", Lose1, Lose2);
			Assert.True(r.winAmount > 0);
			Assert.All(r.lineWinsList, lw => Assert.Equal(SYMBOLS.NORMAL_8, lw.symbolType));
			Assert.Equal(("NORMAL_1", 3), (r.resultSet.actualSymbols[0][0].itemIdentifier, Cells<RaccoonHoodSideExperienceSymbolData>(r).Count));
			Assert.Empty(Cells<RaccoonHoodSideExperienceSymbolData>(Spin(raccoon, "NORMAL_3 NORMAL_3 NORMAL_3 NORMAL_1 NORMAL_5", Lose1, Lose2)));
		}

		[Fact]
		public void SecondStrikeRedrawsSomeLosingSpinsIntoALineOfOneSymbol()
		{
			var service = Line((s, c) => c.hasSecondStrikeSideExperience = true);
			UnityEngine.Random.InitState(1);
			int strikes = 0, wins = 0;
			Force(service, Losing);
			for (int i = 0; i < 300; i++)
			{
				SpinResult r = Spin(service);
				var d = Results<SecondStrikeResultData>(r);
				if (d.Count == 0) { Assert.Equal(0, r.winAmount); continue; }
				strikes++;
				if (d[0].winningSymbol == SecondStrikeSideExperience.LOSING_SYMBOL_TYPE) { Assert.Equal(0, r.winAmount); continue; }
				wins++;
				WinningSymbolsCombination line = r.lineWinsList.First(w => (int)w.symbolType == d[0].winningSymbol);
				Assert.InRange(d[0].symbolData.Length, SecondStrikeSideExperience.MIN_WIN_COUNT, line.winningSymbols.Count);
				Assert.All(d[0].symbolData, x => Assert.Equal(x.originalItemIdentifier, r.resultSet.actualSymbols[x.column][x.row].itemIdentifier));
			}
			Assert.InRange(strikes, 10, 299);
			Assert.InRange(wins, 1, strikes - 1);
			Assert.Empty(Results<SecondStrikeResultData>(Spin(service, "NORMAL_8 NORMAL_8 NORMAL_8 NORMAL_4 NORMAL_5", Lose1, Lose2)));
		}

		// ---- Wilds and symbol transformers ----

		[Fact]
		public void WildMakersTurnTheirCellsWild()
		{
			// Wild dragon burns regular symbols wild, but not while wilds stick in free spins; the server's
			// build-up odds burn one.
			Action<MachineSettings, SideExperiencesConfiguration> dragon = (s, c) => { c.hasWildDragonSideExperience = true; c.wildDragonValues = new WildDragonValues(true, 1f, 1f, 0f, 1f, 1f); };
			var service = Line(dragon);
			SpinResult r = Spin(service, Reels("NORMAL_1 SCATTER NORMAL_2", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_7 NORMAL_8", "NORMAL_1 NORMAL_2 NORMAL_3", "NORMAL_4 BONUS NORMAL_5"));
			Assert.Equal((13, 13), (Count(r, IsWild), Cells<WildDragonSideExperienceSymbolData>(r).Count));
			Assert.Equal(("SCATTER", "BONUS"), (r.resultSet.actualSymbols[0][1].itemIdentifier, r.resultSet.actualSymbols[4][1].itemIdentifier));
			Spin(service, Scatter);
			Assert.Equal(0, Count(Spin(service, Losing), IsWild));
			service = Line(dragon);
			ServerOdds(service, Odds("WILD_DRAGON_EXPERIENCE", "\"experienceDisplayOdds\":0,\"buildupDisplayOdds\":1"));
			Assert.True(Cells<WildDragonSideExperienceSymbolData>(Spin(service, Losing)).Single().isBuildUp);

			// Wild path turns the cells along its compass's direction wild.
			r = Spin(Line((s, c) => { c.hasWildPathSideExperience = true; c.wildPathSpecialSymbol = "COMPASS"; }),
				Reels("NORMAL_1 COMPASS NORMAL_2", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 SCATTER NORMAL_8", "NORMAL_1 NORMAL_2 NORMAL_3", "NORMAL_4 NORMAL_6 NORMAL_5"));
			var path = Cells<WildPathSideExperienceSymbolData>(r);
			WildPathSideExperienceSymbolData compass = path.Single(d => d.isWildPathSymbol);
			Assert.Equal(0, compass.degrees % 45);
			int turned = compass.wildSwapVectorShouldSwap.Count(v => v.shouldTransformToWild);
			Assert.True(turned > 0);
			Assert.Equal((turned, turned), (path.Count(d => !d.isWildPathSymbol), Count(r, IsWild)));
			Assert.Equal("SCATTER", r.resultSet.actualSymbols[2][1].itemIdentifier);

			// All ways wild turns one whole reel wild at the server's odds, and only in free spins if so set.
			string allWays = Odds("ALL_WAYS_WILD_EXPERIENCE", "\"odds\":1");
			service = Line((s, c) => c.hasAllWaysWildSideExperience = true);
			ServerOdds(service, allWays);
			r = Spin(service, Losing);
			Assert.Single(Cells<AllWaysWildSideExperienceSymbolData>(r).Select(d => d.reelIndex).Distinct());
			Assert.Equal(3, Count(r, cell => cell.itemIdentifier == "ALLWAYSWILD" && IsWild(cell)));
			service = Line((s, c) => { c.hasAllWaysWildSideExperience = true; c.allWaysWildConfiguration.onlyInScatter = true; });
			ServerOdds(service, allWays);
			Assert.Empty(Cells<AllWaysWildSideExperienceSymbolData>(Spin(service, Losing)));

			// Symbols to wild turns its drawn symbol wild, on paid spins unless only in free spins.
			Action<SideExperiencesConfiguration> toWild = c => { c.hasSymbolsToWildSideExperience = true; c.symbolsToWildConfiguration.weightedSymbols = new[] { new WeightedSymbol("NORMAL_2", 1) }; };
			r = Spin(Line((s, c) => toWild(c)), Losing);
			Assert.Equal((2, 0), (Count(r, IsWild), Count(r, cell => cell.itemIdentifier == "NORMAL_2")));
			Assert.Equal("NORMAL_2", Results<SymbolsToWildSideExperienceResultData>(r).Single().sharedSymbolTag);
			Assert.Equal(0, Count(Spin(Line((s, c) => { toWild(c); c.symbolsToWildConfiguration.onlyInScatter = true; }), Losing), IsWild));

			// Expanded wilds fill their reels from a wild unless a special symbol is there; other wilds turn normal.
			r = Spin(Line((s, c) => c.expandedWildsConfiguration.hasExpandedWilds = true),
				Reels("NORMAL_1 NORMAL_2 WILD", "WILD NORMAL_3 NORMAL_4", "NORMAL_5 WILD BONUS", "NORMAL_6 NORMAL_7 NORMAL_1", "NORMAL_2 NORMAL_3 NORMAL_4"));
			Assert.All(r.resultSet.actualSymbols[1], cell => Assert.Equal("WILD", cell.itemIdentifier));
			Assert.False(IsWild(r.resultSet.actualSymbols[0][2]) || IsWild(r.resultSet.actualSymbols[2][1]));
			Assert.Single(Results<WildExpandedSideExperienceResultData>(r));

			// Jumping wilds turn the drawn number of non-special symbols wild.
			r = Spin(Line((s, c) => { c.hasJumpingWildsExperience = true; c.jumpingWildsSideExperienceConfiguration.amountDefault = new[] {
				new WeightedValue { value = 5, weight = 0 }, new WeightedValue { value = 3, weight = 1 } }; }), Scatters, Lose1, Lose2);
			var jumped = Cells<JumpingWildsSideExperienceSymbolData>(r);
			Assert.Equal((3, 3), (jumped.Count, Count(r, IsWild)));
			Assert.All(jumped, d => Assert.StartsWith("NORMAL_", d.preItemIdentifier));

			// Symbol transform turns its targets into its drawn symbol, another one in free spins.
			service = Line((s, c) => { c.useSymbolTransformSideExperience = true; c.symbolTransformConfiguration = new SymbolTransformConfiguration { targets = new[] { "NORMAL_1" },
				symbolsToTransform = new[] { new WeightedSymbol("NORMAL_8", 1) }, symbolsToTransformInFreespins = new[] { new WeightedSymbol("NORMAL_7", 1) } }; });
			r = Spin(service, Scatter);
			Assert.Equal(("NORMAL_8", 0), (r.resultSet.actualSymbols[2][1].itemIdentifier, Count(r, cell => cell.itemIdentifier == "NORMAL_1")));
			r = Spin(service, Losing);
			Assert.Equal((SYMBOLS.NORMAL_7, "NORMAL_7"), ((SYMBOLS)r.resultSet.actualSymbols[0][0].symbolIdentifier, r.resultSet.actualSymbols[0][0].itemIdentifier));
		}

		[Fact]
		public void MatchAnyGenieAndOnReelsWildAddWildsThatWin()
		{
			// Match any adds wilds, keeping them only when they win unless a lose is drawn; its genie adds special wilds.
			Action<SideExperiencesConfiguration, float, float> matchAny = (c, lose, genie) => { c.hasMatchAnySideExperience = true;
				c.matchAnyWildOdds = 1f; c.matchAnyLoseOdds = lose; c.matchAnyGenieOdds = genie; c.matchAnyGenieCooldown = 0; };
			SpinResult r = Spin(Line((s, c) => matchAny(c, 1f, 0f)), Reels("NORMAL_1 NORMAL_2 NORMAL_3", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_7 NORMAL_8", "NORMAL_1 NORMAL_2 NORMAL_3", "NORMAL_4 NORMAL_6 NORMAL_5"));
			var wilds = Cells<MatchAnySideExperienceSymbolData>(r);
			Assert.InRange(wilds.Count, 1, 6);
			Assert.All(wilds, d => Assert.True(d.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.REGULAR_WILD && d.identifierWasChanged));
			Assert.Equal(wilds.Count, Count(r, IsWild));
			var service = Line((s, c) => matchAny(c, 0f, 0f));
			Force(service, Reels("NORMAL_1 NORMAL_2 NORMAL_3", "NORMAL_4 NORMAL_5 NORMAL_6", "NORMAL_7 NORMAL_8 NORMAL_1", "NORMAL_2 NORMAL_3 NORMAL_4", "NORMAL_5 NORMAL_6 NORMAL_7"));
			for (int i = 0; i < 50; i++)
			{
				r = Spin(service);
				if (Cells<MatchAnySideExperienceSymbolData>(r).Count > 0) Assert.True(r.winAmount > 0);
			}
			r = Spin(Line((s, c) => matchAny(c, 0f, 1f)), Losing);
			Assert.Equal(6, Cells<MatchAnySideExperienceSymbolData>(r).Count(d => d.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD));

			// On-reels wild spreads a wild over its reel when that pays more.
			service = Line((s, c) => c.hasOnReelsWildSideExperience = true);
			SpinResult spread = r = Spin(service, Reels("NORMAL_3 NORMAL_1 NORMAL_4", "NORMAL_5 NORMAL_1 NORMAL_6", "WILD NORMAL_2 NORMAL_8", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_7 NORMAL_8"));
			Assert.Equal((3, 3), (Cells<OnReelsWildSideExperienceSymbolData>(r).Count, Count(r, IsWild)));
			Assert.True(r.winAmount > 0);
			r = Spin(service, Reels("NORMAL_3 NORMAL_2 NORMAL_4", "NORMAL_5 NORMAL_1 NORMAL_6", "WILD NORMAL_2 NORMAL_8", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_7 NORMAL_8"));
			Assert.Equal((0, 1), (Cells<OnReelsWildSideExperienceSymbolData>(r).Count, Count(r, IsWild)));
			// The spread reel's strip draws wilds as often as all its other symbols together.
			var dims = new List<SymbolDimensions> { new SymbolDimensions("NORMAL_1", 1, 1, SYMBOLS.NORMAL_1) { odds = 5 },
				new SymbolDimensions("NORMAL_2", 1, 1, SYMBOLS.NORMAL_2) { odds = 7 }, new SymbolDimensions("WILD", 1, 1, SYMBOLS.WILD) { odds = 1 } };
			new OnReelsWildReelSystem("tag", Settings("arabianpandaslots"), null).ModifySymbolDimensionsBeforeGeneration(dims, spread.resultSet.actualSymbols[2]);
			Assert.Equal((5, 12), (dims[0].odds, dims[2].odds));
		}

		[Fact]
		public void ReelShapersMirrorPadLockAndDanceTheirReels()
		{
			// Mirror reels copy the left reels to the right and add a middle wild at their odds.
			Action<SideExperiencesConfiguration, float> mirror = (c, odds) => { c.mirrorReelsConfiguration.hasMirrorReelsExperience = true; c.mirrorReelsConfiguration.mirrorWildOdds = odds; };
			SpinResult r = Spin(Line((s, c) => mirror(c, 1f)), Losing);
			Assert.Equal(new[] { "NORMAL_1 NORMAL_2 TALL_WILD NORMAL_2 NORMAL_1", "NORMAL_6 NORMAL_7 TALL_WILD NORMAL_7 NORMAL_6", "NORMAL_4 NORMAL_5 TALL_WILD NORMAL_5 NORMAL_4" },
				new[] { Row(r, 0), Row(r, 1), Row(r, 2) });
			Assert.All(r.resultSet.actualSymbols[2], cell => Assert.True(IsWild(cell)));
			Assert.Equal("NORMAL_1 NORMAL_2 NORMAL_3 NORMAL_2 NORMAL_1", Row(Spin(Line((s, c) => mirror(c, 0f)), Losing), 0));

			// Blank padding blanks the rows its odds pick.
			r = Spin(Line((s, c) => c.blankSymbolPaddingConfiguration = new BlankSymbolPaddingConfiguration { hasBlankPadding = true, symbolIdentifier = SYMBOLS.NORMAL_9,
				firstSymbolBlankOnReelOdds = new List<float> { 1f, 0f } }), Losing);
			// Reel 1 blank above and below its middle symbol, the next reels blank in the middle.
			Assert.Equal(("NORMAL_9", "NORMAL_6", "NORMAL_9"), (r.resultSet.actualSymbols[0][0].itemIdentifier, r.resultSet.actualSymbols[0][1].itemIdentifier, r.resultSet.actualSymbols[0][2].itemIdentifier));
			Assert.Equal(("NORMAL_2", "NORMAL_9"), (r.resultSet.actualSymbols[1][0].itemIdentifier, r.resultSet.actualSymbols[1][1].itemIdentifier));
			Assert.Equal((int)SYMBOLS.NORMAL_9, r.resultSet.actualSymbols[4][1].symbolIdentifier);

			// Tall symbol lock: in free spins a reel showing its symbol is held as that symbol for the rest of them.
			var service = Line((s, c) => { c.tallSymbolLockSideExperienceConfiguration.hasSymbolLockSideExperience = true; c.tallSymbolLockSideExperienceConfiguration.symbolToLock = SYMBOLS.NORMAL_8; });
			Assert.Empty(Results<TallSymbolLockSideExperienceResultData>(Spin(service, Scatter)));
			r = Spin(service, Lose0, Lose1, "NORMAL_4 NORMAL_8 NORMAL_6 NORMAL_7 NORMAL_1");
			Assert.All(r.resultSet.actualSymbols[1], cell => Assert.Equal("NORMAL_8", cell.itemIdentifier));
			Assert.Equal(3, Cells<TallSymbolLockSideExperienceSymbolData>(r).Count);
			r = Spin(service, Lose0, Lose1, "NORMAL_4 NORMAL_5 NORMAL_6 NORMAL_7 NORMAL_1");
			Assert.All(r.resultSet.actualSymbols[1], cell => Assert.Equal("NORMAL_8", cell.itemIdentifier));
			Assert.Equal(new[] { 1 }, Results<TallSymbolLockSideExperienceResultData>(r).Single().LockedReels);

			// Dancing wild: a full wild last reel comes back one reel to the left on each follow-up spin.
			service = Line((s, c) => c.useDancingWildSideExperience = true);
			r = Spin(service, Lose0.Replace("NORMAL_5", "WILD"), Lose1.Replace("NORMAL_3", "WILD"), Lose2.Replace("NORMAL_8", "WILD"));
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN, service.hasFollowUpSpin());
			for (int reel = 3; reel >= 0; reel--)
			{
				long before = player.getBalance();
				r = Spin(service, Losing);
				Assert.All(r.resultSet.actualSymbols[reel], cell => Assert.True(IsWild(cell)));
				Assert.Equal(before + r.winAmount, player.getBalance());
			}
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());
		}

		// ---- Sticky ----

		[Fact]
		public void StickyExperiencesHoldTheirCellsThroughTheFollowingSpins()
		{
			// Scatter to sticky wild: its scatters stay wild through the free spins they give.
			var service = Line((s, c) => c.hasScatterToStickyWildSideExperience = true);
			SpinResult r = Spin(service, "SCATTER_FIRST_SCATTER NORMAL_2 SCATTER_FIRST_SCATTER NORMAL_4 SCATTER_FIRST_SCATTER", Lose1, Lose2);
			Assert.Equal(10, r.freeSpins);
			Assert.Equal(3, Cells<ScatterToStickyWildSideExperienceSymbolData>(r).Count(d => d.shouldTurnWild));
			for (int free = 10; free > 0; free--)
			{
				r = Spin(service, Losing);
				Assert.Equal(new[] { true, false, true, false, true }, r.resultSet.actualSymbols.Select(reel => IsWild(reel[0])));
				Assert.Equal(free == 1, Results<ScatterToStickyWildSideExperienceResultData>(r).Single().isLastFreeSpin);
			}
			Assert.Equal(0, Count(Spin(service, Losing), IsWild));

			// Sticky symbols hold their cells as wilds through the free spins.
			service = Line((s, c) => { ScatterFreeSpins(s, 3); c.hasStickySymbolsSideExperience = true; c.stickySymbolsToStick = new List<string> { "NORMAL_1" }; c.stickyOnFirstScatterSpin = false; });
			Assert.Empty(Cells<StickySymbolsSideExperienceSymbolData>(Spin(service, Scatter)));
			r = Spin(service, Lose0.Replace("NORMAL_1", "NORMAL_8"), "NORMAL_6 NORMAL_1 NORMAL_8 NORMAL_2 NORMAL_3", Lose2);
			var d1 = Cells<StickySymbolsSideExperienceSymbolData>(r).Single();
			Assert.True(d1.shouldBecomeSticky && d1.column == 1 && d1.row == 1 && IsWild(r.resultSet.actualSymbols[1][1]));
			r = Spin(service, Lose0, Lose1.Replace("NORMAL_1", "NORMAL_8"), Lose2);
			Assert.Equal("NORMAL_1", r.resultSet.actualSymbols[1][1].itemIdentifier); // held
			Assert.Equal(1, Cells<StickySymbolsSideExperienceSymbolData>(r).Count(x => x.shouldBecomeSticky)); // and a new one
			r = Spin(service, Lose0.Replace("NORMAL_1", "NORMAL_8"), Lose1.Replace("NORMAL_1", "NORMAL_8"), Lose2);
			Assert.Equal(2, Cells<StickySymbolsSideExperienceSymbolData>(r).Count(x => x.shouldEndExperience));
			Assert.True(Results<StickySymbolsSideExperienceResultData>(r).Single().lastSpin);
			Assert.Empty(Cells<StickySymbolsSideExperienceSymbolData>(Spin(service, Losing)));

			// Sticky line wins: a middle wild's win is held through its respins without being paid again.
			service = Line((s, c) => c.stickyLineWinsDuringRespinSideExperienceConfiguration = new StickyLineWinsDuringRespinSideExperienceConfiguration {
				hasStickyLineWinsDuringRespinSideExperience = true, numOfRespins = 2, nonPayingSymbol = SYMBOLS.NORMAL_9 });
			Spin(service, Losing);
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());
			r = Spin(service, Lose0, "NORMAL_8 NORMAL_8 WILD NORMAL_8 NORMAL_2", Lose2);
			Assert.True(r.winAmount > 0 && r.resultSet.hasRespin);
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN, service.hasFollowUpSpin());
			long balance = player.getBalance();
			r = Spin(service, Losing);
			var left = Results<RespinsLeftResultData>(r).Single();
			Assert.Equal((2, true), (left.NumOfRespinsLeft, left.IsFirstRespin));
			Assert.StartsWith("NORMAL_8 NORMAL_8 WILD NORMAL_8", Row(r, 1));
			Assert.DoesNotContain(r.lineWinsList, w => w.symbolType == SYMBOLS.NORMAL_8);
			Assert.Equal(balance + r.winAmount, player.getBalance());
			Assert.Contains(Spin(service, "NORMAL_3 NORMAL_3 NORMAL_3 NORMAL_5 NORMAL_6", Lose1, Lose2).lineWinsList, w => w.symbolType == SYMBOLS.NORMAL_3);
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());
		}

		// ---- Follow-up spins ----

		[Fact]
		public void RespinFillsTheTriggerReelCountsDownItsFreeRespinsThenTurnsTheHeldSymbolsWild()
		{
			var service = Line((s, c) => { AddTable(s, "respin", SYMBOLS.NORMAL_7); c.hasRespinSideExperience = true; c.respinSideExperienceConfiguration.odds = 1;
				c.respinSideExperienceConfiguration.symbolConfigs = new[] { new RespinSymbolConfiguration { weight = 1, respinSymbol = "NORMAL_1", symbolToTurnInto = "WILD", oddsTable = "respin",
					respinsRewards = new[] { new WeightedValue { value = 3, weight = 1 } } } }; });
			long before = player.getBalance();
			SpinResult r = Spin(service, "NORMAL_2 NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5", Lose1, Lose2);
			Assert.Equal(before - 200 + r.winAmount, player.getBalance());
			Assert.True(r.hasRespin);
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN, service.hasFollowUpSpin());
			Assert.All(r.resultSet.actualSymbols[0], cell => Assert.Equal("NORMAL_1", cell.itemIdentifier));
			var left = new List<int>();
			r = Spin(service, Lose0.Replace("NORMAL_1", "NORMAL_8"), Lose1, Lose2); // a respin symbol lands
			left.Add(Results<RespinsLeftResultData>(r).Single().NumOfRespinsLeft);
			r = Spin(service, Lose0.Replace("NORMAL_1", "NORMAL_8"), Lose1.Replace("NORMAL_1", "NORMAL_8"), Lose2);
			left.Add(Results<RespinsLeftResultData>(r).Single().NumOfRespinsLeft);
			service.setResultSet(false); // the last respin draws from the respin's odds table
			before = player.getBalance();
			r = Spin(service);
			left.Add(Results<RespinsLeftResultData>(r).Single().NumOfRespinsLeft);
			Assert.Equal(new[] { 3, 2, 1 }, left);
			Assert.All(r.resultSet.actualSymbols.Skip(1), reel => Assert.Contains(reel, cell => cell.itemIdentifier == "NORMAL_7"));
			Assert.All(r.resultSet.actualSymbols[0], cell => Assert.Equal("WILD", cell.itemIdentifier));
			Assert.Equal("WILD", r.resultSet.actualSymbols[2][1].itemIdentifier); // the respin symbol landed in the first respin was held
			Assert.NotEmpty(r.lineWinsList);
			Assert.Equal(before + r.winAmount, player.getBalance());
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());
			Assert.Contains(Spin(service).resultSet.actualSymbols.Skip(1).SelectMany(reel => reel), cell => cell.itemIdentifier != "NORMAL_7"); // back on the machine's odds
		}

		[Fact]
		public void FollowUpGamesPlayTheirFreeSpinsAndPayAtTheirEnd()
		{
			// Reward on trigger holds its trigger and pays on the free follow-up spin.
			var service = Line((s, c) => c.rewardOnTriggerSideExperienceConfiguration = new RewardOnTriggerSideExperienceConfiguration { hasRewardOnTriggerSideExperience = true,
				triggerItemIdentifier = "NORMAL_9", rewards = new[] { new RewardOnTriggerSideExperience.RewardItem { type = RewardOnTriggerSideExperience.RewardType.BET_MULTIPLIER, Value = 4, weight = 1 } } });
			SpinResult r = Spin(service, Lose0, "NORMAL_6 NORMAL_7 NORMAL_9 NORMAL_2 NORMAL_3", Lose2);
			Assert.Equal(0, r.sideExperincesWins);
			Assert.True(Results<RewardOnTriggerSideExperienceResultData>(r).Single().experienceTriggeredForFirstTime);
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN, service.hasFollowUpSpin());
			long before = player.getBalance();
			r = Spin(service, Losing);
			Assert.Equal(("NORMAL_9", 4 * Bet * 20), (r.resultSet.actualSymbols[2][1].itemIdentifier, r.sideExperincesWins));
			Assert.Equal(before + 4 * Bet * 20, player.getBalance());
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());

			// Cluedo: enough characters start a game on its odds table; each round takes a victim, and the last
			// victim pays what the game's spins won.
			service = Line((s, c) => { AddTable(s, "cluedo", SYMBOLS.NORMAL_8); c.CluedoSideExperienceConfiguration = new CluedoSideExperienceConfiguration { hasCluedoSideExperience = true,
				characters = { "a", "b", "c" }, symbolIdentifier = SYMBOLS.NORMAL_8, minNumOfSymbolAppearances = 3, specialOddsIdentifier = "cluedo",
				roundOdds = new[] { new CluedoSideExperienceConfiguration.RoundOdds { odds = 1, roundNumber = 3 } }, itemIdentifierDuringRegularGame = "CHARACTER", itemIdentifierDuringFreeGame = "CHARACTER_FREE" }; });
			string[] characters = { "NORMAL_8 NORMAL_2 NORMAL_3 NORMAL_8 NORMAL_5", Lose1, Lose2 };
			r = Spin(service, characters);
			Assert.True(Results<CluedoSideExperienceResultData>(r).Single().isNewGame);
			Assert.Equal(3, Count(r, cell => cell.itemIdentifier == "CHARACTER"));
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN, service.hasFollowUpSpin());
			service.setResultSet(false);
			SpinResult round = Spin(service);
			Assert.All(All(round), cell => Assert.Equal("CHARACTER_FREE", cell.itemIdentifier)); // drawn from the game's table
			Assert.False(Results<CluedoSideExperienceResultData>(round).Single().isWon);
			r = Spin(service, characters);
			Assert.True(Results<CluedoSideExperienceResultData>(r).Single().isWon);
			Assert.Equal(round.winAmount, r.sideExperincesWins);
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());

			// Tornado: a lone whirlwind shuffles the grid on a free follow-up spin; two make its middle a wild scatter.
			service = Line((s, c) => c.hasTornadoSideExperience = true);
			r = Spin(service, "NORMAL_1 NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_7 NORMAL_8 NORMAL_2 NORMAL_3", Lose2);
			Assert.Equal(("WILD", FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN), (r.resultSet.actualSymbols[2][2].itemIdentifier, service.hasFollowUpSpin()));
			var shown = All(r).Select(cell => cell.itemIdentifier).OrderBy(x => x).ToList();
			r = Spin(service, Losing);
			Assert.Equal(shown, All(r).Select(cell => cell.itemIdentifier).OrderBy(x => x));
			Assert.Equal(14, Cells<TornadoSlotsSymbolData>(r).Count);
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());
			r = Spin(service, Losing);
			Assert.Equal(("WILD_SCATTER", 2), (r.resultSet.actualSymbols[2][2].itemIdentifier, Count(r, cell => cell.itemIdentifier == "NORMAL_1_STICKY")));

			// Thunder cat: a free spin whose feature symbol pays on several reels gives a follow-up spin with those
			// reels full of it and the rest non-paying.
			service = Line((s, c) => { ConstantReels(s); c.thunderCatSideExperienceConfigurations = new ThunderCatSideExperienceConfigurations { hasThunderCatSideExperience = true,
				NonPayingSymbol = SYMBOLS.NORMAL_9, m_FeatureSymbols = new[] { new ThunderCatFeatureSymbol { m_Weight = 1, m_Symbol = SYMBOLS.NORMAL_8, m_FeatureReel = "feature" } } }; });
			r = Spin(service, Scatter);
			Assert.Equal(SYMBOLS.NORMAL_8, Results<ThunderCatSideExperienceResultData>(r).Single().FeatureSymbol);
			string[] feature = { Lose0, "NORMAL_6 NORMAL_7 NORMAL_8 NORMAL_2 NORMAL_3", "NORMAL_8 NORMAL_8 NORMAL_6 NORMAL_7 NORMAL_1" };
			Spin(service, feature);
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN, service.hasFollowUpSpin());
			r = Spin(service);
			Assert.Equal(20 * 50 * Bet, r.winAmount); // NORMAL_8 x3 on every line
			Assert.Equal(feature, new[] { Row(r, 0), Row(r, 1), Row(r, 2) }); // shown as the free spin drew it
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN, service.hasFollowUpSpin());
		}

		// ---- Free spins ----

		[Fact]
		public void FreeSpinExperiencesAddToTheScattersFreeSpins()
		{
			// The free spin number generator adds its drawn number to a scatter's free spins, from the server's numbers.
			var service = Line((s, c) => c.hasFreeSpinsNumberGeneratorSideExperience = true);
			SpinResult r = Spin(service, Scatter);
			int drawn = Results<FreeSpinNumberGeneratorResultData>(r).Single().freeSpins;
			Assert.InRange(drawn, 1, 9);
			Assert.Equal((10 + drawn, 10 + drawn), (r.freeSpins, service.getCurrentFreeSpins()));
			Assert.Equal(0, Spin(service, Losing).freeSpins);
			ServerOdds(service, Odds("FREE_SPIN_NUMBER_GENERATOR", "\"numbers\":[4],\"oddsPerNumber\":[1]"));
			while (service.getCurrentFreeSpins() > 0) Spin(service);
			Assert.Equal(14, Spin(service, Scatter).freeSpins);

			// Additional free spins from symbol: each of its symbols in free spins adds some.
			service = Line((s, c) => { c.additionalFreeSpinsFromSymbolConfiguration.hasAdditionalFreeSpinsFromSymbol = true; c.additionalFreeSpinsFromSymbolConfiguration.symbolsList.Add(SYMBOLS.NORMAL_8); });
			string[] eights = { Lose0, "NORMAL_8 NORMAL_7 NORMAL_8 NORMAL_2 NORMAL_3", Lose2 };
			Assert.Equal(0, Spin(service, eights).freeSpins);
			Spin(service, Scatter);
			r = Spin(service, eights);
			var added = Cells<AdditionalFreeSpinsSymbolDataSideExperience>(r);
			Assert.Equal(3, added.Count);
			Assert.All(added, x => Assert.InRange(x.AdditionalFreeSpins, 1, 3));
			Assert.Equal((added.Sum(x => x.AdditionalFreeSpins), true), (r.freeSpins, r.hasScatter));
			Assert.Equal(9 + r.freeSpins, service.getCurrentFreeSpins());
			ServerOdds(service, Odds("ADDITIONAL_FREESPINS_FROM_SYMBOL", "\"freeSpinsValues\":[2],\"freeSpinsWeights\":[1]"));
			Assert.Equal(6, Spin(service, eights).freeSpins);

			// Symbols reward free spins: enough of its symbols count as a scatter of its free spins.
			service = Line((s, c) => { c.hasSymbolsRewardFreeSpinsExperience = true; c.symbolsRewardFreeSpinsConfiguration = new SymbolsRewardFreeSpinsConfiguration {
				targetSymbols = new[] { "NORMAL_8" }, targetAmount = 4, freespinsReward = 7 }; });
			Assert.Equal(0, Spin(service, eights).freeSpins);
			r = Spin(service, "NORMAL_8 NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5", eights[1], Lose2);
			Assert.Equal((7, true, 7), (r.freeSpins, r.hasScatter, service.getCurrentFreeSpins()));
			Assert.True(Results<SymbolsRewardFreeSpinsData>(r).Single().wasTriggerdByFreeSpinsReward);
		}

		// ---- Odds and reel sets ----

		[Fact]
		public void OddsChangersDrawTheFreeSpinsFromTheirOdds()
		{
			// Odds table change: a scatter picks a table that the free spins draw from, dropped after the last.
			var service = Line((s, c) => { ScatterFreeSpins(s, 2); AddTable(s, "free_table", SYMBOLS.NORMAL_6); c.hasOddsTableCangeForFreeSpinsExperience = true;
				c.oddsTableChangeForFreeSpinsSettings = new OddsTableChangeForFreeSpinsSettings { oddsTables = new[] { new OddsTableFreeSpinsDefinition { oddsTableIdentifier = "free_table", reelSymbol = "NORMAL_1", weight = 1 } } }; });
			Spin(service, Scatter);
			service.setResultSet(false);
			SpinResult r = Spin(service);
			Assert.All(All(r), cell => Assert.Equal("NORMAL_6", cell.itemIdentifier));
			Assert.All(r.resultSet.actualSymbols, reel => Assert.Equal("NORMAL_1", reel[0].sideExperiences.OfType<OddsTableChangeForFreeSpinsSymbolData>().Single().pickedTable.reelSymbol));
			var dims = new List<SymbolDimensions> { new SymbolDimensions("NORMAL_1", 1, 1, SYMBOLS.NORMAL_1) };
			new OddsTableChangeForFreeSpinsReelSystem(Settings("arabianpandaslots")).ModifySymbolDimensionsBeforeGeneration(dims, r.resultSet.actualSymbols[0]);
			Assert.Equal(4, dims[0].odds);
			Spin(service);
			Assert.Contains(All(Spin(service)), cell => cell.itemIdentifier != "NORMAL_6");

			// Symbol odds scatter change: a scatter picks a symbol whose odds its free spins raise in its place.
			service = Line((s, c) => c.hasSymbolOddsScatterChangeSideExperience = true);
			r = Spin(service, Scatter);
			var chosen = Results<SymbolOddsScatterChangeSideExperienceResultData>(r).Single();
			Assert.Equal(1000, chosen.OddsIncreaseForChosenSymbol);
			var symbol = (SYMBOLS)(chosen.ChosenSymbol - 1);
			service.setResultSet(false);
			r = Spin(service);
			Assert.DoesNotContain(All(r), cell => cell.itemIdentifier == symbol.ToString());
			Assert.Contains(All(r), cell => cell.itemIdentifier == symbol + "_sod");
			Assert.Equal((int)symbol, r.resultSet.actualSymbols[0][0].sideExperiences.OfType<SymbolOddsScatterChangeSideExperienceSymbolData>().Single().ChosenSymbol);

			// Consecutive wins: its symbols turn wild and its odds table is drawn as the streak reaches them.
			service = Line((s, c) => { AddTable(s, "NORMAL_1_odds_table", SYMBOLS.NORMAL_1); var cw = c.consecutiveWinsSideExperienceConfiguration;
				cw.hasConsecutiveWinsSideExperience = true; cw.target = 5; cw.symbolsList.Add(new ConsecutiveWinsSymbols { symbol = SYMBOLS.NORMAL_1, numberOfWins = 1 }); });
			r = Spin(service, "NORMAL_8 NORMAL_8 NORMAL_8 NORMAL_4 NORMAL_5", Lose1, Lose2);
			Assert.Equal(1, Results<ConsecutiveWinsSideExperienceResultData>(r).Single().WinningStreak);
			service.setResultSet(false);
			r = Spin(service);
			Assert.All(All(r), cell => Assert.True(IsWild(cell)));
			Assert.Equal(15, Cells<ConsecutiveWinsSideExperienceSymbolData>(r).Count(d => d.ShouldChange));
			Assert.Equal(2, Results<ConsecutiveWinsSideExperienceResultData>(r).Single().WinningStreak);
			r = Spin(service, "NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5 NORMAL_6", "NORMAL_7 NORMAL_8 NORMAL_2 NORMAL_3 NORMAL_4", "NORMAL_5 NORMAL_6 NORMAL_7 NORMAL_8 NORMAL_2");
			Assert.Equal((0L, 0), (r.winAmount, Results<ConsecutiveWinsSideExperienceResultData>(r).Single().WinningStreak));
			service.setResultSet(false);
			Assert.Contains(All(Spin(service)), cell => cell.itemIdentifier != "NORMAL_1"); // back on the machine's odds
		}

		[Fact]
		public void ReelSetChangersSwitchTheirReelsThroughTheFreeSpins()
		{
			// Select const reel by item: free spins collecting its item move to richer reel sets; the next run starts over.
			var service = Line((s, c) => { ScatterFreeSpins(s, 3); c.hasSelectConstReelSideExprerience = true; });
			string[] two = { "WILD_DIAMOND NORMAL_2 WILD_DIAMOND NORMAL_4 NORMAL_5", Lose1, Lose2 };
			Assert.Empty(Results<SelectConstReelByItemResultData>(Spin(service, two)));
			Spin(service, Scatter);
			var d = Results<SelectConstReelByItemResultData>(Spin(service, two)).Single();
			Assert.Equal((2, 2, -1, false), (d.collectedThisSpin, d.totalCollected, d.reelLevel, d.reelsChanged));
			d = Results<SelectConstReelByItemResultData>(Spin(service, "WILD_DIAMOND NORMAL_2 NORMAL_3 NORMAL_4 WILD_DIAMOND", Lose1, "WILD_DIAMOND NORMAL_5 NORMAL_6 NORMAL_7 NORMAL_8")).Single();
			Assert.Equal((5, 0, true, "wildlionslots_scatter1"), (d.totalCollected, d.reelLevel, d.reelsChanged, d.reelTag));
			d = Results<SelectConstReelByItemResultData>(Spin(service, "WILD_DIAMOND NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5", Lose1, Lose2)).Single();
			Assert.Equal((6, 1), (d.totalCollected, d.reelLevel));
			Spin(service, Scatter);
			Assert.Equal(1, Results<SelectConstReelByItemResultData>(Spin(service, "WILD_DIAMOND NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5", Lose1, Lose2)).Single().totalCollected);

			// Const reels changed in free spins: once the scatter screen adds its free spins, a reel holding two wilds shows a symbol of its pool.
			service = Line((s, c) => { ConstantReels(s); c.hasFreeSpinsConstReelChangeSideExprerience = true;
				c.featureReels = new[] { new FeatureReels { freeSpins = 5, fetuareReelsTag = "feature", symbolsToWild = { "NORMAL_3" } } }; });
			Spin(service, Scatter);
			string[] wilds = { "WILD WILD NORMAL_3 NORMAL_4 NORMAL_5", "WILD WILD NORMAL_1 NORMAL_2 NORMAL_3", Lose2 };
			Assert.Equal(4, Count(Spin(service, wilds), IsWild));
			service.addFreeSpinsToSpinResult(5); // as the machine's scatter screen adds a retrigger's free spins
			SpinResult r = Spin(service, wilds);
			Assert.Equal(("NORMAL_3", "NORMAL_3"), (r.resultSet.actualSymbols[0][0].itemIdentifier, r.resultSet.actualSymbols[1][0].itemIdentifier));
			Assert.Equal(4, Cells<ConstReelsChangedDuringFreeSpinsSymbolData>(r).Count);
			for (int spin = 2; spin < 5; spin++)
				Spin(service, wilds);
			Assert.Equal(4, Cells<ConstReelsChangedDuringFreeSpinsSymbolData>(Spin(service, wilds)).Count); // the last free spin too
		}

		[Fact]
		public void ReelStatesAreForcedOrDetectedAndRaiseTheirTriggers()
		{
			// Enforce reel state forces its reels and its odds table at its odds, with a cooldown; a trigger forces more.
			Func<DebugSpinService> enforce = () => Line((s, c) => { AddTable(s, "enforced", SYMBOLS.NORMAL_6); c.hasEnforceReelStateExperience = true;
				var ec = c.enforceReelStateConfiguration;
				ec.oddsForEnforceExperience = 1; ec.spinsCooldown = 1; ec.enforcedOddsIDArray = new[] { "enforced" }; ec.oddsIDWeightsArray = new[] { 1 };
				ec.reelsConfig = new[] { new EnforceReelStateConfiguration.EnforceReelStateReelConfiguration { index = 0, symbols = new[] { "WILD", "WILD", "WILD" } } };
				ec.useWithTriggers = true;
				ec.triggeredStates = new[] { new ResultStateConfiguration { triggerEvent = "wild_on_reel_1", reelStates = new[] { new ResultStateConfiguration.ReelStateConfiguration { reelIndex = 3, symbols = new[] { "WILD", "WILD", "WILD" } } } } }; });
			var service = enforce();
			SpinResult r = Spin(service, "NORMAL_1 SCATTER NORMAL_3 NORMAL_4 NORMAL_5", Lose1, Lose2);
			Assert.All(r.resultSet.actualSymbols[0], cell => Assert.Equal("WILD", cell.itemIdentifier));
			Assert.All(r.resultSet.actualSymbols[3], cell => Assert.True(IsWild(cell)));
			Assert.Equal("NORMAL_7", r.resultSet.actualSymbols[1][0].itemIdentifier); // no scatter outside the enforced state
			Assert.Equal("wild_on_reel_1", Results<TriggerResultData>(r).Single().trigger);
			Assert.Equal("NORMAL_1", Results<EnforceReelStateResultData>(r).Single().resultSet.actualSymbols[0][0].itemIdentifier);
			Assert.Equal(Lose0, Row(Spin(service, Losing), 0)); // cooldown spin
			service.setResultSet(false);
			r = Spin(service);
			Assert.All(r.resultSet.actualSymbols[1], cell => Assert.Equal("NORMAL_6", cell.itemIdentifier));
			service = enforce();
			ServerOdds(service, Odds("ENFORCED_ODDS_DATA", "\"oddsForEnforceExperience\":0,\"spinsCooldown\":0"));
			Assert.Equal(Lose0, Row(Spin(service, Losing), 0));

			// Detect reel state raises the trigger of each state the grid shows.
			service = Line((s, c) => { c.hasDetectReelStateExperience = true; c.detectReelStateConfiguration.states = new[] { new ResultStateConfiguration { triggerEvent = "wilds_left",
				reelStates = new[] { new ResultStateConfiguration.ReelStateConfiguration { reelIndex = 0, symbols = new[] { "WILD", "WILD", "WILD" } } } } }; });
			Assert.Equal("wilds_left", Results<TriggerResultData>(Spin(service, "WILD NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5", "WILD NORMAL_7 NORMAL_1 NORMAL_2 NORMAL_3", "WILD NORMAL_5 NORMAL_6 NORMAL_7 NORMAL_8")).Single().trigger);
			Assert.Empty(Results<TriggerResultData>(Spin(service, Losing)));
		}

		// ---- Marking ----

		[Fact]
		public void MarkersTagTheCellsTheirViewsAnimate()
		{
			// Jackpot eligibility marks every cell by the bet per line.
			Assert.Equal(15, Cells<JackpotEligibilitySideExperienceSymbolData>(Spin(Line((s, c) => s.data.minimumBetJackpotEligibility = 5), Losing)).Count(d => d.IsEligible));
			Assert.Equal(15, Cells<JackpotEligibilitySideExperienceSymbolData>(Spin(Line((s, c) => s.data.minimumBetJackpotEligibility = 20), Losing)).Count(d => !d.IsEligible));

			// Symbol swapping marks every cell of the symbol that almost fills the first reel, but not on a scatter spin.
			var service = Line((s, c) => { c.hasSymbolSwappingSideExperience = true; c.symbolSwappingOdds = 1f; c.symbolSwappingConfiguration.swappingNormalType = e_swappingMethod.UNIFORM;
				c.symbolSwappingConfiguration.swappingScatterType = e_swappingMethod.NONE; });
			SpinResult r = Spin(service, "NORMAL_5 NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_5 NORMAL_7 NORMAL_1 NORMAL_2 NORMAL_3", Lose2);
			var swapped = Cells<SymbolSwappingSideExperienceSymbolData>(r);
			Assert.Equal(4, swapped.Count);
			Assert.All(swapped, x => Assert.Equal(e_swappingMethod.UNIFORM, x.swappingMethod));
			Assert.Empty(Cells<SymbolSwappingSideExperienceSymbolData>(Spin(service, "SCATTER NORMAL_2 SCATTER NORMAL_4 SCATTER", "NORMAL_5 NORMAL_7 NORMAL_1 NORMAL_2 NORMAL_3", Lose2)));
		}

		// ---- Other machine kinds ----

		[Fact]
		public void CascadeExperiencesActOnEachStepOfTheCascade()
		{
			Func<Action<MachineSettings, SideExperiencesConfiguration>, DebugCascadingSpinService> cascading = prefab =>
				Service(new DebugCascadingSpinService(Prefab("retrobonanzaslots", prefab), new MachineData("retrobonanzaslots")));
			Func<ISpinService, CascadingSpinResult> step = service => (CascadingSpinResult)service.spin(Bet, 25, new SpinOptions());
			// Tesla: its symbols charge the bar, which turns symbols wild.
			var service = cascading((s, c) => c.hasTeslaCoilExperience = true);
			string[] grid = { "NORMAL_1 NORMAL_4 NORMAL_1 NORMAL_4 NORMAL_1", "NORMAL_2 NORMAL_5 NORMAL_2 NORMAL_5 NORMAL_2", "NORMAL_8 NORMAL_6 NORMAL_8 NORMAL_6 NORMAL_3" };
			Force(service, grid);
			CascadingSpinResult r = step(service);
			Assert.Equal(2, Cells<TeslaSideExperienceSymbolData>(r).Count(d => d.shouldShootParticles));
			Assert.Equal(1, Cells<TeslaSideExperienceSymbolData>(r).Count(d => d.shouldTurnWild && IsWild(All(r).Single(cell => cell.sideExperiences.Contains(d)))));
			while (r.hasCascade) r = step(service);
			Force(service, new[] { grid[0], grid[1], grid[1] });
			r = step(service); // the charge left spends on the next spin
			Assert.Equal((0, 1), (Cells<TeslaSideExperienceSymbolData>(r).Count(d => d.shouldShootParticles), Cells<TeslaSideExperienceSymbolData>(r).Count(d => d.shouldTurnWild)));

			// Dragon chili: a reel showing a jackpot symbol cascades whole, as its pattern.
			service = cascading((s, c) => c.hasDragonChiliSideExperience = true);
			Force(service, new[] { grid[0], grid[1], "NORMAL_3 JACKPOT NORMAL_3 NORMAL_6 NORMAL_3" });
			r = step(service);
			var chili = Results<DragonChiliSideExperienceData>(r).Single();
			Assert.Equal(new[] { (1, 0), (1, 1), (1, 2) }, chili.cascadePatterns.Single().Select(p => (p.x, p.y)));
			Assert.True(r.hasCascade);
			r = step(service);
			Assert.Equal("NORMAL_3", r.resultSet.actualSymbols[0][2].itemIdentifier);
			Assert.DoesNotContain(r.resultSet.actualSymbols[1], cell => cell.itemIdentifier == "JACKPOT");
		}

		[Fact]
		public void WildTunesFillsItsBarOnTheFirstTableThenPlaysTwoTablesWithAStickyWild()
		{
			MachineSettings settings = Prefab("robinsonslots", (s, c) => c.hasWildTunesSideExperience = true);
			var tables = settings.data.multipleMachineSettings;
			while (tables.Count < 5) tables.Add(tables[1]); // the wild tunes prefab's five tables
			tables[1].data.sideExperiencesConfiguration.hasWildTunesSideExperience = true;
			foreach (SymbolOddsPerReel row in tables[0].symbolOddsTable.table) row.odds = Enumerable.Repeat(row.symbol == SYMBOLS.NORMAL_4 ? 1 : 0, 6).ToArray();
			var service = Service(new CompositeSpinService(settings, new MachineData(settings.MACHINE_TAG)));
			var paid = new List<long>();
			CompositeSpinResult r = null;
			for (int spin = 0; spin < 18; spin++)
			{
				r = (CompositeSpinResult)service.spin(Bet, 5, new SpinOptions());
				Assert.Equal(new[] { 0 }, r.serviceToResultDict.Keys);
				Assert.Equal(9, Cells<WildTunesCompositeSideExperienceSymbolData>(r.getResultForID(0)).Count); // each NORMAL_4 fills the bar
				if (r.sideExperincesWins > 0) paid.Add(r.sideExperincesWins);
			}
			Assert.Equal(new[] { 30L, 30L }, paid); // the first two fills pay a tenth of the bets since the last
			Assert.Equal((true, 14, 14), (r.hasScatter, r.freeSpins, service.getCurrentFreeSpins())); // the third opens two tables
			r = (CompositeSpinResult)service.spin(Bet, 5, new SpinOptions());
			Assert.Equal(new[] { 1, 3 }, r.serviceToResultDict.Keys.OrderBy(id => id));
			Assert.All(r.serviceToResultDict.Values, table => Assert.Equal("WILD", table.resultSet.actualSymbols[1][2].itemIdentifier));
			Assert.Equal(13, service.getCurrentFreeSpins());
		}
	}
}
