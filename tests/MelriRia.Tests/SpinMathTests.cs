using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MelriRia.Tests.MachineFixture;

namespace MelriRia.Tests
{
	// The pay calculation, odds and symbol draw as the spin services use them, on the shipped machines' settings.
	public class SpinMathTests : EngineTest
	{
		const string Top = "NORMAL_1 NORMAL_2 NORMAL_3 NORMAL_4 NORMAL_5", Bottom = "NORMAL_3 NORMAL_4 NORMAL_5 NORMAL_6 NORMAL_7";

		readonly MachineSettings line = Settings("arabianpandaslots");

		SpinResult Calculate(ResultSet grid, int lines = 20, IJackpot jackpot = null)
		{
			return Calculator(line).calculate(grid, 10, lines, 0, line.data.winThresholdConfiguration, jackpot, SackWinType.NONE);
		}

		[Fact]
		public void ShippedMachinesLoadThroughTheirSettingsXml()
		{
			Assert.Equal(MachineType.SPIN, line.MACHINE_TYPE);
			Assert.Equal(CalculationType.LINES, line.CALCULATION_TYPE);
			Assert.Equal(LineQuantity.TWENTY, line.NUMBER_OF_LINES);
			Assert.Equal(5, line.GetMachineTableDimensions().numOfColumns);
			Assert.True(line.JACKPOT_CONFIGURATION.hasJackpot);

			MachineSettings cascade = Settings("retrobonanzaslots");
			Assert.Equal((MachineType.CASCADE, CalculationType.WAYS, CascadeType.GRAVITY), (cascade.MACHINE_TYPE, cascade.CALCULATION_TYPE, cascade.CASCADE_TYPE));

			MachineSettings composite = Settings("robinsonslots");
			Assert.Equal(MachineType.COMPOSITE, composite.MACHINE_TYPE);
			Assert.Equal(2, composite.MACHINE_SETTINGS_LIST.Count);
			Assert.All(composite.MACHINE_SETTINGS_LIST, table => Assert.Equal(100, table.payTableData.data.Single(row => row.symbolIdentifier == OddsData.SYMBOLS.NORMAL_8).pay[2]));

			// A tag without settings leaves the data as it was and logs the missing file.
			MachineSettings missing = new GameObject("missing").AddComponent<MachineSettings>();
			missing.MACHINE_TAG = "nosuchslots";
			MachineSettingsData before = missing.data;
			missing.Deserialize();
			Assert.Same(before, missing.data);
			Assert.Contains(LogManager.sharedManager.getRecentLogs(), log => log.message.Contains("could not find xml: nosuchslots/MachineSettings"));
		}

