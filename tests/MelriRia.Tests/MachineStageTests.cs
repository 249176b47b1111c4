/*
 * Builds a fixed 3×3 spin result and checks how the machine stage's pieces react to data attached
 * to it, with no prefabs loaded. Spin makes a fresh result each call, Cell and Result attach
 * side-experience data to it, and Asked queries a director at every point where a win can be
 * shown. The Kinds table drives the first fact, and the later facts feed hand-picked spins through
 * directors that keep state between calls. Reels builds a bare reel system for the reel-bound
 * directors and the strip tests. The jackpot and composite rating facts stand on their own, using
 * settings objects and player preferences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static MelriRia.Tests.MachineFixture;

namespace MelriRia.Tests
{
	// The machine stage's logic that runs without prefabs: the side-experience directors SpinDirector
	// creates, strip population, jackpots and the composite big-win rating.
	public class MachineStageTests : EngineTest
	{
		/// <summary>
		/// Every call builds a new result, so data attached to one spin never leaks into the next.
		/// The first index of the array is the reel and the second is the row, as the reel-binding
		/// asserts further down confirm.
		/// </summary>
		static SpinResult Spin()
		{
			string[][] reels = { new[] { "NORMAL_1", "NORMAL_2", "NORMAL_3" }, new[] { "NORMAL_1", "WILD", "NORMAL_3" }, new[] { "NORMAL_4", "NORMAL_2", "NORMAL_3" } };
			// The ResultSet gets no source (null) and only the 3×3 dimensions;
			// setActualAndVisibleSymbols then fills both the actual and the visible grids from the
			// same arrays.
			ResultSet rs = new ResultSet(null, new MachineTableDimensions { numOfColumns = 3, numOfRows = 3 });
			rs.setActualAndVisibleSymbols(reels);
			return new SpinResult(rs);
		}

		/// <summary>
		/// Attaches data to the cell at reel 1, row 2, which Spin fills with NORMAL_3. This is why
		/// several Kinds entries name NORMAL_3 as their symbol.
		/// </summary>
		static void Cell(SpinResult s, ISideExperienceSymbolData data) { s.resultSet.actualSymbols[1][2].AddSideExperienceData(data); }
		/// <summary>
		/// Attaches data to the result as a whole rather than to one cell, for experiences whose
		/// data is not tied to a symbol.
		/// </summary>
		static void Result(SpinResult s, ISideExperienceResultData data) { s.resultSet.AddSideExperienceResultData(data); }

		// Every place SpinDirector asks a director for a win, named: "before" the lines, "after" them, or a position.
		static Dictionary<string, IWin> Asked(ISideExperienceDirector director, SpinResult s)
		{
			// The keys are "before" and "after" plus the enum member names, such as
			// "BEFORE_SCATTER_DISPLAY". A Kinds entry's place must use exactly one of these
			// spellings.
			var wins = new Dictionary<string, IWin> { ["before"] = director.getExperienceWinBeforeLineDisplay(s), ["after"] = director.getExperienceWinAfterLines(s) };
			foreach (SideExperienceWinPosition position in Enum.GetValues(typeof(SideExperienceWinPosition)))
				wins[position.ToString()] = director.getExperienceWinForPosition(s, position);
			// Null answers are dropped, so an empty dictionary means the director showed nothing
			// anywhere, and a single key means it showed exactly once.
			return wins.Where(w => w.Value != null).ToDictionary(w => w.Key, w => w.Value);
		}

		/// <summary>
		/// Each row holds a director factory, the data to attach, the single place its win should
		/// appear, its side win type and its expected amount. Factories are used because some
		/// directors remember what they have shown, and each query needs a new one. HotRoad appears
		/// twice because the position stored in its data picks the place. SecondStrike appears
		/// twice because hasScatter moves its win from spin end to before the scatter display.
		/// </summary>
		static readonly (Func<ISideExperienceDirector> director, Action<SpinResult> data, string at, SIDE_WIN_TYPE type, long amount)[] Kinds =
		{
			(() => new GenieSideExperienceDirector(), s => Cell(s, new GenieSideExperienceSymbolData("NORMAL_2", 2)), "before", SIDE_WIN_TYPE.GENIE_WIN, 0),
			(() => new AllwaysWildSideExperienceDirector(), s => Cell(s, new AllWaysWildSideExperienceSymbolData("NORMAL_3", 3, 1)), "before", SIDE_WIN_TYPE.ALLWAYS_WILD_WIN, 0),
			(() => new JumpingWildsSideExperienceDirector(), s => Cell(s, new JumpingWildsSideExperienceSymbolData()), "before", SIDE_WIN_TYPE.JUMPING_WILDS_WIN, 0),
			(() => new MatchAnySideExperienceDirector(), s => Cell(s, new MatchAnySideExperienceSymbolData(MatchAnySideExperienceSymbolData.matchExperienceType.REGULAR_WILD, true, "NORMAL_3", 3)), "before", SIDE_WIN_TYPE.MATCH_ANY_WIN, 0),
			(() => new WildLineWinMultiplierSideExperienceDirector(), s => Cell(s, new WildWinLineMultiplierSideExperienceSymbolData(2, "NORMAL_3")), "before", SIDE_WIN_TYPE.WILD_LINE_WIN_MULTIPLIER, 0),
			(() => new WildExpandedSideExperienceDirector(), s => { Result(s, new WildExpandedSideExperienceResultData()); Cell(s, new WildExpandedSideExperienceSymbolData("NORMAL_3", 3, false, 1)); }, "before", SIDE_WIN_TYPE.EXPANDED_WILDS_WIN, 0),
			(() => new ConsecutiveWinsSideExperienceDirector(), s => Result(s, new ConsecutiveWinsSideExperienceResultData(3, false)), "before", SIDE_WIN_TYPE.CONSECUTIVE_WINS_WIN, 0),
			(() => new SelectConstReelByItemSideExperienceDirector(), s => Result(s, new SelectConstReelByItemResultData { collectedThisSpin = 1 }), "before", SIDE_WIN_TYPE.SELECT_CONST_REEL, 0),
			(() => new PuzzleSideExperienceDirector(), s => { Cell(s, new PuzzleSideExperienceSymbolData("item_03", "atlas")); Result(s, new PuzzleSideExperienceResultData(1234)); }, "before", SIDE_WIN_TYPE.PUZZLE_WIN, 1234),
			(() => new AdditionalFreeSpinsSymbolDirector(), s => Cell(s, new AdditionalFreeSpinsSymbolDataSideExperience(2)), "after", SIDE_WIN_TYPE.ADDITIONAL_FREE_SPINS_FROM_SYMBOL_WIN, 0),
			(() => new CoinRainDirector(), s => Result(s, new CoinRainSideExperienceResultData(500)), "after", SIDE_WIN_TYPE.COIN_RAIN_WIN, 500),
			(() => new LuckyCallDirector(), s => Result(s, new LuckyCallData(700)), "after", SIDE_WIN_TYPE.LUCKY_CALL, 700),
			(() => new CluedoSideExperienceDirector(), s => Result(s, new CluedoSideExperienceResultData(true, true, 900, false)), "after", SIDE_WIN_TYPE.CLUEDU_WIN, 900),
			(() => new BunnyHopSideExperienceDirector(), s => Result(s, new BunnyHopSideExperienceResultData(0, new List<int> { 2 }, new List<eBunnyHopCellType> { eBunnyHopCellType.COIN }, 30, 0)), "after", SIDE_WIN_TYPE.BUNNY_HOP_WIN, 30),
			(() => new RewardFromSymbolSideExperienceDirector(), s => Result(s, new RewardFromSymbolSideExperienceResultData(null, 0, null, 1, 400)), "after", SIDE_WIN_TYPE.REWARD_FROM_SYMBOL_WIN, 400),
			(() => new FreeSpinNumberGeneratorDirector(), s => Result(s, new FreeSpinNumberGeneratorResultData(5, new[] { 1, 2 })), "BEFORE_SCATTER_DISPLAY", SIDE_WIN_TYPE.FREE_SPIN_NUMBER_GENERATOR, 0),
			(() => new RespinsLeftDirector(), s => Result(s, new RespinsLeftResultData(2, true)), "AT_SPIN_START", SIDE_WIN_TYPE.RESPIN_LEFT_WIN, 0),
			(() => new HotRoadExperienceDirector(), s => Result(s, new HotRoadExperienceResultData(5, 3, 10, SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY)), "BEFORE_SCATTER_DISPLAY", SIDE_WIN_TYPE.HOT_ROAD_WIN, 0),
			(() => new HotRoadExperienceDirector(), s => Result(s, new HotRoadExperienceResultData(0, 4, 10, SideExperienceWinPosition.AT_SPIN_START)), "AT_SPIN_START", SIDE_WIN_TYPE.HOT_ROAD_WIN, 0),
			(() => new SecondStrikeDirector(), s => Result(s, new SecondStrikeResultData(3, new[] { 1, 2 }, new SecondStrikeSymbolData[0])), "BEFORE_SPIN_END", SIDE_WIN_TYPE.SECOND_STRIKE_WIN, 0),
			(() => new SecondStrikeDirector(), s => { s.hasScatter = true; Result(s, new SecondStrikeResultData(3, new[] { 1, 2 }, new SecondStrikeSymbolData[0])); }, "BEFORE_SCATTER_DISPLAY", SIDE_WIN_TYPE.SECOND_STRIKE_WIN, 0),
		};

		[Fact]
		public void EachDirectorShowsItsExperiencesDataAsItsWinAtItsOwnPlaceOnly()
		{
			foreach (var kind in Kinds)
			{
				// This director instance is only used for its type name in failure messages.
				string name = kind.director().GetType().Name + " at " + kind.at;
				// A spin with no data must draw no win from the director at any place.
				Assert.True(Asked(kind.director(), Spin()).Count == 0, name + ": a win without data");
				SpinResult s = Spin();
				kind.data(s);
				var wins = Asked(kind.director(), s);
				// Comparing the keys to a one-element sequence rejects both a missing win and an
				// extra win shown at a second place.
				Assert.True(wins.Keys.SequenceEqual(new[] { kind.at }), name + ": asked at " + string.Join(",", wins.Keys));
				var win = (ISideExperienceWin)wins[kind.at];
				// Every kind reports WIN_TYPE.SIDE_EXPERIENCE. Display-only kinds pay 0, while
				// paying kinds pass their data's amount straight through, for example the puzzle's
				// 1234.
				Assert.True(win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && win.getSideWinType() == kind.type && win.getWinAmount() == kind.amount,
					name + ": " + win.getSideWinType() + " paying " + win.getWinAmount());
			}
		}

		[Fact]
		public void DirectorsPayOnlyWhatTheirDataEarnedAndShowRunsAndMilestonesOnce()
		{
			// Reward on trigger: a x3 win multiplier on a 40 spin win shows 120; the lines paid 40 already.
			SpinResult s = Spin();
			// The data carries the 120 total. The director pays 120 − 40 = 80 because the lines
			// already paid the 40.
			Result(s, new RewardOnTriggerSideExperienceResultData(false, new RewardOnTriggerSideExperience.RewardItem { type = RewardOnTriggerSideExperience.RewardType.WIN_MULTIPLIER, Value = 3 }, 120, new List<RewardOnTriggerSideExperienceSymbolData>()));
			Assert.Equal(80, new RewardOnTriggerSideExperienceDirector().getExperienceWinAfterLines(s).getWinAmount());
			s = Spin();
			// With the first flag set and no reward item, the director still returns a win, but it
			// pays 0.
			Result(s, new RewardOnTriggerSideExperienceResultData(true, null, 0, new List<RewardOnTriggerSideExperienceSymbolData>()));
			Assert.Equal(0, new RewardOnTriggerSideExperienceDirector().getExperienceWinAfterLines(s).getWinAmount());

			// A lost Cluedo game, a bunny that did not hop and a half-full side bar pay nothing; a full bar pays its reward.
			s = Spin();
			// The amount is 900, but the first flag is false, so the win pays 0.
			Result(s, new CluedoSideExperienceResultData(false, true, 900, false));
			Assert.Equal(0, new CluedoSideExperienceDirector().getExperienceWinAfterLines(s).getWinAmount());
			s = Spin();
			Result(s, new BunnyHopSideExperienceResultData(0, new List<int>(), new List<eBunnyHopCellType>(), 0, 0));
			// A hop with no cells and no amount gives no win at all (null), not a zero-paying one.
			Assert.Null(new BunnyHopSideExperienceDirector().getExperienceWinAfterLines(s));
			// Progress 0.5 pays 0, and progress 1 pays the data's 600 in full.
			foreach (var (progress, pays) in new[] { (0.5f, 0L), (1f, 600L) })
			{
				s = Spin();
				Result(s, new SymbolSideBarSideExperienceResultData(new SymbolSideExperienceData(600, progress, 5, 10, 12, "NORMAL_1", "NORMAL_2", 1)));
				Assert.Equal(pays, new SymbolSideBarSideExperienceDirector().getExperienceWinAfterLines(s).getWinAmount());
			}

			// Frenzy: the values before the lines; after the bonus only when its wheel won some.
			var frenzy = new FrenzyProgressiveValuesSideExperienceDirector();
			var values = new Dictionary<FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType, long> { [FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINOR] = 300 };
			s = Spin();
			Result(s, new FrenzyProgressiveValuesSideExperienceResultData(values, new List<FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType>(), 0));
			// The values show before the lines as a win paying 0.
			Assert.Equal(0, frenzy.getExperienceWinBeforeLineDisplay(s).getWinAmount());
			// With an empty won list and an amount of 0, there is no win after the bonus.
			Assert.Null(frenzy.getExperienceWinForPosition(s, SideExperienceWinPosition.AFTER_BONUS_DISPLAY));
			s = Spin();
			// Once MINOR is in the won list with 300, the after-bonus win pays 300.
			Result(s, new FrenzyProgressiveValuesSideExperienceResultData(values, new List<FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType> { FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINOR }, 300));
			Assert.Equal(300, frenzy.getExperienceWinForPosition(s, SideExperienceWinPosition.AFTER_BONUS_DISPLAY).getWinAmount());

			// Free spin summary: the trigger leaves 3, then three free spins win 10, 20 and 5; the summary comes once, at the last spin's end.
			var summary = new FreeSpinSummaryDirector();
			var shown = new List<IWin>();
			// The spins are: trigger (3 left, won 100), three free spins (won 10, 20, 5), then a
			// fifth spin with 0 left that won 7.
			foreach (var (left, won) in new[] { (3, 100L), (2, 10L), (1, 20L), (0, 5L), (0, 7L) })
			{
				s = Spin();
				s.freeSpins = left;
				s.winAmount = won;
				// The summary never appears after the lines or before the scatter display, on any
				// of the five spins.
				Assert.Null(summary.getExperienceWinAfterLines(s) ?? summary.getExperienceWinForPosition(s, SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY));
				shown.Add(summary.getExperienceWinForPosition(s, SideExperienceWinPosition.BEFORE_SPIN_END));
			}
			// Only the fourth spin, the last free spin, shows the summary. The fifth spin also has
			// 0 left but shows nothing, so freeSpins reaching 0 is not enough on its own.
			Assert.Equal(new[] { false, false, false, true, false }, shown.Select(w => w != null));
			var run = (FreeSpinSummaryWin)shown[3];
			// 35 = 10 + 20 + 5. The trigger's 100 and the later 7 are excluded, and the summary
			// itself pays 0.
			Assert.Equal((3, 35L, 0L), (run.freeSpinsPlayed, run.freeSpinsWinAmount, run.getWinAmount()));

			// Dragon chili: a scatter awarding one free spin enters free spins, a chili on that last spin leaves them,
			// so the next scatter enters again.
			var dragonChili = new DragonChiliDirector();
			var chiliShown = new List<IWin>();
			// Pairs are added per spin as (after scatter, before spin end), so indexes 0–1 are the
			// entering spin, 2–3 the chili spin and 4–5 the re-entry.
			foreach (bool chili in new[] { false, true, false })
			{
				s = Spin();
				s.hasScatter = !chili;
				s.freeSpins = chili ? 0 : 1;
				if (chili) Result(s, new DragonChiliSideExperienceData(new List<List<CascadePatternExtension.CascadePoint>>(), false));
				chiliShown.Add(dragonChili.getExperienceWinForPosition(s, SideExperienceWinPosition.AFTER_SCATTER_DISPLAY));
				chiliShown.Add(dragonChili.getExperienceWinForPosition(s, SideExperienceWinPosition.BEFORE_SPIN_END));
			}
			// Entering shows after the scatter. The chili spin shows only at spin end. The third
			// spin shows after the scatter again, which requires the chili to have reset the
			// director's state.
			Assert.Equal(new[] { true, false, false, true, true, false }, chiliShown.Select(w => w != null));
			Assert.True(((DragonChiliSideExperienceWin)chiliShown[3]).SwitchToNormalAnim && ((DragonChiliSideExperienceWin)chiliShown[4]).SwitchToScatterAnim);

			// Challenge: the progress after the lines once (not again after a bonus), the milestone's end screen once at spin end.
			var challenge = new ChallengeDirector();
			s = Spin();
			Result(s, new ChallengeResultData(true, eChallengeType.BIG_WIN_CHALLENGE, 700, 50, 50));
			// The one director instance remembers what it has shown for this spin across the
			// following calls.
			var progressWin = (ChallengeWin)challenge.getExperienceWinAfterLines(s);
			// The order of the data's arguments matches the asserted fields: amount 700,
			// accumulated 50, target 50.
			Assert.Equal((false, 50L, 50L, true, 700L), (progressWin.isEndScreenWin, (long)progressWin.accumulated, (long)progressWin.target, progressWin.wasChallengeCompleted, progressWin.getWinAmount()));
			// The progress was already shown after the lines, so nothing is shown again after the
			// bonus.
			Assert.Null(challenge.getExperienceWinForPosition(s, SideExperienceWinPosition.AFTER_BONUS_DISPLAY));
			Assert.True(((ChallengeWin)challenge.getExperienceWinForPosition(s, SideExperienceWinPosition.BEFORE_SPIN_END)).isEndScreenWin);
			// The end screen is handed out once; asking again at spin end returns null.
			Assert.Null(challenge.getExperienceWinForPosition(s, SideExperienceWinPosition.BEFORE_SPIN_END));
			s = Spin();
			// The data reports 10 of 80, not completed. Progress still shows, but there is no end
			// screen.
			Result(s, new ChallengeResultData(false, eChallengeType.BIG_WIN_CHALLENGE, 0, 10, 80));
			Assert.NotNull(challenge.getExperienceWinAfterLines(s));
			Assert.Null(challenge.getExperienceWinForPosition(s, SideExperienceWinPosition.BEFORE_SPIN_END));
		}

		// A reel system whose reels hold three cells each, as ReelSystem.Construct leaves it (cells are not drawn here).
		static ReelSystem Reels(int count, HeightConfiguration heights = null)
		{
			// The machine object and each cell object are created inactive.
			var machine = new GameObject("machine");
			machine.SetActive(false);
			ReelSystem reelSystem = machine.AddComponent<ReelSystem>();
			for (int i = 0; i < count; i++)
			{
				Reel reel = new GameObject("reel" + i).AddComponent<Reel>();
				// reelNumber counts from 1, while reelsList and the result arrays index from 0.
				reel.reelNumber = i + 1;
				reel.transform.parent = machine.transform;
				for (int row = 0; row < 3; row++)
				{
					var cell = new GameObject("cell");
					cell.SetActive(false);
					reel.symbolList.Add(cell.AddComponent<Symbol>());
				}
				reelSystem.reelsList.Add(reel);
			}
			// heightConfiguration is private, so it is set by reflection. Without heights passed
			// it stays null.
			typeof(ReelSystem).GetField("heightConfiguration", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(reelSystem, heights);
			return reelSystem;
		}

		[Fact]
		public void ReelDirectorsBindTheirCellsToTheReelsSymbolsAndHoldBigWinsAndLinesInARun()
		{
			ReelSystem reels = Reels(3);
			SpinResult s = Spin();
			// Data at actualSymbols[2][1] must bind to reelsList[2].symbolList[1], the same reel
			// and row.
			s.resultSet.actualSymbols[2][1].AddSideExperienceData(new OnReelsWildSideExperienceSymbolData("NORMAL_2", 2, 2));
			var onReels = (OnReelsWildWin)new OnReelsWildDirector(reels).getExperienceWinBeforeLineDisplay(s);
			Assert.Same(reels.reelsList[2], onReels.symbolsData.Single().reelObject);
			Assert.Same(reels.reelsList[2].symbolList[1], onReels.symbolsData.Single().symbol);
			Assert.Null(new OnReelsWildDirector(reels).getExperienceWinBeforeLineDisplay(Spin()));

			s = Spin();
			s.hasRespin = true;
			// The first two arguments, 0 and 2, bind to reel 0, row 2 (see the Same check below).
			Cell(s, new RespinSideExperienceSymbolData(0, 2, "NORMAL_9", "WILD", false));
			Result(s, new RespinsLeftResultData(2, true));
			var respin = (RespinSideExperienceWin)new RespinSideExperienceDirector(reels, true).getExperienceWinBeforeLineDisplay(s);
			Assert.Same(reels.reelsList[0].symbolList[2], respin.getSymbolsSideExperienceData().Single().symbol);
			Assert.Equal(2, respin.respinsLeft.NumOfRespinsLeft);
			// disableSpinEndLines is true only when the director was built with true and the spin
			// has a respin.
			Assert.True(new RespinSideExperienceDirector(reels, true).disableSpinEndLines(s));
			Assert.False(new RespinSideExperienceDirector(reels, false).disableSpinEndLines(s));
			s.hasRespin = false;
			Assert.False(new RespinSideExperienceDirector(reels, true).disableSpinEndLines(s));

			// A spin inside a sticky run shows no big win of its own when the machine says so; its last spin does.
			foreach (var (disable, last, kept) in new[] { (true, false, BIG_WIN_TYPE.NONE), (true, true, BIG_WIN_TYPE.MEGA_WIN), (false, false, BIG_WIN_TYPE.MEGA_WIN) })
			{
				s = Spin();
				s.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
				Cell(s, new StickySymbolsSideExperienceSymbolData(1, 0, "NORMAL_1", true));
				Result(s, new StickySymbolsSideExperienceResultData(last, 100));
				// The director rewrites bigWinType on the spin itself, which is why the next line
				// checks s rather than the win.
				var sticky = (StickySymbolsSideExperienceWin)new StickySymbolsSideExperienceDirector(reels, disable).getExperienceWinBeforeLineDisplay(s);
				Assert.Same(reels.reelsList[1].symbolList[0], sticky.getSymbolsSideExperienceData().Single().symbol);
				Assert.Equal(kept, s.bigWinType);
			}
		}

		[Fact]
		public void StripsContinueTallResultSymbolsAndFillTheRestWithWholeSymbolsAllowedOnTheReel()
		{
			var heights = new HeightConfiguration();
			// regularSymbols[0] is NORMAL_1, matching the tall identifier read back from the same
			// configuration below.
			heights.regularSymbols[0].height = 3; // NORMAL_1 stands three cells tall
			heights.regularSymbols[1].specificReelsList.Add(0); // NORMAL_2 only on the first reel
			// Refreash is called after the edits and before any dimensions are read from the
			// configuration.
			heights.Refreash();
			ReelSystem reels = Reels(2, heights);
			SymbolDimensions tall = heights.getSymbolDimensionByItemId("NORMAL_1");
			// Each result cell is built with the item and 0.
			ResultSymbolData[] Column(params string[] items) => items.Select(item => new ResultSymbolData(item, 0)).ToArray();

			// Tall at the top of the window: its two upper cells fill the top padding.
			SymbolDimensions[] strip = reels.populateLogicStrip(1, 10, 2, Column("NORMAL_1", "NORMAL_4", "NORMAL_5"));
			Assert.Equal(15, strip.Length);
			Assert.Equal(new[] { "NORMAL_1", "NORMAL_1", "NORMAL_1", "NORMAL_4", "NORMAL_5" }, strip.Take(5).Select(d => d.itemIdentifier));
			AssertWholeFillers(strip.Skip(5).ToArray(), tall);

			// Tall at the bottom of the window: it runs on into the filler below, which is that much shorter.
			strip = reels.populateLogicStrip(1, 10, 2, Column("NORMAL_4", "NORMAL_5", "NORMAL_1"));
			Assert.Equal(15, strip.Length);
			// The window occupies indexes 2–4. The tall symbol at index 4 also fills indexes 5–6,
			// so only 8 filler cells remain below.
			Assert.Equal(new[] { "NORMAL_4", "NORMAL_5", "NORMAL_1", "NORMAL_1", "NORMAL_1" }, strip.Skip(2).Take(5).Select(d => d.itemIdentifier));
			AssertWholeFillers(strip.Take(2).ToArray(), tall);
			AssertWholeFillers(strip.Skip(7).ToArray(), tall);

			// Heights are capped by the cells left, and a reel-limited symbol appears only on its reel.
			for (int i = 0; i < 200; i++)
			{
				// With a maximum height of 2, a three-cell symbol is never drawn.
				Assert.NotEqual(3, Symbol.getRandomSymbolWithMaxHeight(1, 2, heights.getFullSymbolDimensionList().Values.ToList()).height);
				Assert.NotEqual("NORMAL_2", Symbol.getRandomSymbolWithMaxHeight(1, 3, heights.getFullSymbolDimensionList().Values.ToList()).itemIdentifier);
			}
			// On reel 0, NORMAL_2 is allowed and is expected at least once in 200 draws.
			Assert.Contains(Enumerable.Range(0, 200).Select(_ => Symbol.getRandomSymbolWithMaxHeight(0, 3, heights.getFullSymbolDimensionList().Values.ToList()).itemIdentifier), id => id == "NORMAL_2");
		}

		// No empty cell, no reel-limited symbol off its reel, and a tall filler always whole.
		static void AssertWholeFillers(SymbolDimensions[] fillers, SymbolDimensions tall)
		{
			// Every filler cell is set, and none of them is the reel-0-only NORMAL_2.
			Assert.All(fillers, d => Assert.True(d != null && d.itemIdentifier != "NORMAL_2"));
			int run = 0;
			// The appended null closes a run that reaches the end of the array, so it gets checked
			// too.
			foreach (SymbolDimensions d in fillers.Append(null))
			{
				if (d != null && d.itemIdentifier == tall.itemIdentifier) { run++; continue; }
				// Runs of the tall symbol must be multiples of 3. Two whole talls stacked (6)
				// pass, while a cut one (1 or 2 cells) fails.
				Assert.Equal(0, run % 3);
				run = 0;
			}
		}

		[Fact]
		public void JackpotsRiseOnTheirTickAreKeptAcrossStartsAndTheWonOneStartsOver()
		{
			Player player = Player(1000);
			// The classic jackpot: a million until a value is saved under "<tag>_jackpot", then the saved value.
			var data = new MachineData("slotA");
			Assert.Equal((MachineData.INITIAL_DEFAULT_JACKPOT, false), (data.Jackpot, data.hasJackpotBeenSet()));
			// The setter saves straight away, so the next line finds the key without any explicit
			// save.
			data.Jackpot += 250;
			Assert.True(PlayerPreferencesWriter.HasKey("slotA_jackpot"));
			// A new MachineData with the same tag reads the saved value, while another tag still
			// gets the default.
			Assert.Equal(MachineData.INITIAL_DEFAULT_JACKPOT + 250, new MachineData("slotA").Jackpot);
			Assert.Equal(MachineData.INITIAL_DEFAULT_JACKPOT, new MachineData("slotB").Jackpot);

			// Quick hit: first play sets the initial values, ticks past the interval raise them, a win resets the one won.
			MachineSettings settings = new GameObject("settings").AddComponent<MachineSettings>();
			settings.MACHINE_TAG = "qhtest";
			var config = settings.data.jackpotConfiguration.quickHitJackpotConfig = new QuickHitJackpotConfiguration();
			config.quickHitJackpots = new[] {
				new QuickHitJackpotParams { jackpotType = eJackpotType.QUICK_HIT_JACKPOT_5, numOfMatches = 5, initialJackpot = 1000, jackpotRisePerTick = 10 },
				new QuickHitJackpotParams { jackpotType = eJackpotType.QUICK_HIT_JACKPOT_9, numOfMatches = 9, initialJackpot = 9000, jackpotRisePerTick = 90,
					QuickHitJackpotBetMultiplierConfig = new QuickHitJackpotBetMultiplierConfig { hasBetMultiplier = true, betMultiplier = 2 } } };
			var gui = new GameObject("jackpots");
			var five = new GameObject("QUICK_HIT_JACKPOT_5").AddComponent<tk2dTextMesh>();
			five.transform.parent = gui.transform;
			var nine = new GameObject("QUICK_HIT_JACKPOT_9").AddComponent<tk2dTextMesh>();
			nine.transform.parent = gui.transform;
			// The player's saved quick-hit values are loaded before the component is built, so the
			// component can tell whether this is the first play.
			player.loadQuickHitData("qhtest");
			IJackpotMachineComponent quickHit = new QuickHitJackpotMachineComponent(player, settings) { jackpotMachineGUIObjet = gui };
			quickHit.setJackpotGUI();
			quickHit.setJackpots(100);
			// The nine's label shows 9000 × 2 = 18000, while the five's shows its plain 1000.
			Assert.Equal((Tools.getNumericFormatString(1000L), Tools.getNumericFormatString(18000L)), (five.text, nine.text));
			// Exactly the interval does not raise the jackpots; more than it does.
			Assert.False(quickHit.updateOnTick(config.jackpotRiseIntervalSeconds));
			Assert.True(quickHit.updateOnTick(config.jackpotRiseIntervalSeconds + 0.1f));
			Assert.True(quickHit.updateOnTick(config.jackpotRiseIntervalSeconds + 0.1f));
			// Two raises: 1000 + 10 + 10 = 1020 and 9000 + 90 + 90 = 9180. The player holds the
			// raw values.
			Assert.Equal((1020L, 9180L), (player.quickHitJackpotFive, player.quickHitJackpotNine));
			// The label shows the raw 9180 times the multiplier 2, which is 18360.
			Assert.Equal(Tools.getNumericFormatString(18360L), nine.text);
			quickHit.setJackpotsOnJackpotWin(new JackpotWin(1020, eJackpotType.QUICK_HIT_JACKPOT_5, true), 100);
			// Only the won jackpot, the five, returns to its initial 1000; the nine keeps 9180.
			Assert.Equal((1000L, 9180L), (player.quickHitJackpotFive, player.quickHitJackpotNine));

			// The next start reads them back, and building the component again does not reset them.
			var again = new Player();
			again.loadQuickHitData("qhtest");
			new QuickHitJackpotMachineComponent(again, settings);
			// The values come back from the preferences, and constructing the component with this
			// player leaves them unchanged.
			Assert.Equal((1000L, 9180L), (again.quickHitJackpotFive, again.quickHitJackpotNine));
		}

		static SpinResult Child(long bet, int lines, long win, long lineWin = 0, long sideWin = 0)
		{
			SpinResult s = Spin();
			s.bet = bet; s.lines = lines; s.winAmount = win; s.lineWinAmount = lineWin; s.sideExperincesWins = sideWin;
			// Each child is pre-marked BIG_WIN so the test can see the composite clear it.
			s.bigWinType = BIG_WIN_TYPE.BIG_WIN;
			s.odds_id = "o";
			return s;
		}

		[Fact]
		public void ACompositeSpinIsRatedOnceOnItsMachinesTotalWinOverTheirTotalBet()
		{
			var plain = new WinThresholdConfiguration { shouldUseThresholdConfiguration = false };
			BIG_WIN_TYPE Rate(CurrencyType currency, WinThresholdConfiguration config, params SpinResult[] children)
			{
				// The children are keyed 0, 1 and so on in the order given.
				var composite = new CompositeSpinResult(children.Select((c, i) => (i, c)).ToDictionary(p => p.i, p => (ISpinResult)p.c), currency, config);
				// Every child's own rating is reset to NONE, so only the composite carries a
				// rating.
				Assert.All(children, c => Assert.Equal(BIG_WIN_TYPE.NONE, c.bigWinType));
				return composite.bigWinType;
			}

			// Two machines at 10 on 20 lines: 400 in all; coins rate 8x BIG, 16x MEGA, 24x ULTRA.
			Assert.Equal(BIG_WIN_TYPE.NONE, Rate(CurrencyType.COINS, plain, Child(10, 20, 3000), Child(10, 20, 0)));
			// 3200 / 400 = 8× gives BIG_WIN. 6400 is 16× and gives MEGA_WIN, and 9600 is 24× and
			// gives ULTRA_WIN.
			Assert.Equal(BIG_WIN_TYPE.BIG_WIN, Rate(CurrencyType.COINS, plain, Child(10, 20, 2000), Child(10, 20, 1200)));
			Assert.Equal(BIG_WIN_TYPE.MEGA_WIN, Rate(CurrencyType.COINS, plain, Child(10, 20, 6400), Child(10, 20, 0)));
			Assert.Equal(BIG_WIN_TYPE.ULTRA_WIN, Rate(CurrencyType.COINS, plain, Child(10, 20, 5000), Child(10, 20, 4600)));
			// Premium coins rate 1x, 2x, 4x.
			Assert.Equal(BIG_WIN_TYPE.MEGA_WIN, Rate(CurrencyType.PREMIUM_COINS, plain, Child(10, 20, 800), Child(10, 20, 0)));

			// With thresholds: lines rate 10x/15x/25x of the bet, side-experience wins against their average.
			var thresholds = new WinThresholdConfiguration { shouldUseThresholdConfiguration = true, averageSideExperienceWin = 5, averageBonusWin = 5 };
			// A line win of 4000 over a total bet of 400 is 10×, which gives BIG_WIN.
			Assert.Equal(BIG_WIN_TYPE.BIG_WIN, Rate(CurrencyType.COINS, thresholds, Child(10, 20, 4000, 4000), Child(10, 20, 0)));
			// Side wins of 5000, 2400 and 1000 against the average of 5 rate ULTRA_WIN, BIG_WIN
			// and NONE.
			Assert.Equal(BIG_WIN_TYPE.ULTRA_WIN, Rate(CurrencyType.COINS, thresholds, Child(10, 20, 5000, 0, 5000), Child(10, 20, 0)));
			Assert.Equal(BIG_WIN_TYPE.BIG_WIN, Rate(CurrencyType.COINS, thresholds, Child(10, 20, 2400, 0, 2400), Child(10, 20, 0)));
			Assert.Equal(BIG_WIN_TYPE.NONE, Rate(CurrencyType.COINS, thresholds, Child(10, 20, 1000, 0, 1000), Child(10, 20, 0)));
			// A machine's bonus win against the bonus average.
			SpinResult bonus = Child(10, 20, 2400);
			bonus.bonusResult = new BonusResult { bonusWin = 2400 };
			// A bonus win of 2400 against the bonus average of 5 rates the same as a 2400 side
			// win.
			Assert.Equal(BIG_WIN_TYPE.BIG_WIN, Rate(CurrencyType.COINS, thresholds, Child(10, 20, 0), bonus));
		}
	}
}
