using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelriRia.Bonuses;
using UnityEngine;
using Xunit;
using static MelriRia.Tests.MachineFixture;

namespace MelriRia.Tests
{
	// The bonus games' result generation and score splits, the six card game from StartBonus to its
	// callback, and the jackpots' values and persistence.
	public class BonusTests : EngineTest
	{
		static int Sum(IEnumerable<BonusResultEntry> entries)
		{
			return entries.Where(entry => entry.EntryType == BonusEntryType.Value).Sum(entry => (int)entry.EntryValue);
		}

		[Fact]
		public void GeneratorsSplitTheScoreIntoTheGamesValues()
		{
			var values = new List<int> { 25, 50, 75, 125 };
			var generator = (UnlimitedLengthWithInventoryBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);
			for (int round = 0; round < 20; round++)
			{
				List<BonusResultEntry> result = generator.GenerateBonusResult(625, values);
				Assert.Equal(625, Sum(result));
				// Boards are the runs between AGAIN entries: no value twice on a board, and AGAIN only
				// when no value left on the board fits what remains.
				int remaining = 625;
				var board = new List<int>();
				foreach (BonusResultEntry entry in result)
				{
					if (entry.EntryType == BonusEntryType.EnumValue)
					{
						Assert.Equal(UnlimitedLengthEnum.AGAIN, (UnlimitedLengthEnum)entry.EntryValue);
						Assert.DoesNotContain(values.Except(board), value => value <= remaining);
						board.Clear();
						continue;
					}
					int value = (int)entry.EntryValue;
					Assert.DoesNotContain(value, board);
					board.Add(value);
					remaining -= value;
				}
				Assert.Equal(BonusEntryType.Value, result.Last().EntryType);
			}
			// A rest below every value is paid as a last entry rather than lost.
			Assert.Equal(new[] { 25, 10 }, generator.GenerateBonusResult(35, new List<int> { 25 }).Select(entry => (int)entry.EntryValue));

			List<BonusResultEntry> repeated = generator.GenerateBonusResultWithRepetitions(400, new List<int> { 5, 10, 15, 20, 25 });
			Assert.Equal(400, Sum(repeated));
			Assert.All(repeated, entry => Assert.Equal(BonusEntryType.Value, entry.EntryType));

			var limited = new LimitedLengthBonusResultsGenerator();
			List<int> picks = limited.GenerateBonusResults(355, 4, 10).Select(entry => (int)entry.EntryValue).ToList();
			Assert.Equal(4, picks.Count);
			Assert.Equal(355, picks.Sum());
			Assert.All(picks.Take(3), pick => Assert.True(pick >= 10 && pick % 10 == 0));
			Assert.Equal(new[] { 10, 10 }, limited.GenerateBonusResults(20, 5, 10).Select(entry => (int)entry.EntryValue));
			Assert.Equal(new[] { 7 }, limited.GenerateBonusResults(7, 3, 10).Select(entry => (int)entry.EntryValue));
		}

		[Fact]
		public void GoldenGobletPlansItsWinsAndPoisonedRounds()
		{
			var goblet = new GameObject("goblet");
			goblet.SetActive(false);
			GoldenGobletBonus bonus = goblet.AddComponent<GoldenGobletBonus>();
			bonus.SetBonusDenominator(25);
			MethodInfo buildRounds = typeof(GoldenGobletBonus).GetMethod("buildRounds", BindingFlags.NonPublic | BindingFlags.Instance);
			for (int round = 0; round < 10; round++)
			{
				var rounds = (List<int>)buildRounds.Invoke(bonus, new object[] { 625 });
				Assert.Equal(625, rounds.Sum());
				Assert.Equal(bonus.numberOfLives, rounds.Count(win => win == 0));
				Assert.Equal(0, rounds.Last());
				Assert.InRange(rounds.Count(win => win > 0), 2, 6);
				Assert.All(rounds.Where(win => win > 0), win => Assert.Equal(0, win % 25));
			}
		}

		[Fact]
		public void FortuneFrenzyRollsTheWheelAheadAndTheCalculatorCarriesIt()
		{
			AbstractFixedOptionScoreGenerator generator = AbstractFixedOptionScoreGenerator.Create(FixedOptionBonusType.FORTUNE_FRENZY);
			for (int round = 0; round < 30; round++)
			{
				generator.Reset();
				int score = generator.GenerateBonusScore();
				var data = (FortuneFrenzyBonusResultData)generator.getBonusResultData();
				Assert.Equal(eBonusResultDataType.FRENZY_BONUS_RESULT_DATA, data.Type);
				Assert.Equal(score, data.WheelResultsList.Sum(spin => spin.Reward));
				// Every spin but the last is a respin (a regular slice with multiplier 0, paying the slice).
				foreach (FortuneFrenzyWheelResultData spin in data.WheelResultsList.Take(data.WheelResultsList.Count - 1))
					Assert.Equal((0, (int)spin.BigWheelPrize.Reward), (spin.MultiplierReward, spin.Reward));
				FortuneFrenzyWheelResultData last = data.WheelResultsList.Last();
				if (last.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.REGULAR)
					Assert.Equal(last.BigWheelPrize.Reward * last.MultiplierReward, last.Reward);
				else if (last.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.BONUS)
					Assert.Equal((last.Picks, last.Reward), (last.PickResults.Count, last.PickResults.Sum()));
				Assert.Equal(last.BigWheelPrize.Type.ToString(), generator.getBonusReportParameters()["type"]);
			}

			MachineSettings line = Settings("arabianpandaslots");
			line.BONUS_CONFIGURATION.fixedOptionBonus = true;
			line.BONUS_CONFIGURATION.fixedOptionBonusType = FixedOptionBonusType.FORTUNE_FRENZY;
			SpinResult result = Calculator(line).calculate(Grid(line, "BONUS NORMAL_2 BONUS NORMAL_4 BONUS", "NORMAL_1 NORMAL_3 NORMAL_6 NORMAL_2 NORMAL_7", "NORMAL_3 NORMAL_4 NORMAL_5 NORMAL_6 NORMAL_7"),
				10, 20, 0, line.data.winThresholdConfiguration, null, SackWinType.NONE);
			Assert.True(result.hasBonus);
			var carried = (FortuneFrenzyBonusResultData)result.bonusResult.bonusResultData;
			Assert.Equal(result.bonusResult.bonusScore, carried.WheelResultsList.Sum(spin => spin.Reward));
			Assert.Equal(carried.WheelResultsList.Last().BigWheelPrize.Type.ToString(), result.bonusResult.reportParameters["type"]);
		}