		[Fact]
		public void LinesPayTheirBestRunFromTheFirstReelPerThePayTable()
		{
			// Middle row (line 0): four NORMAL_8 with a wild pay 100 x the bet per line.
			SpinResult result = Calculate(Grid(line, Top, "NORMAL_8 NORMAL_8 WILD NORMAL_8 NORMAL_2", Bottom));
			WinningSymbolsCombination middle = result.lineWinsList.Single(win => win.winningLine == 0);
			Assert.Equal((OddsData.SYMBOLS.NORMAL_8, 4, 1000L), (middle.symbolType, middle.winningSymbols.Count, middle.winAmount));
			Assert.All(result.lineWinsList, win => Assert.Equal(
				line.payTableData.data.Single(row => row.symbolIdentifier == win.symbolType).pay[win.winningSymbols.Count - 1] * 10L, win.winAmount));
			Assert.Equal(result.lineWinsList.Sum(win => win.winAmount), result.winAmount);
			Assert.True(result.lineWinsList.Count > 1);

			// Only the lines played pay.
			Assert.Equal(new[] { 0 }, Calculate(Grid(line, Top, "NORMAL_8 NORMAL_8 WILD NORMAL_8 NORMAL_2", Bottom), lines: 1).lineWinsList.Select(win => win.winningLine));

			// Three wilds alone (50 x) beat the five NORMAL_1 they would make (25 x); one leading wild does not.
			middle = Calculate(Grid(line, Top, "WILD WILD WILD NORMAL_1 NORMAL_1", Bottom), lines: 1).lineWinsList.Single();
			Assert.Equal((OddsData.SYMBOLS.WILD, 3, 500L), (middle.symbolType, middle.winningSymbols.Count, middle.winAmount));
			middle = Calculate(Grid(line, Top, "WILD NORMAL_8 NORMAL_8 NORMAL_8 NORMAL_8", Bottom), lines: 1).lineWinsList.Single();
			Assert.Equal((OddsData.SYMBOLS.NORMAL_8, 5, 2500L), (middle.symbolType, middle.winningSymbols.Count, middle.winAmount));

			// A run broken on the second reel, or two of a kind, pays nothing.
			Assert.Empty(Calculate(Grid(line, Top, "NORMAL_8 NORMAL_1 NORMAL_8 NORMAL_8 NORMAL_8", Bottom), lines: 1).lineWinsList);
			Assert.Equal(0, Calculate(Grid(line, Top, "NORMAL_6 NORMAL_7 NORMAL_1 NORMAL_2 NORMAL_3", Bottom)).winAmount);
		}

		[Fact]
		public void WaysPayEachSymbolOnReelsInARowTimesItsWays()
		{
			MachineSettings ways = Settings("retrobonanzaslots");
			SpinResultsCalcualtor calculator = new SpinResultsCalcualtor(new CascadingPayTable(ways, false), ways.LOWEST_BONUS_DENOMINATION, ways.BONUS_CONFIGURATION,
				ways.GetMachineTableDimensions(), ways.MACHINE_TABLE_TYPE, ways.CALCULATION_TYPE, ways.CURRENCY_TYPE);
			SpinResult result = calculator.calculate(Grid(ways,
				"NORMAL_5 NORMAL_5 NORMAL_1 NORMAL_2 NORMAL_3",
				"NORMAL_1 WILD NORMAL_5 NORMAL_2 NORMAL_3",
				"NORMAL_2 NORMAL_5 NORMAL_5 NORMAL_4 NORMAL_1"), 10, 25, 0, ways.data.winThresholdConfiguration, null, SackWinType.NONE);

			// NORMAL_5 on reels 1-3: 1 x 3 (two and a wild) x 2 ways at 3 x the bet.
			WinningSymbolsCombination fives = result.lineWinsList.Single(win => win.symbolType == OddsData.SYMBOLS.NORMAL_5);
			Assert.Equal((6, 3L * 10 * 6), (fives.winningSymbols.Count, fives.winAmount));
			// NORMAL_1 on reels 1-3 through the wild: 1 x 1 x 1 way at 1 x.
			Assert.Equal(10, result.lineWinsList.Single(win => win.symbolType == OddsData.SYMBOLS.NORMAL_1).winAmount);
			// NORMAL_2 reaches only two reels; NORMAL_3 and NORMAL_4 are not on reel 1.
			Assert.Equal(2, result.lineWinsList.Count);
			Assert.Equal(result.lineWinsList.Sum(win => win.winAmount), result.winAmount);
		}

