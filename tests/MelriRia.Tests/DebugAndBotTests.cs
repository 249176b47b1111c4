using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static MelriRia.Tests.MachineFixture;

namespace MelriRia.Tests
{
	// The tester's debug spin services driven as DebugMenu drives them, and the play bot run by the automated play test.
	public class DebugAndBotTests : StartTest
	{
		static void Set(object target, string name, object value)
		{
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		static ISpinService Service(ISpinService service, Player player)
		{
			service.setPlayer(player);
			return service;
		}

		// DebugMenu's result-set panel (no menu prefab exists: its grid and option buttons are made from bare prefabs),
		// a grid button clicked and an option picked for it, then the panel's toggle on.
		static string[][] ForceGrid(IDebugSpinService service, MachineSettings settings, int reel, int row)
		{
			GameObject host = new GameObject("DebugMenu");
			host.SetActive(false);
			DebugMenu menu = host.AddComponent<DebugMenu>();
			GameObject button = new GameObject("button");
			button.AddComponent<tk2dUIItem>();
			new GameObject("label").AddComponent<tk2dTextMesh>().transform.parent = button.transform;
			Set(menu, "spinService", service);
			Set(menu, "initialInstantiationPoint", new GameObject("point"));
			Set(menu, "resultSetButtonPrefab", button);
			Set(menu, "resultSetOptionPrefab", button);
			Set(menu, "resultSetButtonsLayer", new GameObject("buttons"));
			Set(menu, "resultSetOptionsLayer", new GameObject("options"));
			menu.setManualResultSets(settings);

			var grid = Field<DebugMenu.ResultSetButton[][]>(menu, "resultSetButtons");
			var options = Field<DebugMenu.ResultSetButton[]>(menu, "possibleResults");
			grid[reel][row].button.SimulateClick();
			options.First(option => option.itemIdentifier == "WILD").button.SimulateClick();
			service.setResultSet(true);
			return grid.Select(column => column.Select(cell => cell.itemIdentifier).ToArray()).ToArray();
		}

		static string[][] Items(ISpinResult result) =>
			result.resultSet.actualSymbols.Select(column => column.Select(cell => cell.itemIdentifier).ToArray()).ToArray();

		[Fact]
		public void TheDebugServicesSpinTheGridSetInTheDebugMenuUntilItsToggleIsOff()
		{
			Player player = Player(1000);
			player.addBalance(1000000);

			MachineSettings line = Settings("arabianpandaslots");
			var lineService = (DebugSpinService)Service(new DebugSpinService(line, new MachineData(line.MACHINE_TAG)), player);
			string[][] forced = ForceGrid(lineService, line, 2, 1);
			Assert.Equal(Enumerable.Range(0, 5).Select(r => Enumerable.Range(0, 3).Select(w => r == 2 && w == 1 ? "WILD" : "NORMAL_1")), forced);
			Assert.Equal(forced, Items(lineService.spin(10, 20, new SpinOptions())));
			Assert.Equal(forced, Items(lineService.spin(10, 20, new SpinOptions())));
			lineService.setResultSet(false);
			Assert.NotEqual(forced, Items(lineService.spin(10, 20, new SpinOptions())));

			MachineSettings cascade = Settings("retrobonanzaslots");
			var cascadeService = (DebugCascadingSpinService)Service(new DebugCascadingSpinService(cascade, new MachineData(cascade.MACHINE_TAG)), player);
			forced = ForceGrid(cascadeService, cascade, 0, 0);
			Assert.Equal(forced, Items(cascadeService.spin(10, 25, new SpinOptions())));

			// The composite service builds a debug service per table and passes the grid and the toggle to each.
			MachineSettings composite = Settings("robinsonslots");
			var compositeService = (DebugCompositeSpinService)Service(new DebugCompositeSpinService(composite, new MachineData(composite.MACHINE_TAG)), player);
			forced = ForceGrid(compositeService, composite, 1, 1);
			var result = (CompositeSpinResult)compositeService.spin(10, 5, new SpinOptions());
			Assert.Equal(forced, Items(result.getResultForID(0)));
			Settle();
		}

		// The machine stage without its prefabs: the component the bot looks for on the stage, its scripts left out.
		class MachineStage : Machine
		{
			void Awake() { }
			void Start() { }
			void Update() { }
			void OnDisable() { }
		}

		// Its view, never built (the reels need the prefabs): nothing to clear when destroyed.
		class BareView : MachineView
		{
			void OnDestroy() { }
		}

		[Fact]
		public void ThePlayBotSpinsTheMachineUntilItLeavesAndTheAutomatedTestPassesAfterThreeSpins()
		{
			Player player = Player(1000);
			player.addBalance(1000000);
			MachineSettings settings = Settings("arabianpandaslots");
			ISpinService service = Service(new SpinService(settings, new MachineData(settings.MACHINE_TAG)), player);

			// The stage, its view and its GUI, with the machine's part (spin pressed -> the service spins -> the view ends the spin) played by the test.
			new GameObject("stage").AddComponent<MachineStage>();
			MachineView view = new GameObject("MachineView").AddComponent<BareView>();
			view.onNextSpinRequest += _ => null;
			GameObject guiObject = new GameObject("Menu");
			guiObject.SetActive(false);
			MachineGUI gui = guiObject.AddComponent<MachineGUI>();
			gui.spinButton = new GameObject("spin").AddComponent<SpinButton>();
			gui.spinButton.UIButton = gui.spinButton.gameObject.AddComponent<tk2dUIItem>();
			gui.moreGamesButton = new GameObject("more games").AddComponent<tk2dUIItem>();
			guiObject.SetActive(true);
			var spins = new List<ISpinResult>();
			int exits = 0;
			MethodInfo animationEnd = typeof(MachineView).GetMethod("animationEnd", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(ISpinResult), typeof(SPIN_SPEED_SETTINGS) });
			gui.onSpinPressed += speed =>
			{
				spins.Add(service.spin(10, 20, new SpinOptions()));
				animationEnd.Invoke(view, new object[] { spins.Last(), speed });
			};
			gui.onMoreGamesPressed += () => exits++;

			var logs = new List<string>();
			Application.LogCallback log = (message, stack, type) => logs.Add(message);
			Application.logMessageReceived += log;
			new GameObject("TestRunner").AddComponent<UnityTest.TestRunner>();
			new GameObject("MachineTest").AddComponent<MachineAutomaticTest>();
			EngineLoop.FrameTime = 0.1f;

			Assert.True(RunUntil(() => exits > 0));
			Assert.Equal(3f, Time.timeScale);
			Assert.Equal(20, spins.Count);
			Assert.Equal(1000000 + 1000 - 20 * 200 + spins.Sum(spin => spin.winAmount), player.getBalance());
			Assert.Equal(new[] { "IntegrationTest Pass: MachineTest" }, logs.Where(line => line.StartsWith("IntegrationTest")));

			// An error log in the scene fails the automated test.
			Debug.LogError("broken");
			EngineLoop.RunFrame();
			Application.logMessageReceived -= log;
			Assert.Equal("IntegrationTest Fail: MachineTest", logs.Last(line => line.StartsWith("IntegrationTest")));
			Settle();
		}
	}
}