		[Fact]
		public void SixCardsPlayTheirBoardsAndHandTheScoreBack()
		{
			new GameObject("ResourceManager").AddComponent<ResourceManager>();
			SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
			sound.secondarySource = sound.gameObject.AddComponent<AudioSource>();
			var root = new GameObject("bonus");
			root.SetActive(false);
			root.AddComponent<Screen>();
			var cards = new List<GameCard>();
			for (int i = 0; i < 6; i++)
			{
				var cardObject = new GameObject("card" + i);
				cardObject.transform.SetParent(root.transform, false);
				GameCard card = cardObject.AddComponent<GameCard>();
				card.cardButton = cardObject.AddComponent<tk2dUIItem>();
				card.spriteRenderer = cardObject.AddComponent<SpriteRenderer>();
				cards.Add(card);
			}
			SixCardBonus six = root.AddComponent<SixCardBonus>();
			six.cardSprites = Enumerable.Range(0, 6).Select(i => new Sprite()).ToList();
			six.animator = root.AddComponent<Animator>();
			six.scoreBar = new GameObject("bar");
			six.scoreText = new GameObject("score").AddComponent<tk2dTextMesh>();
			root.SetActive(true);

			int paid = -1, clicks = 0;
			six.StartBonus(625, score => paid = score);
			EngineLoop.RunFrames(30);
			for (int frame = 0; frame < 4000 && paid < 0; frame++)
			{
				GameCard next = cards.FirstOrDefault(card => card.cardButton.enabled && !card.wasRevealed);
				if (next != null && frame % 20 == 0)
				{
					next.cardButton.SimulateClick();
					clicks++;
				}
				// The shuffle animation's event, as the Animator would raise it.
				if (next == null && cards.All(card => !card.wasRevealed && !card.cardButton.enabled))
					six.endShuffleAnimation();
				EngineLoop.RunFrame();
			}
			Assert.Equal(625, paid);
			Assert.InRange(clicks, 6, 40);
		}

		[Fact]
		public void JackpotsPayTheirTierAndKeepTheirValues()
		{
			MachineSettings line = Settings("arabianpandaslots");
			ProgressiveJackpotConfiguration config = line.data.jackpotConfiguration.progressiveJackpotConfig = new ProgressiveJackpotConfiguration
			{
				hasProgressiveJackpot = true,
				progressiveJackpots = new[]
				{
					new ProgressiveJackpotParams { jackpotType = eJackpotType.BRONZE, numOfMatches = 3, initialJackpot = 1000, minimumBet = 10 },
					new ProgressiveJackpotParams { jackpotType = eJackpotType.SILVER, numOfMatches = 4, initialJackpot = 5000, minimumBet = 50 },
					new ProgressiveJackpotParams { jackpotType = eJackpotType.GOLD, numOfMatches = 5, initialJackpot = 20000, minimumBet = 100 },
				},
			};
			Player player = Player(1000);
			player.setInitialProgressiveJackpots(line);
			player.setSilverProgressiveJackpot(line.MACHINE_TAG, 7000);

			var jackpot = new ProgressiveJackpot(config, player, 50, line);
			Assert.Equal(0, jackpot.getWinAmountByNumOfMatches(2));
			Assert.Equal(1000, jackpot.getWinAmountByNumOfMatches(3));
			Assert.Equal(eJackpotType.BRONZE, jackpot.JackpotType);
			Assert.Equal(7000, jackpot.getWinAmountByNumOfMatches(5)); // gold needs a bet of 100: the best tier reached is silver
			Assert.Equal(eJackpotType.SILVER, jackpot.JackpotType);
			Assert.Equal(20000, new ProgressiveJackpot(config, player, 100, line).getWinAmountByNumOfMatches(5));
			config.hasBetMultiplier = true;
			Assert.Equal(5 * 7000, new ProgressiveJackpot(config, player, 50, line).getWinAmountByNumOfMatches(4)); // 50 is 5 of the lowest minimum bet

			// Saved values outlive the session; the others start again from the configured ones.
			player.saveDirty();
			PlayerPrefs.FilePath = PlayerPrefs.FilePath;
			Player later = new Player();
			later.setInitialProgressiveJackpots(line);
			Assert.Equal((1000L, 7000L, 20000L), (later.getBronzeJackpot(line.MACHINE_TAG), later.getSilverJackpot(line.MACHINE_TAG), later.getGoldJackpot(line.MACHINE_TAG)));
		}
	}
}