		[Fact]
		public void ScattersGiveFreeSpinsAndRetriggerInFreeSpins()
		{
			SpinResult result = Calculate(Grid(line, "SCATTER NORMAL_2 SCATTER NORMAL_4 SCATTER", "NORMAL_1 NORMAL_3 NORMAL_6 NORMAL_2 NORMAL_7", Bottom));
			Assert.True(result.hasScatter);
			Assert.Equal(10, result.freeSpins);
			Assert.Equal(OddsData.SYMBOLS.SCATTER, result.specialWins.Single().symbolType);

			// Two scatters give nothing; two on one reel count once (one special symbol per reel).
			Assert.False(Calculate(Grid(line, "SCATTER NORMAL_2 NORMAL_3 NORMAL_4 SCATTER", "NORMAL_1 NORMAL_3 NORMAL_6 NORMAL_2 NORMAL_7", Bottom)).hasScatter);
			Assert.False(Calculate(Grid(line, "SCATTER NORMAL_2 NORMAL_3 NORMAL_4 SCATTER", "SCATTER NORMAL_3 NORMAL_6 NORMAL_2 NORMAL_7", Bottom)).hasScatter);

			// In free spins the machine's retrigger amount (5) applies.
			SpinResultsCalcualtor calculator = Calculator(line);
			calculator.setPayTable(new PayTable(line, true));
			result = calculator.calculate(Grid(line, "SCATTER NORMAL_2 SCATTER NORMAL_4 SCATTER", "NORMAL_1 NORMAL_3 NORMAL_6 NORMAL_2 NORMAL_7", Bottom), 10, 20, 0, line.data.winThresholdConfiguration, null, SackWinType.NONE);
			Assert.Equal(5, result.freeSpins);
		}

		[Fact]
		public void BonusSymbolsTriggerTheBonusAndItsPaidScoreIsRatedAgain()
		{
			UnityEngine.Random.InitState(3);
			SpinResultsCalcualtor calculator = Calculator(line);
			SpinResult result = calculator.calculate(Grid(line, "BONUS NORMAL_2 BONUS NORMAL_4 BONUS", "NORMAL_1 BONUS NORMAL_6 NORMAL_2 NORMAL_7", Bottom),
				10, 20, 0, line.data.winThresholdConfiguration, null, SackWinType.NONE);
			Assert.True(result.hasBonus);
			BonusResult bonus = result.bonusResult;
			Assert.InRange(bonus.bonusScore, 75, 625);
			Assert.Equal(0, (bonus.bonusScore - 75) % line.LOWEST_BONUS_DENOMINATION);
			Assert.Equal(0, result.winAmount);

			calculator.AddBonusScoreToWinResult(300, result, line.data.winThresholdConfiguration);
			Assert.Equal(BIG_WIN_TYPE.ULTRA_WIN, result.bigWinType); // rated again: 300 x 10 x 2 is 30 x the total bet
			Assert.False(Calculate(Grid(line, "BONUS NORMAL_2 NORMAL_3 NORMAL_4 BONUS", "NORMAL_1 NORMAL_3 NORMAL_6 NORMAL_2 NORMAL_7", Bottom)).hasBonus);
		}

		[Fact]
		public void ThreeJackpotSymbolsWinTheJackpotAtAnEligibleBet()
		{
			ResultSet grid = Grid(line, "JACKPOT NORMAL_2 JACKPOT NORMAL_4 JACKPOT", "NORMAL_1 NORMAL_3 NORMAL_6 NORMAL_2 NORMAL_7", Bottom);
			SpinResult result = Calculate(grid, jackpot: new Jackpot(100000, 10, 1));
			Assert.True(result.hasJackpot);
			Assert.Equal((100000L, 100000L, eJackpotType.REGULAR), (result.jackpotWin, result.winAmount, result.jackpotType));
			Assert.Equal(BIG_WIN_TYPE.ULTRA_WIN, result.bigWinType);

			Assert.False(Calculate(grid, jackpot: new Jackpot(100000, 10, 20)).hasJackpot);
			Assert.False(Calculate(Grid(line, "JACKPOT NORMAL_2 NORMAL_3 NORMAL_4 JACKPOT", "NORMAL_1 NORMAL_3 NORMAL_6 NORMAL_2 NORMAL_7", Bottom), jackpot: new Jackpot(100000, 10, 1)).hasJackpot);
		}

