using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MelriRia.Tests.MachineFixture;

namespace MelriRia.Tests
{
	// Each side experience given a result set on the shipped line machine and run through the hooks in
	// SpinService's order; checked for what it does to odds, symbols, wins and free spins.
	public class SideExperienceTests : EngineTest
	{
		const long Bet = 10;
		const string Lose0 = "NORMAL_1 NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5", Lose1 = "NORMAL_6 NORMAL_7 NORMAL_1 NORMAL_2 NORMAL_3", Lose2 = "NORMAL_4 NORMAL_5 NORMAL_6 NORMAL_7 NORMAL_8";

		readonly MachineSettings ms = Settings("arabianpandaslots");
		readonly SpinResultsCalcualtor calc;
		SideExperiencesConfiguration Cfg => ms.data.sideExperiencesConfiguration;

		public SideExperienceTests()
		{
			calc = Calculator(ms);
		}

		// One spin of the hooks in SpinService's order on a given result set (follow-up spins cost nothing).
		SpinResult Spin(ISideExperience se, ResultSet rs, bool followUp = false, int freeLeft = 0, int lines = 20)
		{
			se.OnBeforeResultSetOddsGeneration();
			var odds = new List<OddsData> { new OddsData() };
			se.ModifyOddsData(odds, followUp);
			se.SetOddsData(odds);
			se.ModifyResultSetBeforeCalculation(rs, 1, followUp, followUp, Bet, freeLeft);
			SpinResult res = calc.calculate(rs, Bet, lines, 0, ms.data.winThresholdConfiguration, null, SackWinType.NONE);
			res.resultSet.BonusResult = res.bonusResult ?? rs.BonusResult;
			res.resultSet.hasScatter = res.hasScatter;
			res.resultSet.hasBonus = res.hasBonus;
			se.ModifyWinningSymbolsCombinationWinsAfterCalculation(res.lineWinsList, res.specialWins);
			se.ModifyResultSetAfterCalculation(res.resultSet, followUp ? 0 : Bet * lines, followUp, res.winAmount, Bet * lines, Bet * lines);
			if (se.canCompleteExperience())
			{
				res.sideExperincesWins += se.getReward();
				res.freeSpins += se.GetAdditionalFreeSpins();
				if (!res.hasScatter) res.hasScatter = se.shouldRewardScatter(res.resultSet);
				se.Reset();
			}
			res.winAmount += res.sideExperincesWins;
			se.onSpinEnded(res);
			return res;
		}

		// A result set given reel by reel, each "top middle bottom".
		ResultSet Reels(params string[] reels)
		{
			var rs = new ResultSet(ms.HEIGHT_CONFIGURATION, ms.GetMachineTableDimensions());
			rs.setActualAndVisibleSymbols(reels.Select(reel => reel.Split(' ')).ToArray());
			return rs;
		}

		ResultSet Losing() => Grid(ms, Lose0, Lose1, Lose2);
		static List<T> Cells<T>(ResultSet rs) => rs.GetSideExperienceSymbolData().OfType<T>().ToList();
		static List<T> Results<T>(ResultSet rs) => rs.GetSideExperiencesResultData().OfType<T>().ToList();
		static int Count(ResultSet rs, Func<ResultSymbolData, bool> match) => rs.actualSymbolsArray.getResultSymbolsList().Count(match);
		static bool IsWild(ResultSymbolData cell) => cell.symbolIdentifier == (int)OddsData.SYMBOLS.WILD;
		static string Row(ResultSet rs, int row) => string.Join(" ", rs.actualSymbols.Select(reel => reel[row].itemIdentifier));
		static JSONObject Json(string text) => new JSONObject(text);

		// ---- Paying and meter ----

		[Fact]
		public void RewardFromSymbolPaysItsDrawnRewardForEnoughSymbols()
		{
			var c = new RewardFromSymbolSideExperienceConfiguration { minimumSymbolAppearance = 3, symbolToCollectItemIdentifier = "NORMAL_9",
				rewards = new[] { new RewardFromSymbolSideExperience.RewardProperty { type = RewardFromSymbolSideExperience.RewardType.COINS, Value = 20, weight = 1 } } };
			var se = new RewardFromSymbolSideExperience(c, 20);
			ResultSet rs = Grid(ms, "NORMAL_9 NORMAL_3 NORMAL_6 NORMAL_1 NORMAL_4", "NORMAL_2 NORMAL_9 NORMAL_7 NORMAL_2 NORMAL_6", "NORMAL_3 NORMAL_5 NORMAL_9 NORMAL_3 NORMAL_5");
			Assert.Equal(20 * Bet, Spin(se, rs).sideExperincesWins);
			Assert.Equal(3, Cells<RewardFromSymbolSideExperienceSymbolData>(rs).Count);
			Assert.Equal(0, Spin(se, Grid(ms, "NORMAL_9 NORMAL_3 NORMAL_6 NORMAL_1 NORMAL_4", "NORMAL_2 NORMAL_9 NORMAL_7 NORMAL_2 NORMAL_6", Lose2)).sideExperincesWins);
			c.rewards[0].type = RewardFromSymbolSideExperience.RewardType.FREE_SPINS;
			c.rewards[0].Value = 7;
			SpinResult free = Spin(se, Grid(ms, "NORMAL_9 NORMAL_3 NORMAL_6 NORMAL_1 NORMAL_4", "NORMAL_2 NORMAL_9 NORMAL_7 NORMAL_2 NORMAL_6", "NORMAL_3 NORMAL_5 NORMAL_9 NORMAL_3 NORMAL_5"));
			Assert.Equal((7, true, 0L), (free.freeSpins, free.hasScatter, free.sideExperincesWins));
		}

