/*
 * Tests for the bonus games. The first tests check the result generators and the fortune frenzy
 * score generator directly, including that the spin calculator carries the same wheel data. The
 * game tests build each game's prefab in code under a path such as "twobuttons/bonus", then Play
 * asks ResourceManager for "bonus" under the matching tag. Play drives the game frame by frame
 * with simulated presses until it hands back a score. Scene must run before the builders and Play,
 * since Play loads through ResourceManager.sharedManager and the games use the sound manager. The
 * last test checks progressive jackpot tiers and which values a new Player reads back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelriRia.Bonuses;
using TMPro;
using UnityEngine;
using Xunit;
using static MelriRia.Tests.MachineFixture;
using static MelriRia.Tests.StartTest;

namespace MelriRia.Tests
{
	// The bonus games' result generation and score splits, each game played from its start to the
	// score it hands back, and the jackpots' values and persistence.
	public class BonusTests : EngineTest
	{
		/// <summary>
		/// Counts only Value entries, so the AGAIN markers, which are EnumValue entries, add
		/// nothing to the total.
		/// </summary>
		static int Sum(IEnumerable<BonusResultEntry> entries)
		{
			return entries.Where(entry => entry.EntryType == BonusEntryType.Value).Sum(entry => (int)entry.EntryValue);
		}

		[Fact]
		public void GeneratorsSplitTheScoreIntoTheGamesValues()
		{
			var values = new List<int> { 25, 50, 75, 125 };
			// The factory returns the base type; if it hands back any other generator, this cast
			// throws and the test fails.
			var generator = (UnlimitedLengthWithInventoryBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.UnlimitedLengthWithInventory);
			// Generation is random, so the invariants are checked over 20 independent results.
			for (int round = 0; round < 20; round++)
			{
				// All four values together make only 25 + 50 + 75 + 125 = 275, so one board cannot
				// pay 625 and the result must span several boards separated by AGAIN.
				List<BonusResultEntry> result = generator.GenerateBonusResult(625, values);
				Assert.Equal(625, Sum(result));
				// Boards are the runs between AGAIN entries: no value twice on a board, and AGAIN only
				// when no value left on the board fits what remains.
				int remaining = 625;
				// Holds the values taken since the last AGAIN, which is the current board.
				var board = new List<int>();
				foreach (BonusResultEntry entry in result)
				{
					if (entry.EntryType == BonusEntryType.EnumValue)
					{
						Assert.Equal(UnlimitedLengthEnum.AGAIN, (UnlimitedLengthEnum)entry.EntryValue);
						// At an AGAIN, every value not yet on the board must exceed what remains.
						// For example, with 100 remaining and {25, 50} on the board, 75 would
						// still fit, so an AGAIN there fails the test.
						Assert.DoesNotContain(values.Except(board), value => value <= remaining);
						board.Clear();
						continue;
					}
					int value = (int)entry.EntryValue;
					// A value already on the current board must not appear on it again.
					Assert.DoesNotContain(value, board);
					board.Add(value);
					remaining -= value;
				}
				// A result never ends on an AGAIN; the last entry always pays.
				Assert.Equal(BonusEntryType.Value, result.Last().EntryType);
			}
			// A rest below every value is paid as a last entry rather than lost.
			Assert.Equal(new[] { 25, 10 }, generator.GenerateBonusResult(35, new List<int> { 25 }).Select(entry => (int)entry.EntryValue));

			// In this variant values may repeat and no AGAIN markers appear: every entry is a
			// Value, and together they pay 400.
			List<BonusResultEntry> repeated = generator.GenerateBonusResultWithRepetitions(400, new List<int> { 5, 10, 15, 20, 25 });
			Assert.Equal(400, Sum(repeated));
			Assert.All(repeated, entry => Assert.Equal(BonusEntryType.Value, entry.EntryType));

			var limited = new LimitedLengthBonusResultsGenerator();
			// Per the asserts below, asking for 4 picks of 355 with 10 as the third argument gives
			// exactly 4 picks. The first three are multiples of 10 of at least 10, so the last
			// pick carries the odd 5.
			List<int> picks = limited.GenerateBonusResults(355, 4, 10).Select(entry => (int)entry.EntryValue).ToList();
			Assert.Equal(4, picks.Count);
			Assert.Equal(355, picks.Sum());
			Assert.All(picks.Take(3), pick => Assert.True(pick >= 10 && pick % 10 == 0));
			// Only two picks of 10 fit into 20, so the result is shorter than the 5 asked for.
			Assert.Equal(new[] { 10, 10 }, limited.GenerateBonusResults(20, 5, 10).Select(entry => (int)entry.EntryValue));
			// A score below 10 comes back as one entry of the whole score.
			Assert.Equal(new[] { 7 }, limited.GenerateBonusResults(7, 3, 10).Select(entry => (int)entry.EntryValue));
		}

		[Fact]
		public void FortuneFrenzyRollsTheWheelAheadAndTheCalculatorCarriesIt()
		{
			AbstractFixedOptionScoreGenerator generator = AbstractFixedOptionScoreGenerator.Create(FixedOptionBonusType.FORTUNE_FRENZY);
			for (int round = 0; round < 30; round++)
			{
				// Reset runs before each generation. The sum check below requires the result data
				// to describe this round's spins only.
				generator.Reset();
				int score = generator.GenerateBonusScore();
				var data = (FortuneFrenzyBonusResultData)generator.getBonusResultData();
				Assert.Equal(eBonusResultDataType.FRENZY_BONUS_RESULT_DATA, data.Type);
				// The generated score must equal the sum of the spin rewards.
				Assert.Equal(score, data.WheelResultsList.Sum(spin => spin.Reward));
				// Every spin but the last is a respin (a regular slice with multiplier 0, paying the slice).
				foreach (FortuneFrenzyWheelResultData spin in data.WheelResultsList.Take(data.WheelResultsList.Count - 1))
					Assert.Equal((0, (int)spin.BigWheelPrize.Reward), (spin.MultiplierReward, spin.Reward));
				// Only the last spin can be a non-respin. A REGULAR slice pays its reward times
				// the multiplier. A BONUS slice pays the sum of its pick results, with one result
				// per pick. Other prize types are not checked here.
				FortuneFrenzyWheelResultData last = data.WheelResultsList.Last();
				if (last.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.REGULAR)
					Assert.Equal(last.BigWheelPrize.Reward * last.MultiplierReward, last.Reward);
				else if (last.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.BONUS)
					Assert.Equal((last.Picks, last.Reward), (last.PickResults.Count, last.PickResults.Sum()));
				// The report parameter "type" names the prize type of the last spin.
				Assert.Equal(last.BigWheelPrize.Type.ToString(), generator.getBonusReportParameters()["type"]);
			}

			MachineSettings line = Settings("arabianpandaslots");
			// The machine is switched to the fixed-option fortune frenzy bonus, so the calculator
			// draws its bonus from that generator.
			line.BONUS_CONFIGURATION.fixedOptionBonus = true;
			line.BONUS_CONFIGURATION.fixedOptionBonusType = FixedOptionBonusType.FORTUNE_FRENZY;
			// The grid rows are given as strings. The first row holds three BONUS symbols, which
			// must trigger the bonus, as hasBonus asserts.
			SpinResult result = Calculator(line).calculate(Grid(line, "BONUS NORMAL_2 BONUS NORMAL_4 BONUS", "NORMAL_1 NORMAL_3 NORMAL_6 NORMAL_2 NORMAL_7", "NORMAL_3 NORMAL_4 NORMAL_5 NORMAL_6 NORMAL_7"),
				10, 20, 0, line.data.winThresholdConfiguration, null, SackWinType.NONE);
			Assert.True(result.hasBonus);
			var carried = (FortuneFrenzyBonusResultData)result.bonusResult.bonusResultData;
			// The calculator's bonus score and the wheel data it carries must agree, as they do
			// for the bare generator above.
			Assert.Equal(result.bonusResult.bonusScore, carried.WheelResultsList.Sum(spin => spin.Reward));
			Assert.Equal(carried.WheelResultsList.Last().BigWheelPrize.Type.ToString(), result.bonusResult.reportParameters["type"]);
		}

		[Fact]
		public void SixCardsPlayTheirBoardsAndHandTheScoreBack()
		{
			Scene();
			var root = new GameObject("bonus");
			// The root stays inactive while its components are added, so SixCardBonus does not
			// wake until its fields are set and the root is activated.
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
			// One card sprite is given for each of the six cards.
			six.cardSprites = Enumerable.Range(0, 6).Select(i => new Sprite()).ToList();
			six.animator = root.AddComponent<Animator>();
			six.scoreBar = new GameObject("bar");
			six.scoreText = new GameObject("score").AddComponent<tk2dTextMesh>();
			root.SetActive(true);

			// The value -1 marks "not paid yet", since a paid score is never negative. The loop
			// below stops once paid is set.
			int paid = -1, clicks = 0;
			six.StartBonus(625, score => paid = score);
			// Runs 30 frames before the first press, so the game's start has played.
			EngineLoop.RunFrames(30);
			for (int frame = 0; frame < 4000 && paid < 0; frame++)
			{
				// Picks the first card that still takes a press and has not been revealed. A press
				// is made only every 20 frames.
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
			// The whole 625 must come back, and the presses must stay between 6 and 40 over all
			// the boards played.
			Assert.Equal(625, paid);
			Assert.InRange(clicks, 6, 40);
		}

		// The first scene's managers that the bonus games call, with their serialized values: the
		// config's lists (empty: no ads, no asset bundles) and the sound manager's second AudioSource
		// for the games' background music.
		static void Scene()
		{
			// SceneConfig comes from the shared fixtures.
			SceneConfig();
			new GameObject("ResourceManager").AddComponent<ResourceManager>();
			SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
			// The second AudioSource is assigned by hand, as the scene would have it serialized.
			sound.secondarySource = sound.gameObject.AddComponent<AudioSource>();
		}

		// The machine's "bonus" prefab opened as Machine.DisplayBonus opens it, then played: every half
		// second the player presses the next of the buttons on screen that take a press, and `engine`
		// does the engine's part each frame. Gives the score handed back and what the game's "score"
		// text showed then.
		static (int? paid, string shown) Play(string machineTag, int score, IBonusResultData data = null, System.Action engine = null)
		{
			GameObject bonusObject = Object.Instantiate(ResourceManager.sharedManager.LoadPrefab("bonus", machineTag));
			// The instantiated object is used through the IBonus interface, found via its
			// AbstractBonus component.
			IBonus bonus = bonusObject.GetComponent<AbstractBonus>();
			bonus.SetResourceRequestTag(machineTag);
			bonus.SetBonusDenominator(25);
			// A null data makes each game draw its own results. Fortune frenzy passes the wheel it
			// must replay instead.
			bonus.SetupBonus(data);
			// The game is looked up again in the loop, because the object that ends up playing can
			// differ from the instantiated one, as with the emperor picker. The last one found is
			// kept for the callback to read its "score" text.
			AbstractBonus game = null;
			(int? paid, string shown) end = (null, null);
			bonus.StartBonus(score, won => end = (won, game.GetComponentsInChildren<ITextComponent>().First(text => text.gameObject.name == "score").text));
			// The frame cap is 30000 frames. "press" counts presses across frames, so successive
			// presses walk through the button list.
			for (int frame = 0, press = 0; end.paid == null && frame < 30000; frame++)
			{
				game = Object.FindObjectOfType<AbstractBonus>() ?? game;
				if (frame % 30 == 0)
				{
					// Collects every enabled tk2dUIItem and every IClickableButton in the scene.
					// Presses rotate by index: with 3 buttons, frames 0, 30 and 60 press buttons
					// 0, 1 and 2. The list is rebuilt each time, so new buttons join the rotation.
					var buttons = Object.FindObjectsOfType<tk2dUIItem>().Where(item => item.enabled).Select(item => (System.Action)item.SimulateClick)
						.Concat(Object.FindObjectsOfType<MonoBehaviour>().OfType<IClickableButton>().Select(button => (System.Action)button.Clicked)).ToList();
					if (buttons.Count > 0)
						buttons[press++ % buttons.Count]();
				}
				// The caller's per-frame engine work runs before the frame, so anything it
				// triggers is handled in that same frame.
				engine?.Invoke();
				EngineLoop.RunFrame();
			}
			// Stays (null, null) if the game never pays within the frame cap.
			return end;
		}

		[Fact]
		public void BonusGamesPlayToTheScoreTheyWereStartedWith()
		{
			Scene();
			TwoButtons("twobuttons/bonus");
			TreasureHunt("treasurehunt/bonus");
			Bow("bowandarrow/bonus");
			Goblet("goldengoblet/bonus");
			Skeletons("skeletonsmash/bonus");
			// The emperor machine's picker opens one of two games from the resources' top folder.
			Prefab("emperor/bonus").AddComponent<EmperorBonusPicker>();
			Bow("bonus_gameshow");
			Bow("bonus_fishing");
			// The hammer's slam animation calls endSlam at its end, as its Animator would.
			System.Action slamEvent = () =>
			{
				HammerController hammer = Object.FindObjectOfType<HammerController>();
				// The trigger is read through GetBool and then reset, so endSlam is sent once per
				// slam and not on every frame while it stays set.
				if (hammer != null && hammer.GetComponent<Animator>().GetBool("slam"))
				{
					hammer.GetComponent<Animator>().ResetTrigger("slam");
					hammer.SendMessage("endSlam");
				}
			};
			foreach (string game in new[] { "twobuttons", "treasurehunt", "bowandarrow", "goldengoblet", "skeletonsmash", "emperor" })
			{
				(int? paid, string shown) = Play(game, 250, null, slamEvent);
				// The game's name is part of both tuples, so a failing assert names the game that
				// failed.
				Assert.Equal((game, 250, "250"), (game, paid, shown));
			}

			// Fortune frenzy replays the wheel the calculator rolled, here respins then a regular slice, where the wheel stops.
			Frenzy("fortunefrenzy/bonus");
			AbstractFixedOptionScoreGenerator generator = AbstractFixedOptionScoreGenerator.Create(FixedOptionBonusType.FORTUNE_FRENZY);
			int score;
			FortuneFrenzyBonusResultData data;
			// Draws again until the last spin is a REGULAR slice with at least one respin before
			// it.
			do
			{
				generator.Reset();
				score = generator.GenerateBonusScore();
				data = (FortuneFrenzyBonusResultData)generator.getBonusResultData();
			} while (data.WheelResultsList.Last().BigWheelPrize.Type != FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.REGULAR || data.WheelResultsList.Count < 2);
			// The value -1 means no wheel was seen. readWheel overwrites it each frame, so the
			// last angle read is kept.
			float stoppedAt = -1;
			System.Action readWheel = () =>
			{
				FortuneFrenzyWheelDisplayer wheel = Object.FindObjectOfType<FortuneFrenzyWheelDisplayer>();
				if (wheel != null) stoppedAt = wheel.transform.Find("rewards").localEulerAngles.z;
			};
			// The score shown must be formatted through Tools.getNumericFormatString, unlike the
			// plain ToString used for the vault.
			Assert.Equal(((int?)score, Tools.getNumericFormatString(score)), Play("fortunefrenzy", score, data, readWheel));
			// The wheel must stop 22.5 degrees back per reward index. For example, index 3 gives
			// (360 - 67.5) % 360 = 292.5, and index 0 gives 0, within 0.01.
			Assert.Equal((360 - data.WheelResultsList.Last().BigWheelPrize.RewardIndex * 22.5f) % 360, stoppedAt, 0.01f);
		}

		[Fact]
		public void SkillGamesPayWhatThePlayerScored()
		{
			Scene();
			Vault("vault/bonus");
			Bubbles("bubble/bonus");
			// The chest catches every coin: the physics engine reports each contact to the coin.
			int caught = 0;
			(int? paid, string shown) vault = Play("vault", 250, null, () =>
			{
				// Every frame, each coin in play adds the number after the first hyphen in its
				// current sprite's name to caught, then gets a trigger contact with the
				// treasureBox collider.
				foreach (VaultCoinController coin in Object.FindObjectsOfType<VaultCoinController>())
				{
					caught += int.Parse(coin.GetComponent<tk2dSprite>().CurrentSprite.name.Split('-')[1]);
					coin.SendMessage("OnTriggerEnter2D", GameObject.Find("treasureBox").GetComponent<Collider2D>());
				}
			});
			// A positive catch proves that coins spawned at all.
			Assert.True(caught > 0);
			// The vault must pay exactly what was caught and show it as plain digits.
			Assert.Equal(((int?)caught, caught.ToString()), vault);

			(int? paid, string shown) bubbles = Play("bubble", 250);
			Assert.NotEqual(0, bubbles.paid);
			Assert.Equal(bubbles.paid.ToString(), bubbles.shown);
		}

		static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			// With worldPositionStays set to false, the child keeps an identity local transform
			// under its parent.
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		static T Part<T>(GameObject parent, string name) where T : Component
		{
			return Child(parent, name).AddComponent<T>();
		}

		static GameObject[] Children(GameObject parent, string name, int count)
		{
			// Names run name0 to name{count-1}.
			return Enumerable.Range(0, count).Select(i => Child(parent, name + i)).ToArray();
		}

		static tk2dUIItem Button(GameObject parent, string name)
		{
			tk2dUIItem button = Part<tk2dUIItem>(parent, name);
			// A tk2dSprite is added on the same object as each button.
			button.gameObject.AddComponent<tk2dSprite>();
			return button;
		}

		// The prefabs as they hold each game: its component, its parts and their serialized values.
		static void TwoButtons(string path)
		{
			GameObject prefab = Prefab(path);
			TwoButtonsBonus game = prefab.AddComponent<TwoButtonsBonus>();
			game.leftButton = Button(prefab, "left");
			game.rightButton = Button(prefab, "right");
			RobinsonCrusoeBonusLogics logics = prefab.AddComponent<RobinsonCrusoeBonusLogics>();
			// One particle object serves all four particle groups.
			logics.playRandomOnPressParticleGroup = logics.changeStartSizeByScoreParticleGroup = logics.changeStartLifetimeByScoreParticleGroup =
				logics.winnigParticlesGroup = Part<ParticleSystem>(prefab, "sparks").gameObject;
			logics.bow = Child(prefab, "bow");
			logics.stick = Part<tk2dSprite>(prefab, "stick");
			logics.scoreTextObject = Part<tk2dTextMesh>(Child(prefab, "panel"), "score").gameObject;
			logics.instructions = Child(prefab, "instructions");
			logics.instructionsGraphics = Child(logics.instructions, "graphics");
			logics.instructionsButton = Part<tk2dUIItem>(logics.instructions, "ok");
			// One list with a single clip serves both sound lists.
			logics.sparksSounds = logics.stickSounds = new List<AudioClip> { new AudioClip() };
		}

		static void TreasureHunt(string path)
		{
			GameObject prefab = Prefab(path);
			TreasureHunt game = prefab.AddComponent<TreasureHunt>();
			game.scoreText = Part<tk2dTextMesh>(prefab, "score");
			game.background = Child(prefab, "background");
			// Six prize sprites are shared among five coffins.
			game.cardSprites = Enumerable.Range(0, 6).Select(i => new Sprite()).ToList();
			foreach (GameObject cardObject in Children(prefab, "coffin", 5))
			{
				EgyptCard card = cardObject.AddComponent<EgyptCard>();
				card.cardButton = cardObject.AddComponent<tk2dUIItem>();
				card.cardText = Part<tk2dTextMesh>(cardObject, "text");
				card.doorSprite = Child(cardObject, "door");
				card.spriteRenderer = Part<SpriteRenderer>(cardObject, "prize");
				// The same dust particles serve both hits and AGAIN.
				card.hitParticles = card.againParticles = Part<ParticleSystem>(cardObject, "dust");
			}
		}

		static void Bow(string path)
		{
			GameObject prefab = Prefab(path);
			BowAndArrowBonus game = prefab.AddComponent<BowAndArrowBonus>();
			game.bow = Part<BowScript>(prefab, "target");
			game.bow.targetCenter = game.bow.transform;
			game.bow.fireingLocation = Child(prefab, "bow").transform;
			// Only RED (radius 0 to 10) and BLACK (radius 40 to 50) are defined, so a radius
			// between 10 and 40 falls in no listed area.
			game.bow.hitAreas = new[]
			{
				new BowScript.TargetHitArea { hitArea = BowAndArrowBonus.HitArea.RED, radiousStart = 0, radiousEnd = 10 },
				new BowScript.TargetHitArea { hitArea = BowAndArrowBonus.HitArea.BLACK, radiousStart = 40, radiousEnd = 50 },
			};
			// The arrow prefab sits under the game's own path.
			game.bow.hitObject = Prefab(path + "/arrow");
			game.powerBar = Part<BowPowerBar>(prefab, "power");
			game.powerBar.powerBarNiddle = Child(game.powerBar.gameObject, "needle").transform;
			game.powerBar.redArea = Part<BoxCollider>(game.powerBar.gameObject, "red");
			// Yellow, green and dark green share one empty array, so only the red area has a
			// collider.
			game.powerBar.yellowArea = game.powerBar.greenArea = game.powerBar.darkGreenArea = new BoxCollider[0];
			game.triesBar = Part<BowTriesBar>(prefab, "tries");
			// Three arrow objects stand for the tries.
			game.triesBar.triesObjects = Children(game.triesBar.gameObject, "arrow", 3);
			game.shootButton = Part<tk2dUIItem>(prefab, "shoot");
			game.scoreText = Part<tk2dTextMesh>(prefab, "score");
		}

		static void Goblet(string path)
		{
			GameObject prefab = Prefab(path);
			prefab.AddComponent<GoldenGobletBonus>();
			GoldenGobletAnimationScript animation = prefab.AddComponent<GoldenGobletAnimationScript>();
			// One sprite serves all four of the queen's moods.
			animation.mirrorQueenNatural = animation.mirrorQueenHappy = animation.mirrorQueenPick = animation.mirrorQueenAngry = new Sprite();
			animation.gameHandlerTextPrefab = Prefab(path + "/text");
			animation.gameHandlerTextPrefab.AddComponent<SpriteRenderer>();
			animation.skullLivesArray = Children(prefab, "skull", 4);
			// Each of the three places holds one pressable goblet, with its own glow renderer as a
			// child.
			animation.gobletsArray = Children(prefab, "place", 3).Select(place =>
			{
				GameObject goblet = Part<tk2dSprite>(place, "goblet").gameObject;
				goblet.AddComponent<tk2dUIItem>();
				goblet.AddComponent<BoxCollider2D>();
				goblet.AddComponent<GoldenGobletRotationScript>();
				goblet.AddComponent<GoldenGobletFloatingScript>();
				goblet.AddComponent<GoldenGobletsGobletScript>().glowSprite = Part<SpriteRenderer>(goblet, "glow");
				return goblet;
			}).ToArray();
			animation.poisonPositionsArray = Children(prefab, "poison", 3);
			animation.poisonCloudPositions = Children(prefab, "cloud", 3);
			animation.poisonVialBody = Child(Child(prefab, "vial"), "body");
			animation.poisonVialCork = Child(prefab, "cork");
			animation.poisonDropPrefab = Prefab(path + "/drop");
			animation.poisonInstantiationPoint = Child(prefab, "drop point");
			animation.poisonCloudParticle = Part<ParticleSystem>(prefab, "poison cloud").gameObject;
			animation.purpleCloudParticle = Part<ParticleSystem>(prefab, "purple cloud").gameObject;
			animation.mirrorQueen = Part<tk2dSprite>(prefab, "queen").gameObject;
			animation.mirrorQueen.AddComponent<SpriteRenderer>();
			animation.queenBackgroundFrame = Part<SpriteRenderer>(prefab, "frame").gameObject;
			animation.gobletContentPrefab = Prefab(path + "/content");
			animation.gobletContentPrefab.AddComponent<tk2dSprite>();
			animation.pointsPrefab = Prefab(path + "/points");
			animation.pointsPrefab.AddComponent<TextMeshPro>();
			animation.scoreTextObject = Part<TextMeshPro>(prefab, "score").gameObject;
			animation.endGamePopup = Child(prefab, "end");
			animation.popupStayPosition = Child(prefab, "popup stay");
			animation.popupPopPosition = Child(prefab, "popup pop");
		}

		static void Skeletons(string path)
		{
			GameObject prefab = Prefab(path);
			prefab.AddComponent<Screen>();
			SkeletonSmashBonus game = prefab.AddComponent<SkeletonSmashBonus>();
			MeshRenderer screen = Part<MeshRenderer>(prefab, "screen");
			screen.sharedMaterial = new Material();
			// The private renderer field is set by name through the Serialized helper, as are the
			// other named fields below.
			Serialized(game, "m_ScreenRenderer", screen);
			// Each hole's index is its position in the list.
			game.holes = Children(prefab, "hole", 3).Select((hole, i) =>
			{
				HoleController controller = hole.AddComponent<HoleController>();
				controller.holeIndex = i;
				return controller;
			}).ToList();
			game.winItemPrefabs = Enumerable.Range(0, 4).Select(i => Prefab(path + "/prize" + i)).ToList();
			game.background = Child(prefab, "background");
			game.skeletonSpawner = Part<SkeletonSpawner>(prefab, "spawner");
			// The spawner and the game share one list of holes.
			game.skeletonSpawner.holes = game.holes;
			game.skeletonSpawner.skeletonPrefab = Prefab(path + "/skeleton");
			game.skeletonSpawner.skeletonPrefab.AddComponent<SpriteRenderer>();
			// The smoke prefab gets its ParticleSystem on the following line.
			game.skeletonSpawner.skeletonPrefab.AddComponent<SkeletonController>().hitSmoke = Prefab(path + "/smoke");
			game.skeletonSpawner.skeletonPrefab.GetComponent<SkeletonController>().hitSmoke.AddComponent<ParticleSystem>();
			game.hammer = Part<HammerController>(prefab, "hammer");
			game.hammer.gameObject.AddComponent<Animator>();
			game.hammer.hammerOutOfScreenPosition = Child(prefab, "hammer away");
			game.hammer.hammerStartPosition = Child(prefab, "hammer start");
			game.hammer.hammerHitPoints = Children(prefab, "hit", 3).ToList();
			game.instructionScreen = Child(prefab, "instruction screen");
			game.instructions = Child(game.instructionScreen, "instructions");
			game.goButton = Part<ClickButton>(game.instructionScreen, "go");
			game.darkenLayer = Child(prefab, "darken");
			game.scoreTextObject = Part<TextMeshPro>(prefab, "score");
			game.finalScore = Child(prefab, "final score");
			game.finalScoreTextObject = Part<TextMeshPro>(game.finalScore, "amount");
			game.bonusCamera = Part<Camera>(prefab, "camera");
		}

		static void Frenzy(string path)
		{
			GameObject prefab = Prefab(path);
			prefab.AddComponent<Screen>();
			FortuneFrenzyBonusController game = prefab.AddComponent<FortuneFrenzyBonusController>();
			game.m_SpinButton = Part<tk2dUIItem>(prefab, "spin");
			FortuneFrenzyWheelDisplayer wheel = Part<FortuneFrenzyWheelDisplayer>(prefab, "wheel");
			// Links the wheel displayer into the controller's private field by name.
			Serialized(game, "m_WheelDisplayer", wheel);
			GameObject rewards = Child(wheel.gameObject, "rewards");
			FortuneFrenzyWheelSlice slice = Part<FortuneFrenzyWheelSlice>(rewards, "slice");
			slice.m_Text = Part<TextMeshPro>(slice.gameObject, "reward");
			Serialized(wheel, "m_Slice", slice.gameObject);
			// This "rewards" object is the one whose z rotation readWheel checks after the spin.
			Serialized(wheel, "RewardsWheel", rewards);
			GameObject multipliers = Child(wheel.gameObject, "multipliers");
			Serialized(wheel, "MultiplierWheel", multipliers);
			// Five multiplier texts are placed under the multiplier wheel.
			Serialized(wheel, "m_MultiplierValuesText", Children(multipliers, "multiplier", 5).Select(value => value.AddComponent<TextMeshPro>()).ToArray());
			GameObject win = Child(wheel.gameObject, "win");
			Serialized(wheel, "m_WinTextContainter", win);
			Serialized(wheel, "m_WinText", Part<TextMeshPro>(win, "score"));
		}

		static void Vault(string path)
		{
			GameObject prefab = Prefab(path);
			VaultController game = prefab.AddComponent<VaultController>();
			game.winText = Part<TextMeshPro>(prefab, "score").gameObject;
			game.timeText = Part<TextMeshPro>(prefab, "time").gameObject;
			// The game's time is set to 5.
			game.time = 5;
			game.startLayer = Child(prefab, "start");
			game.goButton = Button(game.startLayer, "go");
			// The test finds this collider by the name "treasureBox" when it feeds contacts to the
			// coins.
			Part<BoxCollider2D>(prefab, "treasureBox");
			VaultCoinsAndSackSpwaner spawner = Part<VaultCoinsAndSackSpwaner>(prefab, "spawner");
			spawner.leftBound = Child(prefab, "left");
			spawner.rightBound = Child(prefab, "right");
			spawner.yBound = Child(prefab, "top");
			spawner.coin = Prefab(path + "/coin");
			spawner.coin.AddComponent<tk2dSprite>();
			spawner.coin.AddComponent<CircleCollider2D>();
			spawner.coin.AddComponent<Rigidbody2D>();
			// The coin prefab gets the sprite, collider, rigidbody and controller that the test
			// reads and messages.
			spawner.coin.AddComponent<VaultCoinController>();
		}

		static void Bubbles(string path)
		{
			GameObject prefab = Prefab(path);
			BubbleBonusController game = prefab.AddComponent<BubbleBonusController>();
			game.bubbleSpawner = Child(prefab, "spawner");
			// Four small bubbles, then one medium, one large, a gem, a freeze-time and a bomb.
			// Each gets its own prefab, bubble0 to bubble8.
			BUBBLE_TYPE[] types = { BUBBLE_TYPE.BUBBLE_S, BUBBLE_TYPE.BUBBLE_S, BUBBLE_TYPE.BUBBLE_S, BUBBLE_TYPE.BUBBLE_S, BUBBLE_TYPE.BUBBLE_M,
				BUBBLE_TYPE.BUBBLE_L, BUBBLE_TYPE.GEM, BUBBLE_TYPE.FREEZE_TIME, BUBBLE_TYPE.BOMB };
			game.bubbleSpawner.AddComponent<BubbleSpawner>().bubblePrefabs = types.Select((type, i) =>
			{
				GameObject bubble = Prefab(path + "/bubble" + i);
				bubble.AddComponent<BubbleHandler>().bubbleType = type;
				// A bubble's tk2dUIItem child is what Play presses while it is enabled.
				Part<tk2dUIItem>(bubble, "button");
				return bubble;
			}).ToList();
			game.startLayer = Child(prefab, "start");
			game.playButton = Part<tk2dUIItem>(game.startLayer, "play");
			game.autoplayButton = Part<tk2dUIItem>(game.startLayer, "autoplay");
			game.winText = Part<TextMeshPro>(prefab, "score").gameObject;
			game.timeText = Part<TextMeshPro>(prefab, "time").gameObject;
			game.comboLabel = Child(prefab, "combo");
			game.comboText = Part<tk2dTextMesh>(game.comboLabel, "name").gameObject;
			game.comboWinText = Part<tk2dTextMesh>(game.comboLabel, "win").gameObject;
			// The label text is added to the prefab without being assigned to any field.
			Part<tk2dTextMesh>(game.comboLabel, "label");
			game.coinFountainParticle = Part<ParticleSystem>(prefab, "fountain");
			game.bubblePopParticle = Prefab(path + "/pop");
			game.bubblePopParticle.AddComponent<ParticleSystem>();
		}

		[Fact]
		public void JackpotsPayTheirTierAndKeepTheirValues()
		{
			MachineSettings line = Settings("arabianpandaslots");
			// Three tiers: 3 matches from a bet of 10, 4 from 50, and 5 from 100.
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
			// Silver on this machine is raised above its configured 5000 to 7000.
			player.setSilverProgressiveJackpot(line.MACHINE_TAG, 7000);

			var jackpot = new ProgressiveJackpot(config, player, 50, line);
			// Two matches reach no tier, so nothing is paid.
			Assert.Equal(0, jackpot.getWinAmountByNumOfMatches(2));
			Assert.Equal(1000, jackpot.getWinAmountByNumOfMatches(3));
			Assert.Equal(eJackpotType.BRONZE, jackpot.JackpotType);
			// At a bet of 50, five matches reach only silver, so the raised silver value is paid.
			Assert.Equal(7000, jackpot.getWinAmountByNumOfMatches(5)); // gold needs a bet of 100: the best tier reached is silver
			Assert.Equal(eJackpotType.SILVER, jackpot.JackpotType);
			// A bet of 100 reaches gold, which pays its configured 20000.
			Assert.Equal(20000, new ProgressiveJackpot(config, player, 100, line).getWinAmountByNumOfMatches(5));
			config.hasBetMultiplier = true;
			// With the bet multiplier on, a bet of 50 is 5 times the lowest minimum bet of 10, so
			// silver pays 5 × 7000 = 35000.
			Assert.Equal(5 * 7000, new ProgressiveJackpot(config, player, 50, line).getWinAmountByNumOfMatches(4)); // 50 is 5 of the lowest minimum bet

			// Saved values outlive the session; the others start again from the configured ones.
			player.saveDirty();
			PlayerPrefs.FilePath = PlayerPrefs.FilePath;
			// A new Player reads its jackpot values afresh. Silver keeps the saved 7000, while
			// bronze and gold come back at their configured values.
			Player later = new Player();
			later.setInitialProgressiveJackpots(line);
			Assert.Equal((1000L, 7000L, 20000L), (later.getBronzeJackpot(line.MACHINE_TAG), later.getSilverJackpot(line.MACHINE_TAG), later.getGoldJackpot(line.MACHINE_TAG)));
		}
	}
}