		[Fact]
		public void BigWinsAreRatedByTheWinOverTheTotalBetWithTax()
		{
			SpinResultsCalcualtor calculator = Calculator(line);
			WinThresholdConfiguration thresholds = line.data.winThresholdConfiguration;
			BIG_WIN_TYPE Rate(long win, double tax = 0)
			{
				SpinResult result = new SpinResult(null) { winAmount = win };
				calculator.setBigWinTypeInSpinResult(10, tax, 20, result, thresholds);
				return result.bigWinType;
			}
			// Coins: big at 8, mega at 16, ultra at 24 times the total bet (200).
			Assert.Equal(new[] { BIG_WIN_TYPE.NONE, BIG_WIN_TYPE.BIG_WIN, BIG_WIN_TYPE.MEGA_WIN, BIG_WIN_TYPE.ULTRA_WIN },
				new[] { Rate(1599), Rate(1600), Rate(3200), Rate(4800) });
			// A feature tax of 0.5 makes the total bet 300: 4800 is 16 x.
			Assert.Equal(BIG_WIN_TYPE.MEGA_WIN, Rate(4800, 0.5));

			// With the threshold configuration line wins rate at 10 / 15 / 25 times: 150 on a total bet of 10 is mega, not big.
			ResultSet fifteenTimes = Grid(line, Top, "NORMAL_5 NORMAL_5 NORMAL_5 NORMAL_1 NORMAL_2", Bottom);
			Assert.Equal(BIG_WIN_TYPE.BIG_WIN, Calculate(fifteenTimes, lines: 1).bigWinType);
			thresholds.shouldUseThresholdConfiguration = true;
			Assert.Equal(BIG_WIN_TYPE.MEGA_WIN, Calculate(fifteenTimes, lines: 1).bigWinType);
		}

		[Fact]
		public void TheSeededDrawFollowsTheMachinesOdds()
		{
			var odds = new OddService(line).getCurrentOdds(new SpinCounters(), false).Odds;
			var generator = new SymbolsGenerator(line);
			UnityEngine.Random.InitState(7);
			var drawn = new List<string[][]>();
			for (int i = 0; i < 4000; i++)
				drawn.Add(generator.generate(5, 3, odds));
			var cells = drawn.SelectMany(grid => grid.SelectMany(reel => reel)).ToList();
			double Share(string item) => cells.Count(cell => cell == item) / (double)cells.Count;

			// The shipped odds of reel 1 total 175: NORMAL_1 30, NORMAL_8 8, WILD 4; symbols with odds 0 never come.
			Assert.InRange(Share("NORMAL_1"), 30 / 175.0 - 0.01, 30 / 175.0 + 0.01);
			Assert.InRange(Share("NORMAL_8"), 8 / 175.0 - 0.005, 8 / 175.0 + 0.005);
			Assert.InRange(Share("WILD"), 4 / 175.0 - 0.005, 4 / 175.0 + 0.005);
			Assert.Equal(0, Share("NORMAL_9"));
			// At most one of each special symbol per reel.
			Assert.All(drawn.SelectMany(grid => grid), reel => Assert.True(reel.Count(cell => cell == "SCATTER") <= 1 && reel.Count(cell => cell == "BONUS") <= 1));

			UnityEngine.Random.InitState(7);
			Assert.Equal(drawn[0].SelectMany(reel => reel), generator.generate(5, 3, odds).SelectMany(reel => reel));

			// Constant reels that keep one VARIABLE item through the free spins (wild lion's strips, by its tag): a generator
			// whose first draw is a free spin fills them too.
			line.MACHINE_TAG = "wildlionslots";
			var constantReels = new SymbolsGeneratorConstReel(line);
			var items = new List<string>();
			for (int i = 0; i < 10; i++)
			{
				constantReels.setIsFreeSpin(true); // as the spin service sets it before each draw
				items.AddRange(constantReels.generate(5, 3, odds).SelectMany(reel => reel));
			}
			Assert.All(items, item => Assert.Matches("^(NORMAL_[1-8]|WILD_DIAMOND|SCATTER)$", item)); // no VARIABLE cell left empty
		}
	}
}
