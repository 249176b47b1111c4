/*
 * Checks each side-experience displayer against the win contract Machine relies on, using one
 * shared machine GameObject, MachineSettings and tag built by the constructor. The helper
 * AssertClaimsOwnWinOnly asks a displayer whether it claims its own win, displays it with an
 * onWinEnd recorder, runs a few frames, and then offers it a win of another type. Displayers that
 * are MonoBehaviours are added to the machine and set up before the check. Dragon chili is driven
 * through a free-spins sequence by hand, and wild path is tested through a prefab whose animation
 * ends at once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	// The side-experience displayers as Machine drives them: a displayer that claims a win pauses the
	// machine until it calls onWinEnd, so every claimed win must reach onWinEnd exactly once, and a
	// displayer must not claim another experience's win.
	public class DisplayerTests : StartTest
	{
		/// <summary>
		/// One tag serves as the settings' MACHINE_TAG, as the constructor argument of the
		/// tag-based displayers and as the folder of the wild path prefab, so all of them name the
		/// same machine.
		/// </summary>
		const string Tag = "TestMachine";
		readonly MachineSettings settings;
		/// <summary>
		/// xUnit builds a new instance for each fact, so every test gets a fresh machine, and
		/// components added in one test do not reach another.
		/// </summary>
		readonly GameObject machine = new GameObject("Machine");

		public DisplayerTests()
		{
			// The config object stays inactive while its fields are filled: Unity delays Awake on
			// a component added to an inactive object until SetActive(true), so Awake only runs
			// once the lists are in place.
			var configObject = new GameObject("GameConfig");
			configObject.SetActive(false);
			GameConfig config = configObject.AddComponent<GameConfig>();
			// Every List<> field left null, public or not, gets an empty list of its own type, so
			// code reading the config finds empty lists rather than null.
			foreach (FieldInfo f in typeof(GameConfig).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (f.GetValue(config) == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(config, Activator.CreateInstance(f.FieldType));
			configObject.SetActive(true);
			new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
			new GameObject("ResourceManager").AddComponent<ResourceManager>();
			settings = new GameObject("MachineSettings").AddComponent<MachineSettings>();
			// The tag must match Tag so that displayers built from settings and those built from
			// the bare tag agree on the machine.
			settings.MACHINE_TAG = Tag;
		}

		// Machine's win contract (Machine.cs onWin): ask, then display with onWinEnd; also offered a foreign win.
		static void AssertClaimsOwnWinOnly(string name, ISideExperienceDisplayer displayer, IWin own, IWin foreign)
		{
			// A null own win marks a displayer that only shows state, so only the foreign-win
			// refusal is checked.
			if (own != null)
			{
				Assert.True(displayer.hasSideExperienceToDisplay(own), name + " does not claim its own win");
				var ends = new List<long>();
				// Every onWinEnd call is recorded with its amount, so both a missing call and a
				// repeated call show up in the count.
				displayer.DisplaySideExperience(own, false, amount => ends.Add(amount));
				// Three frames give displayers that end through coroutines or later frames time to
				// call back before the count is read.
				EngineLoop.RunFrames(3);
				Assert.True(ends.Count == 1 && ends[0] == own.getWinAmount(), name + " ended its win " + ends.Count + " times");
			}
			// The foreign win is offered after the display, so a displayer whose claim changes
			// once it has shown its own win also fails.
			Assert.False(displayer.hasSideExperienceToDisplay(foreign), name + " claims a foreign win");
		}

		[Fact]
		public void EachDisplayerEndsItsOwnWinOnceAndLeavesOthersWinsAlone()
		{
			// Coin rain is the foreign win for every displayer except CoinRain itself, which is
			// offered the lucky call win instead.
			IWin coin = new CoinRainWin(500), lucky = new LuckyCallWin(700);
			AssertClaimsOwnWinOnly("Genie", GenieSideExperienceDisplayer.Create(machine, settings), new GenieSideExperienceWin(new List<GenieSideExperienceSymbolData>()), coin);
			AssertClaimsOwnWinOnly("WildExpanded", WildExpandedSideExperienceDisplayer.Create(machine, settings), new WildExpandedSideExperienceWin(new List<WildExpandedSideExperienceSymbolData>()), coin);
			AssertClaimsOwnWinOnly("JumpingWilds", JumpingWildsSideExperienceDisplayer.Create(machine, settings), new JumpingWildsSideExperienceWin(new List<JumpingWildsSideExperienceSymbolData>()), coin);
			AssertClaimsOwnWinOnly("MatchAny", MatchAnySideExperienceDisplayer.Create(machine, settings), new MatchAnySideExperienceWin(new List<MatchAnySideExperienceSymbolData>()), coin);
			AssertClaimsOwnWinOnly("WildDragon", WildDragonSideExperienceDisplayer.Create(machine, settings, null, null), new WildDragonSideExperienceWin(300, new List<WildDragonSideExperienceSymbolData>()), coin);
			AssertClaimsOwnWinOnly("FreeSpinsConstReelChange", FreeSpinsConstReelChangeDisplayer.Create(machine, settings), new ConstReelsChangedDuringFreeSpinsSideExperienceWin(0, new List<ConstReelsChangedDuringFreeSpinsSymbolData>()), coin);
			AssertClaimsOwnWinOnly("Respin", RespinSideExperienceDisplayer.Create(machine, settings), new RespinSideExperienceWin(new List<RespinSideExperienceSymbolData>(), new RespinsLeftResultData(2, true)), coin);
			AssertClaimsOwnWinOnly("StickySymbols", StickySymbolsSideExperienceDisplayer.Create(machine, settings), new StickySymbolsSideExperienceWin(new List<StickySymbolsSideExperienceSymbolData>(), null), coin);
			AssertClaimsOwnWinOnly("FreeSpinNumberGenerator", FreeSpinNumberGeneratorDisplayer.Create(machine, settings), new FreeSpinNumberGeneratorWin(new FreeSpinNumberGeneratorResultData(5, new[] { 1, 2 })), coin);
			AssertClaimsOwnWinOnly("SelectConstReelByItem", SelectConstReelByItemSideExperienceDisplayer.Create(machine, settings), new SelectConstReelByItemSideExperienceWin(null), coin);
			AssertClaimsOwnWinOnly("OnReelsWild", OnReelsWildDisplayer.Create(machine, settings), new OnReelsWildWin(new List<OnReelsWildSideExperienceSymbolData>()), coin);
			AssertClaimsOwnWinOnly("CoinRain", new CoinRainDisplayer(Tag), coin, lucky);
			AssertClaimsOwnWinOnly("ConsecutiveWins", new ConsecutiveWinsDisplayer(settings, machine), new ConsecutiveWinsSideExperienceWin(null, new List<ConsecutiveWinsSideExperienceSymbolData>()), coin);
			AssertClaimsOwnWinOnly("FreeSpinsSummary", new FreeSpinsSummaryDisplayer(settings), new FreeSpinSummaryWin(10, 1234), coin);
			AssertClaimsOwnWinOnly("Cluedo", new CluedoSideExperienceDisplayer(null, Tag, machine, null), new CluedoSideExperienceWin(new CluedoSideExperienceResultData(true, true, 1500, false), new List<CluedoSideExperienceSymbolData>()), coin);
			AssertClaimsOwnWinOnly("RespinsLeft", new RespinsLeftDisplayer(Tag, machine), new RespinsLeftWin(new RespinsLeftResultData(1, false)), coin);
			AssertClaimsOwnWinOnly("WildLineWinMultiplier", new WildLineWinMultiplierSideExperienceDisplayer(), new WildLineWinMultiplierSideExperienceWin(new List<WildWinLineMultiplierSideExperienceSymbolData>()), coin);
			AssertClaimsOwnWinOnly("LuckyCall", new LuckyCallDisplay(null, Tag), lucky, coin);
			AssertClaimsOwnWinOnly("BunnyHop", new BunnyHopSideExperienceDisplayer(null, Tag, null), new BunnyHopSideExperienceWin(new BunnyHopSideExperienceResultData(0, new List<int>(), new List<eBunnyHopCellType>(), 250, 0)), coin);
			AssertClaimsOwnWinOnly("RewardFromSymbol", new RewardFromSymbolSideExperienceDisplayer(Tag, machine), new RewardFromSymbolSideExperienceWin(new RewardFromSymbolSideExperienceResultData(null, 0, null, 1, 400), null), coin);
			AssertClaimsOwnWinOnly("RewardOnTrigger", new RewardOnTriggerSideExperienceDisplayer(settings, machine), new RewardOnTriggerSideExperienceWin(new RewardOnTriggerSideExperienceResultData(true, null, 0, new List<RewardOnTriggerSideExperienceSymbolData>())), coin);
			AssertClaimsOwnWinOnly("SymbolSideBar", SymbolSideBarSideExperienceDisplayer.Create(machine, Tag, Vector3.zero), new SymbolSideBarSideExperienceWin(900, null, null), coin);
			// These two displayers are components added to the machine and configured through
			// Setup rather than built by a Create factory.
			var frenzy = machine.AddComponent<FrenzyProgressiveValuesSideExpDisplayer>();
			frenzy.Setup(settings, null, 0, null, false);
			AssertClaimsOwnWinOnly("FrenzyProgressiveValues", frenzy, new FrenzyProgressiveValuesSideExperienceWin(null, 800, SideExperienceWinPosition.BEFORE_LINE_DISPLAY), coin);
			var hotRoad = machine.AddComponent<HotRoadExperienceDisplayer>();
			hotRoad.Setup(10);
			AssertClaimsOwnWinOnly("HotRoad", hotRoad, new HotRoadExperienceWin(new HotRoadExperienceResultData(0, 3, 0, SideExperienceWinPosition.AT_SPIN_START)), coin);
			// These show state only and claim no win.
			AssertClaimsOwnWinOnly("Race", RaceSideExperienceDisplayer.Create(machine, settings, null, null), null, coin);
			// The first-time experience is, like the race display, only asked to refuse a foreign
			// win.
			AssertClaimsOwnWinOnly("MachineFirstTimeExperience", new MachineFirstTimeExperience(null, Tag, machine), null, coin);

			// Dragon chili, as the machine prefab holds it: free spins enter, a spin ends, then free spins end without a chili.
			var dragons = new GameObject("DragonChiliAnimator");
			dragons.SetActive(false);
			DragonChiliAnimator animator = dragons.AddComponent<DragonChiliAnimator>();
			animator.reelsBackground = new GameObject("reelsBackground");
			animator.warnningSign = new GameObject("warnningSign");
			animator.warnningSign.AddComponent<SpriteRenderer>();
			var bigDragon = new GameObject("bigDragon");
			// The big dragon is a child of the animator object and starts at the origin, which the
			// final position check compares against.
			bigDragon.transform.parent = dragons.transform;
			animator.bigDragon = bigDragon.AddComponent<DragonChiliBabyDragon>();
			animator.bigDragon.flameObject = new GameObject("flame");
			dragons.SetActive(true);
			DragonChiliDisplayer chili = machine.AddComponent<DragonChiliDisplayer>();
			chili.dragonChiliAnimator = animator;
			var chiliEnds = new List<long>();
			// The first win switches to the scatter animation, as on entering free spins; the
			// method group adds each ended amount to chiliEnds.
			chili.DisplaySideExperience(new DragonChiliSideExperienceWin(null) { SwitchToScatterAnim = true }, false, chiliEnds.Add);
			EngineLoop.RunSeconds(4);
			// A spin ends between the two wins, as it would during free spins.
			chili.DisplaySideExperienceOnSpinEnd();
			// The second win switches back to the normal animation with no chili, as free spins
			// ending do.
			chili.DisplaySideExperience(new DragonChiliSideExperienceWin(null) { SwitchToNormalAnim = true }, false, chiliEnds.Add);
			EngineLoop.RunSeconds(4);
			// Both wins must end exactly once, each with an amount of 0.
			Assert.Equal(new long[] { 0, 0 }, chiliEnds);
			Assert.Equal(0f, bigDragon.transform.position.y, 3); // the big dragon rose and sank back
		}

		// The wild path's animation, as its prefab carries it: ends at once.
		class InstantWildPath : MonoBehaviour, IWildPathAnimationController
		{
			public static int runs;
			public void RunWildPathAnimation(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData, Action onWinEnd) { runs++; onWinEnd(); }
		}

		[Fact]
		public void WildPathClaimsOnlyItsOwnWinsWhichItEnds()
		{
			InstantWildPath.runs = 0;
			// Registers a prefab under the machine tag's folder carrying only the instant
			// controller, which the displayer picks up.
			Prefab(Tag + "/WildPathExperience").AddComponent<InstantWildPath>();
			ISideExperienceDisplayer wildPath = WildPathSideExperienceDisplayer.Create(machine, settings);
			// One frame passes before the contract check, so anything the displayer defers past
			// Create has finished.
			EngineLoop.RunFrame();
			AssertClaimsOwnWinOnly("WildPath", wildPath, new WildPathSideExperienceWin(250, new List<WildPathSideExperienceSymbolData>()), new CoinRainWin(500));
			// Exactly one run shows that displaying the own win went through the prefab's
			// controller once and that the foreign win never started it.
			Assert.Equal(1, InstantWildPath.runs);
		}
	}
}