		[Fact]
		public void RewardOnTriggerHoldsTheTriggerAndPaysOnTheFollowUpSpin()
		{
			var c = new RewardOnTriggerSideExperienceConfiguration { triggerItemIdentifier = "NORMAL_9",
				rewards = new[] { new RewardOnTriggerSideExperience.RewardItem { type = RewardOnTriggerSideExperience.RewardType.BET_MULTIPLIER, Value = 4, weight = 1 } } };
			var se = new RewardOnTriggerSideExperience(ms, c);
			ResultSet rs = Grid(ms, Lose0, "NORMAL_6 NORMAL_7 NORMAL_9 NORMAL_2 NORMAL_3", Lose2);
			Assert.Equal(0, Spin(se, rs).sideExperincesWins);
			var trigger = Results<RewardOnTriggerSideExperienceResultData>(rs).Single();
			Assert.True(trigger.experienceTriggeredForFirstTime);
			Assert.True(se.hasFollowUpSpin());

			rs = Losing();
			SpinResult followUp = Spin(se, rs, followUp: true);
			Assert.Equal("NORMAL_9", rs.actualSymbols[2][1].itemIdentifier);
			Assert.Equal(4 * Bet * 20, followUp.sideExperincesWins);
			Assert.False(se.hasFollowUpSpin());
		}

		[Fact]
		public void BunnyHopMovesByItsSymbolsAndPaysTheCellItLandsOn()
		{
			var c = new BunnyHopSideExperienceConfiguration { hopItemIdentifier = "NORMAL_9", board = new[] {
				new BunnyHopSideExperienceConfiguration.BunnyHopCell { type = eBunnyHopCellType.GO, value = 1 },
				new BunnyHopSideExperienceConfiguration.BunnyHopCell { type = eBunnyHopCellType.NONE },
				new BunnyHopSideExperienceConfiguration.BunnyHopCell { type = eBunnyHopCellType.COIN, value = 3 },
				new BunnyHopSideExperienceConfiguration.BunnyHopCell { type = eBunnyHopCellType.BOOST, value = 2 },
				new BunnyHopSideExperienceConfiguration.BunnyHopCell { type = eBunnyHopCellType.BUNNY, value = 5 },
				new BunnyHopSideExperienceConfiguration.BunnyHopCell { type = eBunnyHopCellType.MONEY_SACK, value = 2 } } };
			var se = new BunnyHopSideExperience(c, 20);
			ResultSet two = Grid(ms, "NORMAL_9 NORMAL_3 NORMAL_6 NORMAL_1 NORMAL_4", "NORMAL_2 NORMAL_9 NORMAL_7 NORMAL_2 NORMAL_6", Lose2);
			Assert.Equal(3 * Bet, Spin(se, two).sideExperincesWins); // two hops to COIN 3
			Assert.Equal(2, Results<BunnyHopSideExperienceResultData>(two).Single().Path.Count);
			string one = "NORMAL_9 NORMAL_3 NORMAL_6 NORMAL_1 NORMAL_4";
			Assert.Equal(2 * Bet * 20, Spin(se, Grid(ms, one, Lose1, Lose2)).sideExperincesWins); // BOOST 2 carries past BUNNY to MONEY_SACK 2
			Assert.Equal(Bet, Spin(se, Grid(ms, one, Lose1, Lose2)).sideExperincesWins); // round to GO
		}

		[Fact]
		public void RaceCountsWhatItsRaceTypeScoresOnSpinsAtARaceBet()
		{
			RaceManager race = new GameObject("race").AddComponent<RaceManager>();
			race.isRaceEnabled = true; race.minimalRaceBet = 100; race.maximalRaceBet = 1000; race.raceType = ePandaRaceType.COLLECT_COINS;
			var se = new RaceSideExperience(ms, calc, race);
			se.onSpinEnded(new SpinResult(Losing()) { bet = 10, lines = 20, winAmount = 500 });
			se.onSpinEnded(new SpinResult(Losing()) { bet = 1, lines = 20, winAmount = 700 });
			Assert.Equal(500, race.playerScore);
			race.raceType = ePandaRaceType.HIGHEST_WIN; race.playerScore = 0;
			se.onSpinEnded(new SpinResult(null) { bet = 10, lines = 20, winAmount = 300 });
			se.onSpinEnded(new SpinResult(null) { bet = 10, lines = 20, winAmount = 200 });
			Assert.Equal(300, race.playerScore);
			race.raceType = ePandaRaceType.COLLECT_SCATTERS; race.playerScore = 0;
			se.onSpinEnded(new SpinResult(null) { bet = 10, lines = 20, hasScatter = true });
			Assert.Equal(1, race.playerScore);
		}

		[Fact]
		public void WildMultiplierMultipliesTheLinesThroughItsWilds()
		{
			var c = Cfg.wildMultiplierSideExperienceConfiguration;
			c.onlyInScatter = false; c.sharedMultiplier = true; c.multiplierValues = new[] { new WeightedValue { value = 3, weight = 1 } };
			string[] reels = { "NORMAL_5 WILD NORMAL_6", "NORMAL_7 NORMAL_1 NORMAL_8", "NORMAL_6 NORMAL_1 NORMAL_7", "NORMAL_8 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_5 NORMAL_7" };
			ResultSet rs = Reels(reels);
			SpinResult res = Spin(new WildMultiplierSideExperience(ms), rs, lines: 1);
			Assert.Equal((2 * 5 * Bet, 3 * 5 * Bet), (res.sideExperincesWins, res.lineWinsList.Single().winAmount)); // NORMAL_1 x3 pays 50, x3
			Assert.Equal(3, Results<WildMultiplierSideExperienceResultData>(rs).Single().sharedMultiplier);
			c.onlyInScatter = true;
			Assert.Equal(0, Spin(new WildMultiplierSideExperience(ms), Reels(reels), lines: 1).sideExperincesWins);
			Assert.Equal(100, Spin(new WildMultiplierSideExperience(ms), Reels(reels), followUp: true, lines: 1).sideExperincesWins);
		}

