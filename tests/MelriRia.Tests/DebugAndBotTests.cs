/*
 * Drives the debug spin services through the menu that forces their grid, then runs the play bot.
 * ForceGrid builds a DebugMenu for a service and uses its own buttons to put a WILD on one cell.
 * It then turns the menu's toggle on and returns the grid it set, in the [reel][row] shape that
 * Items reads back from a spin. Each service spins that grid while the toggle is on, and spins
 * freely once it is off. A second test opens a machine with the development-build flag set and
 * uses the menu's scatter switch. The last runs the bot with the automated test runner, counting
 * spins and reading the IntegrationTest log lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using static MelriRia.Tests.MachineFixture;

namespace MelriRia.Tests
{
	// The tester's debug spin services driven as DebugMenu drives them, and the play bot run by the automated play test.
	public class DebugAndBotTests : MachineStageTest
	{
		// The menu made by DebugMenu.Create for a service built as Machine.Start builds it in a development build,
		// a grid button clicked and an option picked for it, then the panel's toggle on.
		string[][] ForceGrid(IDebugSpinService service, MachineSettings settings, int reel, int row)
		{
			// The menu's prefab for this machine tag must be in place before DebugMenu.Create
			// builds the menu from it.
			DebugMenuPrefab(settings.MACHINE_TAG);
			((ISpinService)service).setPlayer(player);
			DebugMenu menu = DebugMenu.Create(service, player, null, settings, null);
			// Both button sets are private fields read by reflection; the grid is indexed
			// [reel][row].
			var grid = Field<DebugMenu.ResultSetButton[][]>(menu, "resultSetButtons");
			var options = Field<DebugMenu.ResultSetButton[]>(menu, "possibleResults");
			// Clicking a cell selects it, and clicking the WILD option then sets that one cell;
			// every other cell keeps NORMAL_1.
			grid[reel][row].button.SimulateClick();
			options.First(option => option.itemIdentifier == "WILD").button.SimulateClick();
			// A frame passes before the toggle is set, as it would between two taps.
			EngineLoop.RunFrame();
			// IsOn raises OnToggle only when the value changes, so the menu hears it once here.
			menu.resultSetToggle.IsOn = true;
			return grid.Select(column => column.Select(cell => cell.itemIdentifier).ToArray()).ToArray();
		}

		/// <summary>
		/// Reads the identifiers of the symbols the spin actually landed, in the same shape that
		/// ForceGrid returns.
		/// </summary>
		static string[][] Items(ISpinResult result) =>
			result.resultSet.actualSymbols.Select(column => column.Select(cell => cell.itemIdentifier).ToArray()).ToArray();

		[Fact]
		public void TheDebugServicesSpinTheGridSetInTheDebugMenuUntilItsToggleIsOff()
		{
			StartGame();
			Settle();
			player.addBalance(1000000);

			MachineSettings line = Settings("arabianpandaslots");
			var lineService = new DebugSpinService(line, new MachineData(line.MACHINE_TAG));
			string[][] forced = ForceGrid(lineService, line, 2, 1);
			// With 5 reels of 3 rows and the click at reel 2, row 1, only that cell reads WILD.
			Assert.Equal(Enumerable.Range(0, 5).Select(r => Enumerable.Range(0, 3).Select(w => r == 2 && w == 1 ? "WILD" : "NORMAL_1")), forced);
			// Two spins in a row both land the grid: the forcing holds until the toggle goes off,
			// not for just one spin.
			Assert.Equal(forced, Items(lineService.spin(10, 20, new SpinOptions())));
			Assert.Equal(forced, Items(lineService.spin(10, 20, new SpinOptions())));
			Object.FindObjectOfType<DebugMenu>().resultSetToggle.IsOn = false;
			// The random seed is fixed when each test starts, so the free spin after the toggle
			// goes off is repeatable.
			Assert.NotEqual(forced, Items(lineService.spin(10, 20, new SpinOptions())));

			MachineSettings cascade = Settings("retrobonanzaslots");
			var cascadeService = new DebugCascadingSpinService(cascade, new MachineData(cascade.MACHINE_TAG));
			forced = ForceGrid(cascadeService, cascade, 0, 0);
			Assert.Equal(forced, Items(cascadeService.spin(10, 25, new SpinOptions())));

			// The composite service builds a debug service per table and passes the grid and the toggle to each.
			MachineSettings composite = Settings("robinsonslots");
			var compositeService = new DebugCompositeSpinService(composite, new MachineData(composite.MACHINE_TAG));
			forced = ForceGrid(compositeService, composite, 1, 1);
			var result = (CompositeSpinResult)compositeService.spin(10, 5, new SpinOptions());
			Assert.Equal(forced, Items(result.getResultForID(0)));
			Settle();
		}

		[Fact]
		public void InADevelopmentBuildTheDebugMenusScatterSwitchForcesScattersOnTheNextSpin()
		{
			// The flag makes the machine open as a development build, which is the build that
			// carries the debug menu. The finally block clears it even if opening throws, so later
			// tests never see it set.
			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "1");
			try
			{
				DebugMenuPrefab("arabianpandaslots");
				OpenMachine("arabianpandaslots");
			}
			finally
			{
				Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
			}
			Assert.True(errors.Count == 0, string.Join("\n----\n", errors));
			DebugMenu menu = Object.FindObjectOfType<DebugMenu>();
			EngineLoop.RunFrame();
			// The switch goes off again right after the click, yet the spin is still forced: the
			// click's spin has already taken the switch's state.
			menu.scatterToggle.IsOn = true;
			gui.spinButton.UIButton.SimulateClick();
			menu.scatterToggle.IsOn = false;
			Assert.True(RunUntil(() => Object.FindObjectOfType<WinScatterScreen>() != null));
			WinScatterScreen scatterScreen = Object.FindObjectOfType<WinScatterScreen>();
			Assert.Equal(20, scatterScreen.FreeSpins);
			EngineLoop.RunSeconds(1);
			scatterScreen.m_CloseButton.SimulateClick();
			// The label reaches 19 only once the first of the 20 free spins has started after the
			// scatter screen closes.
			Assert.True(RunUntil(() => gui.freeSpinsLabelObject.GetComponent<tk2dTextMesh>().text == "19"));
			Assert.True(errors.Count == 0, string.Join("\n----\n", errors));
		}
		[Fact]
		public void ThePlayBotSpinsTheMachineUntilItLeavesAndTheAutomatedTestPassesAfterThreeSpins()
		{
			OpenMachine("arabianpandaslots");
			Settle();
			var logs = new List<string>();
			// Every logged message is captured, so the runner's pass and fail lines can be read.
			Application.LogCallback log = (message, stack, type) => logs.Add(message);
			Application.logMessageReceived += log;
			new GameObject("TestRunner").AddComponent<UnityTest.TestRunner>();
			new GameObject("MachineTest").AddComponent<MachineAutomaticTest>();
			// The frame lets the runner and the test start, which creates the AIPlayer whose
			// spinEnded is hooked below.
			EngineLoop.RunFrame();
			int spins = 0;
			Object.FindObjectOfType<AIPlayer>().spinEnded += () => spins++;
			// Each frame now advances 0.1 seconds of game time, so RunUntil reaches the bot's 20
			// spins in fewer frames.
			EngineLoop.FrameTime = 0.1f;

			// The bot spins its 20 spins, closing what opens on the way, then leaves through the more-games button.
			Assert.True(RunUntil(() => Object.FindObjectOfType<Machine>() == null, 30), string.Join("\n----\n", errors));
			Assert.Equal(3f, Time.timeScale);
			Assert.Equal(20, spins);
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
