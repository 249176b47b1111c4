/*
 * Drives whole spins through the spin services against a local game server that records each
 * request, checking the player's balance and score, payouts, follow-up spins and the reports sent.
 * Each test builds its service through Service, which sets the player's balance, seeds the jackpot
 * and picks the service class by machine type. It then seeds UnityEngine.Random so the draws
 * repeat run to run. The constructor points GAME_SERVER_URL at the test server, and Dispose
 * restores the saved value, so that variable is process-wide state each test sets and undoes.
 * Server requests finish over later engine frames, so checks on them wait in RunUntil.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using StandIns;
using UnityEngine;
using Xunit;
using static MelriRia.Tests.MachineFixture;

namespace MelriRia.Tests
{
	// Spins through the spin services built as Machine.Start builds them, on shipped machines' settings,
	// with the game server's stand-in answering the code's requests.
	public class SpinServiceTests : EngineTest
	{
		const string LineMachine = "arabianpandaslots";
		readonly GameServer server = GameServer.Start();
		/// <summary>
		/// Read while the fields initialise, before the constructor overwrites the variable, so
		/// Dispose can put back whatever was set before the test.
		/// </summary>
		readonly string serverSetting = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		Player player;

		public SpinServiceTests()
		{
			// Every service built in this test reads this URL, so its reports and odds polls reach
			// the server started above.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		}

		/// <summary>
		/// The variable is restored before the server stops, and the base cleanup runs last.
		/// </summary>
		public override void Dispose()
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverSetting);
			server.Dispose();
			base.Dispose();
		}

		// Machine.Start: the machine's data with its jackpot seeded, the service for its type, the player.
		ISpinService Service(MachineSettings settings, long balance = 1000000)
		{
			player = Player(1000);
			// Adding the difference sets the balance to exactly the requested amount whatever the
			// new player starts with: a player at 5000 with the default 1000000 gets 995000 added.
			player.addBalance(balance - player.getBalance());
			var machineData = new MachineData(settings.MACHINE_TAG);
			// A jackpot already stored for the machine is kept; only an unset one on a jackpot
			// machine gets the configured initial amount, which the jackpot test expects as its
			// win.
			if (!machineData.hasJackpotBeenSet() && settings.JACKPOT_CONFIGURATION.hasJackpot)
				machineData.Jackpot = settings.JACKPOT_CONFIGURATION.initialJackpot;
			// CASCADE and COMPOSITE machines get their own services; every other type falls
			// through to the plain SpinService.
			ISpinService service = settings.MACHINE_TYPE == MachineType.CASCADE ? new CascadingSpinService(settings, machineData)
				: settings.MACHINE_TYPE == MachineType.COMPOSITE ? new CompositeSpinService(settings, machineData)
				: (ISpinService)new SpinService(settings, machineData);
			// Spins charge and pay this player, so this must happen before the first spin.
			service.setPlayer(player);
			return service;
		}

		static void SetOdds(SymbolOddsTableData table, OddsData.SYMBOLS symbol, int odds)
		{
			// All six odds entries get the same weight, so it holds whichever entry the draw
			// reads; Single throws if the symbol has no row, or more than one, in the table.
			table.table.Single(row => row.symbol == symbol).odds = Enumerable.Repeat(odds, 6).ToArray();
		}

		// Runs frames until the condition holds, giving the loopback server real time to answer.
		static bool RunUntil(Func<bool> condition)
		{
			var clock = Stopwatch.StartNew();
			while (clock.Elapsed < TimeSpan.FromSeconds(20))
			{
				// Runs up to one engine frame toward the condition, then sleeps 5 ms so the
				// server's own thread can answer.
				if (EngineLoop.RunUntil(condition, 1)) return true;
				Thread.Sleep(5);
			}
			// After 20 seconds the condition is checked once more and its result returned, so a
			// report that never arrives fails the assertion instead of hanging the test.
			return condition();
		}

		/// <summary>
		/// The latest SPIN event with that spin tag, or null; callers read it with ?. so a missing
		/// report counts as not yet arrived.
		/// </summary>
		ReceivedRequest SpinReport(string spinTag) => server.Events.LastOrDefault(e => e["event_tag"] == "SPIN" && e["spin_tag"] == spinTag);

		/// <summary>
		/// Expected line pay: the symbol's pay-table entry for its run length, times the bet per
		/// line; four NORMAL_8 at 100 x pay 1000 on a bet of 10.
		/// </summary>
		static long Pays(MachineSettings settings, WinningSymbolsCombination win, long bet) =>
			settings.payTableData.data.Single(row => row.symbolIdentifier == win.symbolType).pay[win.winningSymbols.Count - 1] * bet;

		[Fact]
		public void ALineMachineSpinChargesTheTaxedBetPaysItsLinesMovesTheScoreAndIsReported()
		{
			MachineSettings settings = Settings(LineMachine);
			// A tax of 0.1 raises the charge on 20 lines at 10 from 200 to 220, while the score
			// grows by the untaxed 200.
			settings.data.featureTaxPercentage = 0.1;
			ISpinService service = Service(settings);
			UnityEngine.Random.InitState(11);

			SpinResult result = null;
			// Spins until one has a line win, at most 50, checking the charge and score on every
			// spin along the way.
			for (int spin = 0; spin < 50 && (result == null || result.lineWinsList.Count == 0); spin++)
			{
				long before = player.getBalance(), score = player.getScore();
				result = (SpinResult)service.spin(10, 20, new SpinOptions());
				Assert.Equal(before - 220 + result.winAmount, player.getBalance());
				Assert.Equal(score + 200, player.getScore());
				Assert.Equal(200, result.score);
			}
			Assert.NotEmpty(result.lineWinsList);
			Assert.All(result.lineWinsList, win => Assert.Equal(Pays(settings, win, 10), win.winAmount));
			Assert.Equal(result.lineWinsList.Sum(win => win.winAmount), result.winAmount);
			Assert.Equal(result.winAmount, service.LastWinAmount);
			// Symbols come from the machine's odds table: none it gives no odds.
			var drawable = settings.symbolOddsTable.table.Where(row => row.odds[0] > 0).Select(row => row.symbol.ToString()).ToList();
			Assert.All(result.resultSet.actualSymbols.SelectMany(reel => reel), cell => Assert.Contains(cell.itemIdentifier, drawable));
			// The first level needs 200 points: the first spin's score reached it.
			Assert.True(LevelComponent.shouldLevelUp(player));
			Assert.True(result.hasLevelUp);
			Assert.Equal(LevelComponent.getLevelUpBonus(1), result.levelUpAmount);

			// The report carries the spin's win, the untaxed total bet and the machine's local
			// odds id.
			Assert.True(RunUntil(() => SpinReport("spin")?["win_amount"] == result.winAmount.ToString()));
			Assert.Equal("200", SpinReport("spin")["total_bet"]);
			Assert.Equal(LineMachine + "_local", SpinReport("spin")["odds_id"]);
		}

		[Fact]
		public void AScatterWinGivesFreeSpinsThatCostNothingAndCountDown()
		{
			MachineSettings settings = Settings(LineMachine);
			// A SCATTER weight of 1000 makes the paid spin all but sure to land scatters; the
			// free-spin table, taken from a second load of the settings, gets SCATTER 0 so no free
			// spin can retrigger and the countdown stays exact.
			SetOdds(settings.symbolOddsTable, OddsData.SYMBOLS.SCATTER, 1000);
			settings.freeSpinSymbolOddsTable = Settings(LineMachine).symbolOddsTable; // free spins on the plain odds
			settings.freeSpinSymbolOddsTable.useSymbolOddsTable = true;
			SetOdds(settings.freeSpinSymbolOddsTable, OddsData.SYMBOLS.SCATTER, 0);
			ISpinService service = Service(settings);
			UnityEngine.Random.InitState(5);

			long before = player.getBalance();
			SpinResult paid = (SpinResult)service.spin(10, 20, new SpinOptions());
			Assert.True(paid.hasScatter);
			int scatters = paid.specialWins.Single(win => win.symbolType == OddsData.SYMBOLS.SCATTER).winningSymbols.Count;
			// Indexed by scatter count minus one: three give 10, four 15, five 20, and fewer give
			// none.
			Assert.Equal(new[] { 0, 0, 10, 15, 20 }[scatters - 1], paid.freeSpins);
			Assert.Equal(before - 200 + paid.winAmount, player.getBalance());
			Assert.Equal(paid.freeSpins, service.getCurrentFreeSpins());
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN, service.hasFollowUpSpin());
			Assert.True(service.isFollowUpSpinScatter());

			long won = paid.winAmount;
			// After each free spin the count left must equal the loop counter, ending at 0.
			for (int left = paid.freeSpins - 1; left >= 0; left--)
			{
				before = player.getBalance();
				// Follow-up spins are called without SpinOptions, as the tests do for every free
				// spin and cascade step.
				SpinResult free = (SpinResult)service.spin(10, 20);
				Assert.True(free.isFreeSpin);
				Assert.False(free.hasScatter);
				// A free spin charges nothing: the balance grows only by its win.
				Assert.Equal(before + free.winAmount, player.getBalance());
				Assert.Equal(left, service.getCurrentFreeSpins());
				won += free.winAmount;
			}
			// The service's last win covers the scatter spin and all its free spins.
			Assert.Equal(won, service.LastWinAmount);
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());
			before = player.getBalance();
			SpinResult next = (SpinResult)service.spin(10, 20, new SpinOptions());
			Assert.False(next.isFreeSpin);
			// Once the free spins are used up, the next spin is charged the full 200 again.
			Assert.Equal(before - 200 + next.winAmount, player.getBalance());
		}

		[Fact]
		public void ABonusTriggerWaitsForItsScoreWhichPaysCoinsOnce()
		{
			MachineSettings settings = Settings(LineMachine);
			// A BONUS weight of 1000 makes the first spin land enough bonus symbols to trigger.
			SetOdds(settings.symbolOddsTable, OddsData.SYMBOLS.BONUS, 1000);
			ISpinService service = Service(settings);
			UnityEngine.Random.InitState(2);

			SpinResult result = (SpinResult)service.spin(10, 20, new SpinOptions());
			Assert.True(result.hasBonus);
			Assert.Same(result.bonusResult, result.resultSet.BonusResult);
			int symbols = result.specialWins.Single(win => win.symbolType == OddsData.SYMBOLS.BONUS).winningSymbols.Count;
			// Three bonus symbols give multiplier 1, four give 2 and five give 3.
			Assert.Equal(new[] { 0, 0, 1, 2, 3 }[symbols - 1], result.bonusResult.bonusMultiplier);

			long before = player.getBalance(), lineWin = result.winAmount;
			service.addBonusToSpinResult(300);
			// The bonus pays score times the bet per line times the multiplier: with multiplier 2,
			// 300 x 10 x 2 = 6000.
			long bonusWin = 300L * 10 * result.bonusResult.bonusMultiplier;
			Assert.Equal(bonusWin, result.bonusResult.bonusWin);
			Assert.Equal(before + bonusWin, player.getBalance());
			Assert.Equal(lineWin + bonusWin, result.winAmount);
			Assert.Equal(lineWin + bonusWin, service.LastWinAmount);
			// The spin ends, and is reported once, when the bonus has been played.
			Assert.True(RunUntil(() => SpinReport("spin")?["win_amount"] == (lineWin + bonusWin).ToString()));
			// Only one SPIN report is sent, and it carries the bonus too, so the report waited for
			// the score.
			Assert.Single(server.Events, e => e["event_tag"] == "SPIN");

			// A second score is refused.
			service.addBonusToSpinResult(300);
			// The second score is refused: the balance still shows only the first bonus.
			Assert.Equal(before + bonusWin, player.getBalance());
			Assert.Contains(LogManager.sharedManager.getRecentLogs(), log => log.message.Contains("addBonusToSpinResult when bonus shouldnt have been displayed"));
		}

		[Fact]
		public void JackpotMysteryBoxAndFlyingSackPayAsTheSettingsEnableThem()
		{
			MachineSettings settings = Settings(LineMachine);
			SetOdds(settings.symbolOddsTable, OddsData.SYMBOLS.JACKPOT, 1000);
			SetOdds(settings.symbolOddsTable, OddsData.SYMBOLS.MYSTERY_BOX, 1000);
			// Adds a pay row for MYSTERY_BOX of 5, 10 and 20 times the bet for three, four and
			// five symbols, since the settings have none.
			settings.payTableData.data = settings.payTableData.data.Append(new SymbolPayData(OddsData.SYMBOLS.MYSTERY_BOX, new[] { 0, 0, 5, 10, 20, 0 }, PayTableValue.PayTableValueType.BET_MULTIPLIER)).ToArray();
			settings.data.enableFlyingSack = true;
			// Odds 1 with no spins between makes the first spin offer a sack.
			settings.data.flyingSackOdds._DEFAULT_ODDS_FLYING_SACK = 1;
			settings.data.flyingSackOdds._DEFAULT_SPINS_BETWEEEN_FLYING_SACK = 0;
			ISpinService service = Service(settings);
			UnityEngine.Random.InitState(4);

			long before = player.getBalance();
			SpinResult result = (SpinResult)service.spin(10, 20, new SpinOptions());
			Assert.True(result.hasJackpot);
			// The win is the initial jackpot Service seeded into the machine data.
			Assert.Equal(settings.JACKPOT_CONFIGURATION.initialJackpot, result.jackpotWin);
			Assert.True(result.hasMysteryBox);
			Assert.Equal(Pays(settings, result.specialWins.Single(win => win.symbolType == OddsData.SYMBOLS.MYSTERY_BOX), 10), result.mysteryBoxWin);
			// The spin's win adds the jackpot, the mystery box and every line win.
			Assert.Equal(result.jackpotWin + result.mysteryBoxWin + result.lineWinsList.Sum(win => win.winAmount), result.winAmount);
			Assert.Equal(BIG_WIN_TYPE.ULTRA_WIN, result.bigWinType);
			Assert.Equal(before - 200 + result.winAmount, player.getBalance());

			// The sack offered is paid when caught, once.
			Assert.Equal(SackWinType.SMALL, result.sackWinType);
			before = player.getBalance();
			long spinWin = result.winAmount;
			service.addFlyingSackToSpinResult(true, 5000);
			// Catching the sack pays 5000 at once and adds it to the spin's win.
			Assert.Equal((before + 5000, 5000L, spinWin + 5000), (player.getBalance(), result.flyingSackWinAmount, result.winAmount));
			Assert.Equal(SackWinType.NONE, result.sackWinType);
			Assert.True(RunUntil(() => SpinReport("spin")?["win_amount"] == (spinWin + 5000).ToString()));
			// The single SPIN report carries the sack, so it was held until the sack was settled.
			Assert.Single(server.Events, e => e["event_tag"] == "SPIN");
			service.addFlyingSackToSpinResult(true, 5000);
			// A second catch pays nothing and is logged.
			Assert.Equal(before + 5000, player.getBalance());
			Assert.Contains(LogManager.sharedManager.getRecentLogs(), log => log.message.Contains("addFlyingSackToSpinResult when flying sack shouldnt have been displayed"));
		}

		[Fact]
		public void ACascadingSpinCollapsesItsWinsAndRefillsUntilNoneIsLeftPayingEachStep()
		{
			MachineSettings settings = Settings("retrobonanzaslots");
			ISpinService service = Service(settings);
			UnityEngine.Random.InitState(5);

			// Tries up to 50 chains; each starts with a paid spin and continues with follow-up
			// steps while a step has a cascade.
			for (int attempt = 0; attempt < 50; attempt++)
			{
				long before = player.getBalance();
				var steps = new List<CascadingSpinResult> { (CascadingSpinResult)service.spin(10, 25, new SpinOptions()) };
				while (steps.Last().hasCascade)
					steps.Add((CascadingSpinResult)service.spin(10, 25));
				// Chains shorter than three steps, or with a bonus or scatter, are finished first:
				// the bonus gets score 75 and follow-up spins run until none is left, so the next
				// attempt starts from a plain paid spin.
				if (steps.Count < 3 || steps.Any(step => step.hasBonus || step.hasScatter))
				{
					if (steps.Any(step => step.hasBonus)) service.addBonusToSpinResult(75);
					while (service.hasFollowUpSpin() != FOLLOW_UP_SPIN_TYPE.NONE) service.spin(10, 25);
					continue;
				}
				// Every step but the last had wins and paid them; the last has none, ends the chain and holds its total.
				Assert.All(steps.Take(steps.Count - 1), step => Assert.NotEmpty(step.lineWinsList));
				CascadingSpinResult last = steps.Last();
				Assert.True(last.isLastInSequence);
				Assert.Empty(last.lineWinsList);
				// The last step holds the sum of the earlier steps' wins as the chain's total.
				Assert.Equal(steps.Take(steps.Count - 1).Sum(step => step.winAmount), last.winAmount);
				// The whole chain is charged once: 25 lines at 10 make 250.
				Assert.Equal(before - 250 + last.winAmount, player.getBalance());
				Assert.Equal(last.winAmount, service.LastWinAmount);
				Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());
				// Gravity: the symbols outside a step's wins fall to the bottom of their reel in the next step.
				for (int i = 0; i + 1 < steps.Count; i++)
				{
					// Winning cells are held as (reel, row) vectors, as the results store them.
					var won = steps[i].lineWinsList.SelectMany(win => win.winningSymbols).ToHashSet();
					for (int reel = 0; reel < 5; reel++)
					{
						var kept = Enumerable.Range(0, 3).Where(row => !won.Contains(new Vector2(reel, row))).Select(row => steps[i].resultSet.actualSymbols[reel][row].itemIdentifier).ToList();
						// The kept symbols sit at the bottom of the reel in their old order: if
						// rows 0 and 2 won, row 1's symbol moves to row 2 and two new symbols fill
						// the rows above.
						Assert.Equal(kept, steps[i + 1].resultSet.actualSymbols[reel].Skip(3 - kept.Count).Select(cell => cell.itemIdentifier));
					}
				}
				Assert.True(RunUntil(() => SpinReport("spin")?["win_amount"] == last.winAmount.ToString()));
				return;
			}
			Assert.Fail("no cascade of three steps in 50 spins");
		}

		[Fact]
		public void AFlyingSackCaughtOnACascadeStepIsPaidInTheChainsWinAndTheChainEndsOnce()
		{
			MachineSettings settings = Settings("retrobonanzaslots");
			settings.data.enableFlyingSack = true;
			settings.data.flyingSackOdds._DEFAULT_ODDS_FLYING_SACK = 1;
			settings.data.flyingSackOdds._DEFAULT_SPINS_BETWEEEN_FLYING_SACK = 0;
			ISpinService service = Service(settings);
			UnityEngine.Random.InitState(5);
			// Sacks are missed on the way (the chain goes on either way); the caught one is on a free spin's first step.
			Func<bool, List<CascadingSpinResult>> chain = catchOnCascade =>
			{
				var steps = new List<CascadingSpinResult> { (CascadingSpinResult)service.spin(10, 25, new SpinOptions()) };
				// A sack is caught only when asked and the first step goes on to cascade;
				// otherwise it is missed.
				if (steps[0].sackWinType != SackWinType.NONE) service.addFlyingSackToSpinResult(catchOnCascade && steps[0].hasCascade, 5000);
				while (steps.Last().hasCascade)
					steps.Add((CascadingSpinResult)service.spin(10, 25));
				if (steps.Any(step => step.hasBonus)) service.addBonusToSpinResult(75);
				return steps;
			};
			// The first chain misses its sacks, and the 50 free spins added after it make the
			// following chains free.
			chain(false);
			service.addFreeSpinsToSpinResult(50); // as the machine's scatter screen adds them

			for (int attempt = 0; attempt < 50; attempt++)
			{
				// Waits until no server request object is left, so the report count taken next is
				// settled.
				Assert.True(RunUntil(() => GameObject.Find("ServerRequest") == null));
				int reports = server.Events.Count(e => e["event_tag"] == "SPIN");
				long before = service.LastWinAmount;
				var steps = chain(true);
				// Only a chain whose first step cascaded and paid a sack, with no bonus, is
				// checked; others are skipped.
				if (!steps[0].hasCascade || steps[0].flyingSackWinAmount == 0 || steps.Any(step => step.hasBonus)) continue;
				CascadingSpinResult last = steps.Last();
				Assert.True(last.isFreeSpin);
				Assert.Equal(before + last.winAmount, service.LastWinAmount); // the chain's win holds the sack: added once
				Assert.True(RunUntil(() => SpinReport("spin")?["win_amount"] == last.winAmount.ToString() && GameObject.Find("ServerRequest") == null));
				// The chain sends exactly one new SPIN report.
				Assert.Equal(reports + 1, server.Events.Count(e => e["event_tag"] == "SPIN"));
				return;
			}
			Assert.Fail("no free cascade with a sack in 50 spins");
		}

		[Fact]
		public void ACompositeSpinRunsItsActiveTablesAndChargesAndPaysOnce()
		{
			MachineSettings settings = Settings("robinsonslots");
			var service = (CompositeSpinService)Service(settings);
			UnityEngine.Random.InitState(8);

			CompositeSpinResult result = null;
			for (int spin = 0; spin < 100 && (result == null || result.winAmount == 0); spin++)
			{
				long before = player.getBalance(), score = player.getScore();
				// Five lines at 10 make a total bet of 50, charged and scored once per composite
				// spin.
				result = (CompositeSpinResult)service.spin(10, 5, new SpinOptions());
				// Without a composite side experience only table 0 plays: 5 lines at 10.
				Assert.Equal(new[] { 0 }, result.serviceToResultDict.Keys);
				Assert.Equal(50, result.getTotalBet());
				Assert.Equal(before - 50 + result.winAmount, player.getBalance());
				Assert.Equal(score + 50, player.getScore());
			}
			ISpinResult table = result.getResultForID(0);
			// Table 0's grid has three reels.
			Assert.Equal(3, table.resultSet.actualSymbols.Length);
			Assert.Equal(table.winAmount, result.winAmount);
			Assert.True(table.winAmount > 0);
			Assert.All(table.lineWinsList, win => Assert.Equal(Pays(settings.MACHINE_SETTINGS_LIST[0], win, 10), win.winAmount));
			// This win on table 0 rates as no big win.
			Assert.Equal(BIG_WIN_TYPE.NONE, table.bigWinType);
			Assert.True(RunUntil(() => SpinReport("spin")?["win_amount"] == result.winAmount.ToString()));

			// A table's own respin is the composite's next spin: free, and no composite free spin to use up.
			MachineSettings respins = Settings("robinsonslots");
			var tableExperiences = respins.MACHINE_SETTINGS_LIST[0].data.sideExperiencesConfiguration;
			tableExperiences.hasRespinSideExperience = true;
			// Trigger odds of 1 and one symbol config with one reward of 1 make the first spin
			// start a respin on table 0.
			tableExperiences.respinSideExperienceConfiguration.odds = 1;
			tableExperiences.respinSideExperienceConfiguration.symbolConfigs = new[] { new RespinSymbolConfiguration { weight = 1, respinSymbol = "NORMAL_1",
				respinsRewards = new[] { new WeightedValue { value = 1, weight = 1 } } } };
			// Built directly on the new settings, reusing the player Service set up earlier.
			service = new CompositeSpinService(respins, new MachineData(respins.MACHINE_TAG));
			service.setPlayer(player);
			service.spin(10, 5, new SpinOptions());
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN, service.hasFollowUpSpin());
			long balance = player.getBalance();
			// The respin is the composite's next spin and is free.
			result = (CompositeSpinResult)service.spin(10, 5, new SpinOptions());
			Assert.True(result.isFreeSpin);
			Assert.Equal(balance + result.winAmount, player.getBalance());
			Assert.Equal(0, service.getCurrentFreeSpins());
			Assert.Equal(FOLLOW_UP_SPIN_TYPE.NONE, service.hasFollowUpSpin());
		}

		[Fact]
		public void GambleTakesTheStakeAndPaysThePayoutOverTheOddsWithThatChance()
		{
			ISpinService service = Service(Settings(LineMachine));
			UnityEngine.Random.InitState(9);
			long before = player.getBalance(), won = 0;
			int wins = 0;
			for (int i = 0; i < 1000; i++)
			{
				// Each gamble stakes 100 at a chance of 0.25.
				IGambleResult result = service.gamble(0.25f, 100);
				Assert.Contains(result.winAmount, new[] { 0L, 388L }); // the constant payout 0.97 over the odds: 3.88 x the stake
				won += result.winAmount;
				wins += result.winAmount > 0 ? 1 : 0;
			}
			// About 250 of 1000 gambles should win; 200 to 300 allows for the seeded draws.
			Assert.InRange(wins, 200, 300);
			// Each gamble took its stake of 100 and paid its win, if any.
			Assert.Equal(before - 100 * 1000 + won, player.getBalance());
			Assert.True(RunUntil(() => SpinReport("gamble") != null));
			Assert.Equal("100", SpinReport("gamble")["total_bet"]);
		}

		[Fact]
		public void ServerOddsArePolledEveryEighthSpinAndReplaceTheMachinesOdds()
		{
			// The odds reply carries id server-7 and a single reel holding only NORMAL_8.
			server.SetReply("getodds", "{\"success\":true,\"odds_id\":\"server-7\",\"odds\":[{\"identifier\":\"default\",\"reels\":[{\"NORMAL_8\":1}]}]}");
			ISpinService service = Service(Settings(LineMachine));
			UnityEngine.Random.InitState(1);

			// Seven spins send no odds poll.
			for (int spin = 1; spin <= 7; spin++)
				service.spin(1, 20, new SpinOptions());
			Assert.True(RunUntil(() => GameObject.Find("ServerRequest") == null)); // the spins' reports are done
			Assert.Empty(server.Received("getodds"));

			// The eighth spin sends the first poll, with the machine tag and the line count.
			service.spin(1, 20, new SpinOptions());
			Assert.True(RunUntil(() => server.Received("getodds").Count == 1 && GameObject.Find("ServerRequest") == null));
			ReceivedRequest poll = server.Received("getodds").Single();
			Assert.Equal((LineMachine, "20"), (poll["machine"], poll["lines"]));
			ISpinResult result = service.spin(1, 20, new SpinOptions());
			Assert.Equal("server-7", result.odds_id);
			// The spin after the poll draws on the server's odds: every cell is NORMAL_8.
			Assert.All(result.resultSet.actualSymbols.SelectMany(reel => reel), cell => Assert.Equal("NORMAL_8", cell.itemIdentifier));
		}

		[Fact]
		public void AFailedOddsPollIsLoggedAndTheMachinesOwnOddsStay()
		{
			ISpinService service = Service(Settings(LineMachine));
			// Stopping the server before the eighth spin makes its odds poll fail.
			server.Dispose();
			UnityEngine.Random.InitState(1);
			for (int spin = 1; spin <= 8; spin++)
				service.spin(1, 20, new SpinOptions());
			Assert.True(RunUntil(() => LogManager.sharedManager.getRecentLogs().Any(log => log.message.StartsWith("Could not poll odds"))));
			// After the failure the spins keep the machine's local odds id.
			Assert.Equal(LineMachine + "_local", service.spin(1, 20, new SpinOptions()).odds_id);
		}
	}
}