		[Fact]
		public void SecondStrikeRedrawsSomeLosingSpinsIntoALineOfOneSymbol()
		{
			var se = new SecondStrikeSideExperience(ms);
			UnityEngine.Random.InitState(1);
			int strikes = 0, wins = 0;
			for (int i = 0; i < 400; i++)
			{
				ResultSet rs = Losing();
				SpinResult r = Spin(se, rs);
				var d = Results<SecondStrikeResultData>(rs);
				if (d.Count == 0) { Assert.Equal(0, r.winAmount); continue; }
				strikes++;
				if (d[0].winningSymbol == SecondStrikeSideExperience.LOSING_SYMBOL_TYPE) { Assert.Equal(0, r.winAmount); continue; }
				wins++;
				WinningSymbolsCombination line = r.lineWinsList.First(w => (int)w.symbolType == d[0].winningSymbol);
				Assert.InRange(d[0].symbolData.Length, SecondStrikeSideExperience.MIN_WIN_COUNT, line.winningSymbols.Count);
				Assert.All(d[0].symbolData, x => Assert.Equal(x.originalItemIdentifier, rs.actualSymbols[x.column][x.row].itemIdentifier));
			}
			Assert.InRange(strikes, 10, 399);
			Assert.InRange(wins, 1, strikes - 1);
			ResultSet winning = Grid(ms, "NORMAL_8 NORMAL_8 NORMAL_8 NORMAL_4 NORMAL_5", Lose1, Lose2);
			Spin(se, winning);
			Assert.Empty(Results<SecondStrikeResultData>(winning));
		}

		[Fact]
		public void FrenzyProgressiveValuesGrowWithPaidBetsAndPayTheWheelsSlice()
		{
			var mini = FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINI;
			var se = new FrenzyProgressiveValuesSideExperience(20);
			ResultSet rs = Losing();
			Spin(se, rs);
			Assert.Equal(10 * 200 + 2, Results<FrenzyProgressiveValuesSideExperienceResultData>(rs).Single().ProgressiveValues[mini]); // 10 x the total bet and 1% of each paid bet
			for (int i = 0; i < 19; i++) Spin(se, Losing());
			Spin(se, Losing(), followUp: true); // a free spin adds nothing
			ResultSet won = Losing();
			won.BonusResult = new BonusResult { bonusResultData = new FortuneFrenzyBonusResultData { WheelResultsList = new List<FortuneFrenzyWheelResultData> {
				new FortuneFrenzyWheelResultData { BigWheelPrize = new FortuneFrenzyBonusScoreGenerator.FortuneFrenzyWheelResult(1, mini, 0, 0) } } } };
			Assert.Equal(2000 + 21 * 2, Spin(se, won).sideExperincesWins);
			Assert.Equal(new[] { mini }, Results<FrenzyProgressiveValuesSideExperienceResultData>(won).Single().WonValues);
			ResultSet next = Losing();
			Spin(se, next);
			Assert.Equal(2000 + 2, Results<FrenzyProgressiveValuesSideExperienceResultData>(next).Single().ProgressiveValues[mini]);
		}

		[Fact]
		public void CoinRainPaysItsShareOfThePaidBetOnItsOdds()
		{
			var se = new CoinRainSideExperience();
			ISideExperienceOdds odds = se.getSideExperinceOddsParser();
			odds.Parse(Json("{\"type\":\"" + odds.getOddsUniqueName() + "\",\"onceEveryXSpins\":1,\"totalBetModifier\":2.57}"));
			ResultSet rs = Losing();
			Assert.Equal(510, Spin(se, rs).sideExperincesWins); // 2.57 x the total bet of 200 (514), in whole tens
			Assert.Equal(510, Results<CoinRainSideExperienceResultData>(rs).Single().winAmount);
			Assert.Equal(0, Spin(se, Losing(), followUp: true).sideExperincesWins); // a free spin spends nothing
		}

		[Fact]
		public void JackpotEligibilityMarksEveryCellByTheBetPerLine()
		{
			var se = new JackpotEligibilitySideExperience(ms);
			ResultSet rs = Losing();
			Spin(se, rs);
			Assert.Equal(15, Cells<JackpotEligibilitySideExperienceSymbolData>(rs).Count(d => d.IsEligible));
			ms.data.minimumBetJackpotEligibility = 20;
			ResultSet low = Losing();
			Spin(se, low);
			Assert.Equal(15, Cells<JackpotEligibilitySideExperienceSymbolData>(low).Count(d => !d.IsEligible));
		}

		// ---- Wild and symbol transformers ----

