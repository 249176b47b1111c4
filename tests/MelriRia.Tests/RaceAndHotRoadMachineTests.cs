using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace MelriRia.Tests
{
	// The race board in a machine opened for a race, and the hot road cars of a hot road machine, as the machine's displayers drive them.
	public class RaceAndHotRoadMachineTests : MachineStageTest
	{
		const string Tag = "arabianpandaslots";

		static long Shown(string text) => long.Parse(text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);

		// Presses spin and runs the spin to its end (or until a display waits on the player), closing a level-up screen on the way;
		// returns the win shown.
		long Spin(Func<bool> waiting = null)
		{
			gui.spinButton.UIButton.SimulateClick();
			Func<bool> ended = () => gui.betUpButton.enabled && gui.spinButton.UIButton.enabled || waiting != null && waiting();
			Assert.True(RunUntil(() => ended() || Object.FindObjectOfType<LevelUpScreen>() != null));
			Object.FindObjectOfType<LevelUpScreen>()?.closeButton.SimulateClick();
			Assert.True(RunUntil(ended));
			return Shown(gui.winLabelObject.GetComponent<tk2dTextMesh>().text);
		}

		static GameObject Sprite(GameObject parent, string name)
		{
			GameObject child = Child(parent, name);
			child.AddComponent<tk2dSprite>();
			return child;
		}

		static GameObject Row(GameObject parent, string name) => Parts(Child(parent, name).AddComponent<LeaderboardPlayerScript>()).gameObject;

		// The "RaceLeaderboard" prefab: its three sliding states and the bet tooltip are sprites, its rows and podium carry a
		// LeaderboardPlayerScript, three prize labels, and the materials it grays out.
		internal static (RaceLeaderboardScript, Material) BoardPrefab(string tag = Tag)
		{
			GameObject board = Prefab(tag + "/RaceLeaderboard");
			RaceLeaderboardScript script = board.AddComponent<RaceLeaderboardScript>();
			script.minimizedState = Sprite(board, "minimizedState");
			script.semiMinimizedState = Sprite(board, "semiMinimizedState");
			script.fullyOpenedState = Sprite(board, "fullyOpenedState");
			script.bettingRangeObject = Sprite(board, "bettingRangeObject");
			script.leaderboardPlayerPrefabSemi = Row(Prefab("race/rowSemi"), "row");
			script.leaderboardPlayerPrefabFull = Row(Prefab("race/rowFull"), "row");
			script.topThreePlayers = Enumerable.Range(1, 3).Select(i => Row(board, "top" + i)).ToArray();
			script.prizeAreaRankings = Enumerable.Range(1, 3).Select(i => Child(board, "prize" + i).AddComponent<TextMeshPro>()).ToArray();
			Material gray = new Material();
			Serialized(script, "darkeningMaterial", gray);
			Serialized(script, "rendererMat", new Material());
			Serialized(script, "textsMaterialsToDarken", new Material[0]);
			return (Parts(script), gray);
		}

		[Fact]
		public void ARaceMachinesSpinsScoreInTheRaceAndItsBoardShowsThemWithTheBetRangeTimeEndAndConnection()
		{
			server.SetReply("raceleaderboard", "{\"success\":true,\"race\":{\"id\":\"r1\",\"title\":\"Spring race\",\"description\":\"Most coins\",\"type\":\"COLLECT_COINS\",\"min_bet\":200,\"max_bet\":0,\"prize_pool\":6000,\"prizes\":[3000,2000,1000],\"machines\":[\"" + Tag + "\"],\"time_left\":120}," +
				"\"leaderboard\":[{\"id\":\"a\",\"name\":\"Ann\",\"score\":900000}]}");
			(RaceLeaderboardScript _, Material gray) = BoardPrefab();
			// The lobby's race, which learns the race from the server, is handed to the machine as its stage data.
			RaceManager race = new GameObject("RaceManager").AddComponent<RaceManager>();
			OpenMachine(Tag, null, new RaceStageData { raceManager = race });
			Assert.True(race.isRaceEnabled);
			RaceLeaderboardScript board = machine.GetComponentInChildren<RaceLeaderboardScript>();

			// The board opens grayed while the total bet is under the race's 200; a bet raised into the range lights it.
			Assert.True(Shown(gui.totalBetLabel.text) < 200);
			Assert.Equal(1f, gray.GetFloat("_GrayScale"));
			while (Shown(gui.totalBetLabel.text) < 200)
				gui.betUpButton.SimulateClick();
			Assert.Equal(0f, gray.GetFloat("_GrayScale"));
			Assert.Equal("bet_in_range", board.bettingRangeObject.GetComponent<tk2dSprite>().CurrentSprite.name);

			// The spins' wins are the race's score; the board ranks the player under Ann with that score.
			long won = 0;
			for (int spin = 0; won == 0; spin++)
			{
				Assert.True(spin < 15, "no spin won");
				won += Spin();
			}
			Assert.Equal(won, race.playerScore);
			LeaderboardPlayerScript me = board.semiStateScrollableContent.GetComponentsInChildren<LeaderboardPlayerScript>().Single(row => row.background.CurrentSprite.name == "background_me");
			Assert.Equal((2L, won), (Shown(me.rank.text), Shown(me.score.text)));
			Assert.Equal("Spring race", board.semiDynamicTitle.text);
			Assert.InRange(TimeSpan.Parse(board.semiTimerObjectText.text).TotalSeconds - race.raceTimeLeft, 0, 1.5);

			// The race's end shows the race-ended button and collapses the board, removing its rows; a refused poll then
			// shows the lost connection.
			EngineLoop.RunSeconds(race.raceTimeLeft + 1);
			Assert.True(board.minimizedStateRaceEndedButton.gameObject.activeSelf && !board.minimizedStateExpandButton.gameObject.activeSelf);
			Assert.Empty(board.semiStateScrollableContent.GetComponentsInChildren<LeaderboardPlayerScript>());
			server.SetReply("raceleaderboard", "{\"success\":false}");
			Assert.True(RunUntil(() => board.disconnectedButton.gameObject.activeSelf));
			Settle();
			Assert.True(errors.Count == 0, string.Join("\n----\n", errors));
		}

		[Fact]
		public void AHotRoadWinPicksACarAndAwardsItsFreeSpins()
		{
			// The machine's settings: hot road on, extra free spins of 3 or 8, scatters frequent and paying 10 free spins.
			Action<MachineSettings> hotRoad = settings =>
			{
				var config = settings.data.sideExperiencesConfiguration.HotRoadExperienceConfigutarions;
				config.HasHotRoadExperience = true;
				config.rewards = new[] { 3, 8 }.Select(spins => new RewardFromSymbolSideExperience.RewardProperty { type = RewardFromSymbolSideExperience.RewardType.FREE_SPINS, Value = spins, weight = 1 }).ToArray();
				settings.symbolOddsTable.table.Single(odds => odds.symbol == OddsData.SYMBOLS.SCATTER).odds = new[] { 40, 40, 40, 40, 40, 0 };
				settings.payTableData.data.Single(pay => pay.symbolIdentifier == OddsData.SYMBOLS.SCATTER).pay = new[] { 0, 0, 10, 10, 10, 0 };
			};
			GameObject scatterScreen = Prefab(Tag + "/WinScatterScreen");
			scatterScreen.AddComponent<Screen>();
			Parts(scatterScreen.AddComponent<WinScatterScreen>());
			// The stage holds the displayer and its three cars, each a button with an animator.
			OpenMachine(Tag, hotRoad, stagePrefab: stage =>
			{
				HotRoadRacingCar[] prefabCars = Enumerable.Range(1, 3).Select(i =>
				{
					GameObject car = Child(stage, "Car" + i);
					car.AddComponent<tk2dUIItem>();
					car.AddComponent<Animator>();
					return Parts(car.AddComponent<HotRoadRacingCar>());
				}).ToArray();
				Serialized(stage.AddComponent<HotRoadExperienceDisplayer>(), "m_Cars", prefabCars);
			});
			HotRoadRacingCar[] cars = machine.GetComponentsInChildren<HotRoadRacingCar>();

			// Spins until the cars are offered, which is after each has started; the second is picked.
			Func<bool> offered = () => cars.All(car => car.OnCarSelected != null);
			for (int spin = 0; !offered(); spin++)
			{
				Assert.True(spin < 10, "no scatter");
				Spin(offered);
			}
			Assert.True(cars.All(car => car.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("HotRoadCarStartAnimation")));
			cars[1].GetComponent<tk2dUIItem>().SimulateClick();
			Assert.True(cars.All(car => car.OnCarSelected == null));
			Assert.True(cars[1].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("CarSelectionAnimation"));

			// After its selection the car shows the extra free spins, and the scatter's screen awards them with the scatter's 10.
			Assert.True(RunUntil(() => Object.FindObjectOfType<WinScatterScreen>() != null));
			TextMeshPro shown = cars[1].GetComponentsInChildren<TextMeshPro>().Single();
			Assert.True(shown.gameObject.activeInHierarchy);
			Assert.Contains(Shown(shown.text), new long[] { 3, 8 });
			Assert.Equal(10 + Shown(shown.text), Object.FindObjectOfType<WinScatterScreen>().FreeSpins);
			Assert.True(errors.Count == 0, string.Join("\n----\n", errors));
		}
	}
}