		[Fact]
		public void WildDragonBurnsRegularSymbolsWildButNotDuringStickyWilds()
		{
			Cfg.wildDragonValues = new WildDragonValues(true, 1f, 1f, 0f, 1f, 1f);
			var se = new WildDragonSideExperience(ms);
			ResultSet rs = Reels("NORMAL_1 SCATTER NORMAL_2", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_7 NORMAL_8", "NORMAL_1 NORMAL_2 NORMAL_3", "NORMAL_4 BONUS NORMAL_5");
			Spin(se, rs);
			Assert.Equal((13, 13), (Count(rs, IsWild), Cells<WildDragonSideExperienceSymbolData>(rs).Count));
			Assert.Equal(("SCATTER", "BONUS"), (rs.actualSymbols[0][1].itemIdentifier, rs.actualSymbols[4][1].itemIdentifier));
			ResultSet sticky = Losing();
			Spin(se, sticky, followUp: true);
			Assert.Equal(0, Count(sticky, IsWild));
			// Server odds: no full dragon, a build-up that burns one symbol.
			se.getSideExperinceOddsParser().Parse(Json("{\"type\":\"WILD_DRAGON_EXPERIENCE\",\"experienceDisplayOdds\":0,\"buildupDisplayOdds\":1}"));
			ResultSet buildUp = Losing();
			Spin(se, buildUp);
			Assert.True(Cells<WildDragonSideExperienceSymbolData>(buildUp).Single().isBuildUp);
		}

		[Fact]
		public void WildPathTurnsTheCompassPathWild()
		{
			Cfg.wildPathSpecialSymbol = "COMPASS";
			ResultSet rs = Reels("NORMAL_1 COMPASS NORMAL_2", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 SCATTER NORMAL_8", "NORMAL_1 NORMAL_2 NORMAL_3", "NORMAL_4 NORMAL_6 NORMAL_5");
			Spin(new WildPathSideExperience(ms), rs);
			var data = Cells<WildPathSideExperienceSymbolData>(rs);
			WildPathSideExperienceSymbolData compass = data.Single(d => d.isWildPathSymbol);
			Assert.Equal(0, compass.degrees % 45);
			int turned = compass.wildSwapVectorShouldSwap.Count(v => v.shouldTransformToWild);
			Assert.True(turned > 0);
			Assert.Equal(turned, data.Count(d => !d.isWildPathSymbol));
			Assert.Equal(turned, Count(rs, IsWild));
			Assert.Equal("SCATTER", rs.actualSymbols[2][1].itemIdentifier);
		}

		[Fact]
		public void AllWaysWildTurnsOneWholeReelWildOnItsOdds()
		{
			var se = new AllWaysWildSideExperience(ms);
			string odds = "{\"type\":\"ALL_WAYS_WILD_EXPERIENCE\",\"odds\":1}";
			se.getSideExperinceOddsParser().Parse(Json(odds));
			ResultSet rs = Losing();
			Spin(se, rs);
			var data = Cells<AllWaysWildSideExperienceSymbolData>(rs);
			Assert.Equal(3, data.Count);
			Assert.Single(data.Select(d => d.reelIndex).Distinct());
			Assert.Equal(3, Count(rs, cell => cell.itemIdentifier == "ALLWAYSWILD" && IsWild(cell)));
			Cfg.allWaysWildConfiguration.onlyInScatter = true;
			var inScatterOnly = new AllWaysWildSideExperience(ms);
			inScatterOnly.getSideExperinceOddsParser().Parse(Json(odds));
			ResultSet paid = Losing();
			Spin(inScatterOnly, paid);
			Assert.Empty(Cells<AllWaysWildSideExperienceSymbolData>(paid));
		}

		[Fact]
		public void MatchAnyAddsWildsKeepingThemOnlyWhenTheyWinUnlessALoseIsDrawn()
		{
			Cfg.matchAnyWildOdds = 1f; Cfg.matchAnyLoseOdds = 1f; Cfg.matchAnyGenieOdds = 0f; Cfg.matchAnyIsWildActive = true;
			ResultSet rs = Reels("NORMAL_1 NORMAL_2 NORMAL_3", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_7 NORMAL_8", "NORMAL_1 NORMAL_2 NORMAL_3", "NORMAL_4 NORMAL_6 NORMAL_5");
			Spin(new MatchAnySideExperience(calc, ms.HEIGHT_CONFIGURATION.regularSymbols, ms), rs);
			var wilds = Cells<MatchAnySideExperienceSymbolData>(rs);
			Assert.InRange(wilds.Count, 1, 6);
			Assert.All(wilds, d => Assert.True(d.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.REGULAR_WILD && d.identifierWasChanged));
			Assert.Equal(wilds.Count, Count(rs, IsWild));

			Cfg.matchAnyLoseOdds = 0f;
			var se = new MatchAnySideExperience(calc, ms.HEIGHT_CONFIGURATION.regularSymbols, ms);
			for (int i = 0; i < 50; i++)
			{
				ResultSet r = Reels("NORMAL_1 NORMAL_2 NORMAL_3", "NORMAL_4 NORMAL_5 NORMAL_6", "NORMAL_7 NORMAL_8 NORMAL_1", "NORMAL_2 NORMAL_3 NORMAL_4", "NORMAL_5 NORMAL_6 NORMAL_7");
				SpinResult sr = Spin(se, r);
				if (Cells<MatchAnySideExperienceSymbolData>(r).Count > 0) Assert.True(sr.winAmount > 0);
			}
			Cfg.matchAnyGenieOdds = 1f; Cfg.matchAnyGenieCooldown = 0;
			ResultSet genie = Losing();
			Spin(new MatchAnySideExperience(calc, ms.HEIGHT_CONFIGURATION.regularSymbols, ms), genie);
			Assert.Equal(6, Cells<MatchAnySideExperienceSymbolData>(genie).Count(d => d.experienceType == MatchAnySideExperienceSymbolData.matchExperienceType.SPECIAL_WILD));
		}

		[Fact]
		public void GenieTurnsOneSymbolWildIntoAWin()
		{
			var se = new GenieSideExperience(calc, 20);
			se.getSideExperinceOddsParser().Parse(Json("{\"type\":\"GENIE_SIDE_EXPERIENCE\",\"genieOdds\":1,\"genieCooldown\":0}"));
			ResultSet rs = Reels("NORMAL_3 NORMAL_1 NORMAL_4", "NORMAL_5 NORMAL_1 NORMAL_6", "NORMAL_7 NORMAL_2 NORMAL_8", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_7 NORMAL_8");
			SpinResult res = Spin(se, rs);
			var data = Cells<GenieSideExperienceSymbolData>(rs);
			Assert.NotEmpty(data);
			Assert.Single(data.Select(d => d.origSymbolIdentifier).Distinct());
			Assert.True(res.winAmount > 0);
		}

		[Fact]
		public void OnReelsWildSpreadsAWildOverItsReelWhenThatPaysMore()
		{
			var se = new OnReelsWildSideExperience(calc, ms);
			ResultSet rs = Reels("NORMAL_3 NORMAL_1 NORMAL_4", "NORMAL_5 NORMAL_1 NORMAL_6", "WILD NORMAL_2 NORMAL_8", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_7 NORMAL_8");
			SpinResult res = Spin(se, rs);
			Assert.Equal((3, 3), (Cells<OnReelsWildSideExperienceSymbolData>(rs).Count, Count(rs, IsWild)));
			Assert.True(res.winAmount > 0);
			ResultSet noGain = Reels("NORMAL_3 NORMAL_2 NORMAL_4", "NORMAL_5 NORMAL_1 NORMAL_6", "WILD NORMAL_2 NORMAL_8", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_7 NORMAL_8");
			Spin(se, noGain);
			Assert.Equal((0, 1), (Cells<OnReelsWildSideExperienceSymbolData>(noGain).Count, Count(noGain, IsWild)));
			// The spread reel's strip draws wilds as often as all its other symbols together.
			var dims = new List<SymbolDimensions> { new SymbolDimensions("NORMAL_1", 1, 1, OddsData.SYMBOLS.NORMAL_1) { odds = 5 },
				new SymbolDimensions("NORMAL_2", 1, 1, OddsData.SYMBOLS.NORMAL_2) { odds = 7 }, new SymbolDimensions("WILD", 1, 1, OddsData.SYMBOLS.WILD) { odds = 1 } };
			new OnReelsWildReelSystem("tag", ms, null).ModifySymbolDimensionsBeforeGeneration(dims, rs.actualSymbols[2]);
			Assert.Equal((5, 12), (dims[0].odds, dims[2].odds));
		}

		[Fact]
		public void WildWinLineMultiplierMultipliesTheLinesThroughItsMultiplierWilds()
		{
			var list = new List<WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier> { new WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier { itemIdentifier = "WILD_X2", multiplier = 2 } };
			string[] reels = { "NORMAL_3 NORMAL_1 NORMAL_4", "NORMAL_5 WILD_X2 NORMAL_6", "NORMAL_7 NORMAL_1 NORMAL_8", "NORMAL_3 NORMAL_4 NORMAL_5", "NORMAL_6 NORMAL_7 NORMAL_8" };
			ResultSet rs = Reels(reels);
			SpinResult res = Spin(new WildWinLineMultiplierSideExperience(calc, 20, list, true, null), rs, lines: 1);
			Assert.True(IsWild(rs.actualSymbols[1][1]));
			Assert.Equal((5 * Bet, 2 * 5 * Bet), (res.sideExperincesWins, res.lineWinsList.Single().winAmount));
			// Weighted multipliers on wilds the population odds place: x5.
			var weighted = new List<WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier> { new WildLineWinMultiplierSideExperienceConfiguration.WildMultiplier { itemIdentifier = "WILD_M", useMultiplierWeights = true,
				multiplierWeights = new List<WildLineWinMultiplierSideExperienceConfiguration.WildMultiplierWeight> { new WildLineWinMultiplierSideExperienceConfiguration.WildMultiplierWeight { multiplier = 5, weight = 1, newName = "WILD_X5" } } } };
			var population = new List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds> { new SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds { itemIdentifier = "WILD_M", odds = 100 } };
			reels[1] = "NORMAL_5 WILD NORMAL_6";
			ResultSet rs2 = Reels(reels);
			SpinResult res2 = Spin(new WildWinLineMultiplierSideExperience(calc, 20, weighted, false, population), rs2, lines: 1);
			Assert.Equal(("WILD_X5", 4 * 5 * Bet), (rs2.actualSymbols[1][1].itemIdentifier, res2.sideExperincesWins));
		}

		[Fact]
		public void BlankSymbolsPaddingBlanksTheRowsItsOddsPick()
		{
			ResultSet rs = Losing();
			Spin(new BlankSymbolsPadding(OddsData.SYMBOLS.NORMAL_9, new List<float> { 1f, 0f }), rs);
			// Reel 1 blank above and below its middle symbol, the next reels blank in the middle.
			Assert.Equal(("NORMAL_9", "NORMAL_6", "NORMAL_9"), (rs.actualSymbols[0][0].itemIdentifier, rs.actualSymbols[0][1].itemIdentifier, rs.actualSymbols[0][2].itemIdentifier));
			Assert.Equal(("NORMAL_2", "NORMAL_9"), (rs.actualSymbols[1][0].itemIdentifier, rs.actualSymbols[1][1].itemIdentifier));
			Assert.Equal((int)OddsData.SYMBOLS.NORMAL_9, rs.actualSymbols[4][1].symbolIdentifier);
		}

		[Fact]
		public void EnforceReelStateForcesItsReelsAndTriggersOnItsOddsAndCooldown()
		{
			var ec = Cfg.enforceReelStateConfiguration;
			ec.oddsForEnforceExperience = 1; ec.spinsCooldown = 1; ec.enforcedOddsIDArray = new[] { "default" }; ec.oddsIDWeightsArray = new[] { 1 };
			ec.reelsConfig = new[] { new EnforceReelStateConfiguration.EnforceReelStateReelConfiguration { index = 0, symbols = new[] { "WILD", "WILD", "WILD" } } };
			ec.useWithTriggers = true;
			ec.triggeredStates = new[] { new ResultStateConfiguration { triggerEvent = "wild_on_reel_1", reelStates = new[] { new ResultStateConfiguration.ReelStateConfiguration { reelIndex = 3, symbols = new[] { "WILD", "WILD", "WILD" } } } } };
			var se = new EnforceReelStateSideExperience(ms);
			ISideExperienceOdds parser = se.getSideExperinceOddsParser();

			se.OnBeforeResultSetOddsGeneration();
			Assert.Equal("default", parser.getOddsIdentifier());
			ResultSet rs = Grid(ms, "NORMAL_1 SCATTER NORMAL_3 NORMAL_4 NORMAL_5", Lose1, Lose2);
			se.ModifyResultSetBeforeCalculation(rs, 1, false, false, Bet, 0);
			Assert.All(rs.actualSymbols[0], cell => Assert.Equal("WILD", cell.itemIdentifier));
			Assert.All(rs.actualSymbols[3], cell => Assert.True(IsWild(cell)));
			Assert.Equal("NORMAL_7", rs.actualSymbols[1][0].itemIdentifier); // no scatter outside the enforced state
			Assert.Equal("wild_on_reel_1", Results<TriggerResultData>(rs).Single().trigger);
			Assert.Equal("NORMAL_1", Results<EnforceReelStateResultData>(rs).Single().resultSet.actualSymbols[0][0].itemIdentifier);

			se.ModifyResultSetAfterCalculation(rs, 200, false, 0, 200, 200);
			se.OnBeforeResultSetOddsGeneration();
			Assert.Null(parser.getOddsIdentifier()); // cooldown spin
			ResultSet cooldown = Losing();
			se.ModifyResultSetBeforeCalculation(cooldown, 2, false, false, Bet, 0);
			Assert.Equal(Lose0, Row(cooldown, 0));
			se.OnBeforeResultSetOddsGeneration();
			Assert.Equal("default", parser.getOddsIdentifier());
			parser.Parse(Json("{\"type\":\"ENFORCED_ODDS_DATA\",\"oddsForEnforceExperience\":0,\"spinsCooldown\":0}"));
			se.OnBeforeResultSetOddsGeneration();
			Assert.Null(parser.getOddsIdentifier());
		}

		[Fact]
		public void MirrorReelsCopyTheLeftReelsToTheRightAndAddAMiddleWildOnItsOdds()
		{
			Cfg.mirrorReelsConfiguration.mirrorWildOdds = 1f;
			ResultSet rs = Losing();
			Spin(new MirrorReelsSideExperience(ms, calc), rs);
			Assert.Equal(new[] { "NORMAL_1 NORMAL_2 TALL_WILD NORMAL_2 NORMAL_1", "NORMAL_6 NORMAL_7 TALL_WILD NORMAL_7 NORMAL_6", "NORMAL_4 NORMAL_5 TALL_WILD NORMAL_5 NORMAL_4" },
				new[] { Row(rs, 0), Row(rs, 1), Row(rs, 2) });
			Assert.All(rs.actualSymbols[2], cell => Assert.True(IsWild(cell)));
			Cfg.mirrorReelsConfiguration.mirrorWildOdds = 0f;
			ResultSet plain = Losing();
			Spin(new MirrorReelsSideExperience(ms, calc), plain);
			Assert.Equal("NORMAL_1 NORMAL_2 NORMAL_3 NORMAL_2 NORMAL_1", Row(plain, 0));
		}

		[Fact]
		public void SymbolsToWildTurnsTheDrawnSymbolWild()
		{
			Cfg.symbolsToWildConfiguration.weightedSymbols = new[] { new WeightedSymbol("NORMAL_2", 1) };
			ResultSet rs = Losing();
			Spin(new SymbolsToWildSideExperience(ms), rs);
			Assert.Equal((2, 0), (Count(rs, IsWild), Count(rs, cell => cell.itemIdentifier == "NORMAL_2")));
			Assert.Equal("NORMAL_2", Results<SymbolsToWildSideExperienceResultData>(rs).Single().sharedSymbolTag);
			Cfg.symbolsToWildConfiguration.onlyInScatter = true;
			ResultSet paid = Losing();
			Spin(new SymbolsToWildSideExperience(ms), paid);
			Assert.Equal(0, Count(paid, IsWild));
		}

		// ---- Sticky and lock ----

		[Fact]
		public void ScatterToStickyWildHoldsItsScattersAsWildsThroughTheFreeSpinsTheyGive()
		{
			var se = new ScatterToStickyWildSideExperience(ms, calc);
			ResultSet trigger = Grid(ms, "SCATTER_FIRST_SCATTER NORMAL_2 SCATTER_FIRST_SCATTER NORMAL_4 SCATTER_FIRST_SCATTER", Lose1, Lose2);
			Assert.Equal(10, Spin(se, trigger).freeSpins);
			Assert.Equal(3, Cells<ScatterToStickyWildSideExperienceSymbolData>(trigger).Count(d => d.shouldTurnWild));
			for (int free = 10; free > 0; free--)
			{
				ResultSet rs = Losing();
				Spin(se, rs, followUp: true, freeLeft: free - 1);
				Assert.Equal(new[] { true, false, true, false, true }, rs.actualSymbols.Select(reel => IsWild(reel[0])));
				Assert.Equal(free == 1, Results<ScatterToStickyWildSideExperienceResultData>(rs).Single().isLastFreeSpin);
			}
			ResultSet after = Losing();
			Spin(se, after);
			Assert.Equal(0, Count(after, IsWild));
		}

		[Fact]
		public void StickySymbolsHoldTheirCellsAsWildsThroughTheFreeSpins()
		{
			Cfg.stickySymbolsToStick = new List<string> { "NORMAL_1" };
			Cfg.runStickyOnScatters = true; Cfg.stickyOnFirstScatterSpin = false;
			var se = new StickySymbolsSideExperience(ms, calc);
			ResultSet paid = Losing();
			Spin(se, paid);
			Assert.Empty(Cells<StickySymbolsSideExperienceSymbolData>(paid));

			ResultSet first = Grid(ms, Lose0.Replace("NORMAL_1", "NORMAL_8"), "NORMAL_6 NORMAL_1 NORMAL_8 NORMAL_2 NORMAL_3", Lose2);
			Spin(se, first, followUp: true, freeLeft: 2);
			var d = Cells<StickySymbolsSideExperienceSymbolData>(first).Single();
			Assert.True(d.shouldBecomeSticky && d.column == 1 && d.row == 1 && IsWild(first.actualSymbols[1][1]));

			ResultSet second = Grid(ms, Lose0, Lose1.Replace("NORMAL_1", "NORMAL_8"), Lose2);
			Spin(se, second, followUp: true, freeLeft: 1);
			Assert.Equal("NORMAL_1", second.actualSymbols[1][1].itemIdentifier); // held
			Assert.Equal(1, Cells<StickySymbolsSideExperienceSymbolData>(second).Count(x => x.shouldBecomeSticky)); // and a new one

			ResultSet last = Grid(ms, Lose0.Replace("NORMAL_1", "NORMAL_8"), Lose1.Replace("NORMAL_1", "NORMAL_8"), Lose2);
			Spin(se, last, followUp: true, freeLeft: 0);
			Assert.All(Cells<StickySymbolsSideExperienceSymbolData>(last), x => Assert.True(x.shouldEndExperience));
			Assert.Equal(2, Cells<StickySymbolsSideExperienceSymbolData>(last).Count);
			Assert.True(Results<StickySymbolsSideExperienceResultData>(last).Single().lastSpin);
			ResultSet after = Grid(ms, Lose0, Lose1, Lose2);
			Spin(se, after);
			Assert.Empty(Cells<StickySymbolsSideExperienceSymbolData>(after));
		}

		[Fact]
		public void StickyLineWinsDuringRespinHoldAMiddleWildsWinWithoutPayingItAgain()
		{
			var slc = new StickyLineWinsDuringRespinSideExperienceConfiguration { hasStickyLineWinsDuringRespinSideExperience = true, numOfRespins = 2, nonPayingSymbol = OddsData.SYMBOLS.NORMAL_9 };
			var se = new StickyLineWinsDuringRespinSideExperience(ms, calc, slc);
			Spin(se, Losing());
			Assert.False(se.hasFollowUpSpin());
			ResultSet rs = Grid(ms, Lose0, "NORMAL_8 NORMAL_8 WILD NORMAL_8 NORMAL_2", Lose2);
			Assert.True(Spin(se, rs).winAmount > 0);
			Assert.True(se.hasFollowUpSpin() && rs.hasRespin);

			rs = Losing();
			SpinResult respin = Spin(se, rs, followUp: true);
			var left = Results<RespinsLeftResultData>(rs).Single();
			Assert.Equal((2, true), (left.NumOfRespinsLeft, left.IsFirstRespin));
			Assert.StartsWith("NORMAL_8 NORMAL_8 WILD NORMAL_8", Row(rs, 1));
			Assert.DoesNotContain(respin.lineWinsList, w => w.symbolType == OddsData.SYMBOLS.NORMAL_8);
			rs = Grid(ms, "NORMAL_3 NORMAL_3 NORMAL_3 NORMAL_5 NORMAL_6", Lose1, Lose2);
			Assert.Contains(Spin(se, rs, followUp: true).lineWinsList, w => w.symbolType == OddsData.SYMBOLS.NORMAL_3);
			Assert.False(se.hasFollowUpSpin());
		}

		// ---- Follow-up spins ----

		[Fact]
		public void RespinFillsTheTriggerReelCountsDownItsRespinsThenTurnsTheHeldSymbolsWild()
		{
			Cfg.respinSideExperienceConfiguration.odds = 1;
			Cfg.respinSideExperienceConfiguration.symbolConfigs = new[] { new RespinSymbolConfiguration { weight = 1, respinSymbol = "NORMAL_1", symbolToTurnInto = "WILD", oddsTable = "default",
				respinsRewards = new[] { new WeightedValue { value = 3, weight = 1 } } } };
			var se = new RespinSideExperience(ms, calc, new SymbolsGenerator(ms));
			ResultSet rs = Grid(ms, "NORMAL_2 NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5", Lose1, Lose2);
			Assert.True(Spin(se, rs).hasRespin);
			Assert.True(se.hasFollowUpSpin());
			Assert.All(rs.actualSymbols[0], cell => Assert.Equal("NORMAL_1", cell.itemIdentifier));
			Assert.Equal("default", se.getSideExperinceOddsParser().getOddsIdentifier());

			var left = new List<int>();
			SpinResult r = null;
			for (int i = 0; i < 3; i++)
			{
				rs = Grid(ms, Lose0.Replace("NORMAL_1", "NORMAL_8"), i == 0 ? "NORMAL_6 NORMAL_7 NORMAL_1 NORMAL_2 NORMAL_3" : Lose1.Replace("NORMAL_1", "NORMAL_8"), Lose2);
				r = Spin(se, rs, followUp: true);
				left.Add(Results<RespinsLeftResultData>(rs).Single().NumOfRespinsLeft);
			}
			Assert.Equal(new[] { 3, 2, 1 }, left);
			Assert.All(rs.actualSymbols[0], cell => Assert.Equal("WILD", cell.itemIdentifier));
			Assert.Equal("WILD", rs.actualSymbols[2][1].itemIdentifier); // the respin symbol landed in the first respin was held
			Assert.NotEmpty(r.lineWinsList);
			Assert.False(se.hasFollowUpSpin());
			Assert.Null(se.getSideExperinceOddsParser().getOddsIdentifier());
		}

		[Fact]
		public void RespinRunsThroughSpinServiceAsAFreeFollowUpSpin()
		{
			Cfg.hasRespinSideExperience = true;
			Cfg.respinSideExperienceConfiguration.odds = 1;
			Cfg.respinSideExperienceConfiguration.symbolConfigs = new[] { new RespinSymbolConfiguration { weight = 1, respinSymbol = "NORMAL_1", symbolToTurnInto = "WILD", oddsTable = "",
				respinsRewards = new[] { new WeightedValue { value = 3, weight = 1 } } } };
			Player player = Player(5000);
			var service = new SpinService(ms, new MachineData(ms.MACHINE_TAG));
			service.setPlayer(player);
			UnityEngine.Random.InitState(5);
			long before = player.getBalance();
			ISpinResult paid = service.spin(10, 20, new SpinOptions());
			Assert.Equal(before - 200 + paid.winAmount, player.getBalance());
			Assert.True(paid.hasRespin);
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN, service.hasFollowUpSpin());
			before = player.getBalance();
			ISpinResult respin = service.spin(10, 20, new SpinOptions());
			Assert.Equal(before + respin.winAmount, player.getBalance());
			Assert.All(respin.resultSet.actualSymbols[0], cell => Assert.Equal("NORMAL_1", cell.itemIdentifier));
		}

		[Fact]
		public void FreeSpinNumberGeneratorAddsItsDrawnNumberToAScattersFreeSpins()
		{
			var se = new FreeSpinNumberGeneratorSideExperience(calc, ms);
			const string scatters = "SCATTER NORMAL_2 SCATTER NORMAL_4 SCATTER";
			ResultSet rs = Grid(ms, scatters, Lose1, Lose2);
			SpinResult r = Spin(se, rs);
			int drawn = Results<FreeSpinNumberGeneratorResultData>(rs).Single().freeSpins;
			Assert.InRange(drawn, 1, 9);
			Assert.Equal(10 + drawn, r.freeSpins);
			Assert.Equal(0, Spin(se, Losing()).freeSpins);
			se.getSideExperinceOddsParser().Parse(Json("{\"type\":\"FREE_SPIN_NUMBER_GENERATOR\",\"numbers\":[4],\"oddsPerNumber\":[1]}"));
			Assert.Equal(14, Spin(se, Grid(ms, scatters, Lose1, Lose2)).freeSpins);
		}

		[Fact]
		public void AdditionalFreeSpinsFromSymbolAddsSpinsForItsSymbolsInFreeSpins()
		{
			var se = new AdditionalFreeSpinsFromSymbolSideExperience(new List<OddsData.SYMBOLS> { OddsData.SYMBOLS.NORMAL_8 }, true);
			string eights = "NORMAL_8 NORMAL_7 NORMAL_8 NORMAL_2 NORMAL_3";
			Assert.Equal(0, Spin(se, Grid(ms, Lose0, eights, Lose2)).freeSpins);
			ResultSet rs = Grid(ms, Lose0, eights, Lose2);
			SpinResult r = Spin(se, rs, followUp: true, freeLeft: 4);
			var d = Cells<AdditionalFreeSpinsSymbolDataSideExperience>(rs);
			Assert.Equal(3, d.Count);
			Assert.All(d, x => Assert.InRange(x.AdditionalFreeSpins, 1, 3));
			Assert.Equal(d.Sum(x => x.AdditionalFreeSpins), r.freeSpins);
			Assert.True(r.hasScatter);
			se.getSideExperinceOddsParser().Parse(Json("{\"type\":\"ADDITIONAL_FREESPINS_FROM_SYMBOL\",\"freeSpinsValues\":[2],\"freeSpinsWeights\":[1]}"));
			Assert.Equal(6, Spin(se, Grid(ms, Lose0, eights, Lose2), followUp: true, freeLeft: 4).freeSpins);
		}

		// ---- Odds and reel sets ----

		[Fact]
		public void OddsTableChangeForFreeSpinsPicksATableForTheRunAndDropsItAfter()
		{
			Cfg.oddsTableChangeForFreeSpinsSettings = new OddsTableChangeForFreeSpinsSettings { oddsTables = new[] { new OddsTableFreeSpinsDefinition { oddsTableIdentifier = "free_table", reelSymbol = "NORMAL_1", weight = 1 } } };
			var se = new OddsTableChangeForFreeSpinsSideExperience(ms);
			ISideExperienceOdds parser = se.getSideExperinceOddsParser();
			Spin(se, Grid(ms, "SCATTER NORMAL_2 SCATTER NORMAL_4 SCATTER", Lose1, Lose2));
			Assert.Equal("free_table", parser.getOddsIdentifier());
			ResultSet rs = Losing();
			Spin(se, rs, followUp: true, freeLeft: 9);
			Assert.All(rs.actualSymbols, reel => Assert.Equal("NORMAL_1", reel[0].sideExperiences.OfType<OddsTableChangeForFreeSpinsSymbolData>().Single().pickedTable.reelSymbol));
			var dims = new List<SymbolDimensions> { new SymbolDimensions("NORMAL_1", 1, 1, OddsData.SYMBOLS.NORMAL_1) };
			new OddsTableChangeForFreeSpinsReelSystem(ms).ModifySymbolDimensionsBeforeGeneration(dims, rs.actualSymbols[0]);
			Assert.Equal(4, dims[0].odds);
			Spin(se, Losing(), followUp: true, freeLeft: 0);
			Assert.Null(parser.getOddsIdentifier());
		}

		[Fact]
		public void SymbolOddsScatterChangeRaisesOneDrawnSymbolsOddsThroughTheFreeSpins()
		{
			var se = new SymbolOddsScatterChangeSideExperience(calc, ms);
			ResultSet trigger = Grid(ms, "SCATTER NORMAL_2 SCATTER NORMAL_4 SCATTER", Lose1, Lose2);
			Spin(se, trigger);
			var chosen = Results<SymbolOddsScatterChangeSideExperienceResultData>(trigger).Single();
			Assert.Equal(1000, chosen.OddsIncreaseForChosenSymbol);
			var symbol = (OddsData.SYMBOLS)(chosen.ChosenSymbol - 1);
			List<OddsData> odds = new OddService(ms).getCurrentOdds(new SpinCounters(), false).Odds;
			se.ModifyOddsData(odds, true);
			Assert.All(odds, reel => Assert.Equal((0, 1000), (reel.getOddForSymbol(symbol.ToString()).probability, reel.getOddForSymbol(symbol + "_sod").probability)));
			ResultSet free = Losing();
			se.ModifyResultSetBeforeCalculation(free, 2, true, true, Bet, 9);
			Assert.Equal((int)symbol, free.actualSymbols[0][0].sideExperiences.OfType<SymbolOddsScatterChangeSideExperienceSymbolData>().Single().ChosenSymbol);
		}

		[Fact]
		public void SelectConstReelByItemMovesToRicherReelSetsAsFreeSpinsCollectItsItem()
		{
			var se = new SelectConstReelByItemSideExperience(calc, ms, new SymbolsGenerator(ms));
			ResultSet rs = Grid(ms, "WILD_DIAMOND NORMAL_2 WILD_DIAMOND NORMAL_4 NORMAL_5", Lose1, Lose2);
			Spin(se, rs);
			Assert.Empty(Results<SelectConstReelByItemResultData>(rs));
			rs = Grid(ms, "WILD_DIAMOND NORMAL_2 WILD_DIAMOND NORMAL_4 NORMAL_5", Lose1, Lose2);
			Spin(se, rs, followUp: true, freeLeft: 5);
			var d = Results<SelectConstReelByItemResultData>(rs).Single();
			Assert.Equal((2, 2, -1, false), (d.collectedThisSpin, d.totalCollected, d.reelLevel, d.reelsChanged));
			rs = Grid(ms, "WILD_DIAMOND NORMAL_2 NORMAL_3 NORMAL_4 WILD_DIAMOND", Lose1, "WILD_DIAMOND NORMAL_5 NORMAL_6 NORMAL_7 NORMAL_8");
			Spin(se, rs, followUp: true, freeLeft: 4);
			d = Results<SelectConstReelByItemResultData>(rs).Single();
			Assert.Equal((5, 0, true, "wildlionslots_scatter1"), (d.totalCollected, d.reelLevel, d.reelsChanged, d.reelTag));
			rs = Grid(ms, "WILD_DIAMOND NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5", Lose1, Lose2);
			Spin(se, rs, followUp: true, freeLeft: 0);
			d = Results<SelectConstReelByItemResultData>(rs).Single();
			Assert.Equal((6, 1), (d.totalCollected, d.reelLevel));
			rs = Grid(ms, "WILD_DIAMOND NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5", Lose1, Lose2);
			Spin(se, rs, followUp: true, freeLeft: 3);
			Assert.Equal(1, Results<SelectConstReelByItemResultData>(rs).Single().totalCollected); // the next run starts over
		}
	}
}
