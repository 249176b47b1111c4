using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	// A machine stage as its prefabs hold it (the stage with its Machine, settings, GUI and reels,
	// the machine's settings prefab and its Symbol), opened from the lobby through AppEnvironment.
	public abstract class MachineStageTest : StartTest
	{
		protected Machine machine;
		protected MachineGUI gui;
		protected readonly System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();

		// The prefabs under "<tag>/", the game started, then the stage opened as the lobby opens it.
		protected Machine OpenMachine(string tag, Action<MachineSettings> configure = null, IStageData stageData = null)
		{
			MachineSettings settings = MachineFixture.Settings(tag);
			configure?.Invoke(settings);
			Prefab(tag + "/" + MachineSettings.PREFAB_NAME, settings.gameObject);

			GameObject symbol = Prefab(tag + "/Symbol");
			symbol.AddComponent<Symbol>().sprite = Child(symbol, "sprite").AddComponent<tk2dSprite>();

			Child(Prefab("Prefabs/Effect/SparkelsOnScatter"), "sparkles").AddComponent<ParticleSystem>();
			GameObject levelUp = Prefab(tag + "/LevelUpScreen");
			levelUp.AddComponent<Screen>();
			LevelUpScreen levelUpScreen = levelUp.AddComponent<LevelUpScreen>();
			levelUpScreen.closeButton = Child(levelUp, "close").AddComponent<tk2dUIItem>();
			Serialized(levelUpScreen, "m_LevelTextObject", Label(levelUp, "level"));
			Serialized(levelUpScreen, "m_BonusTextObject", Label(levelUp, "bonus"));

			GameObject stage = Prefab(tag + "/stage");
			stage.AddComponent<MachineSettings>().MACHINE_TAG = tag;
			stage.AddComponent<MachineStageSettings>();
			Machine prefabMachine = stage.AddComponent<Machine>();
			prefabMachine.machineGUI = BuildGUI(Child(stage, "Menu"));
			GameObject reels = Child(stage, "Reels");
			for (int reel = 1; reel <= settings.GetMachineTableDimensions().numOfColumns; reel++)
				Child(reels, "Reel" + reel).AddComponent<Reel>().reelNumber = reel;

			Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) errors.Add(message + "\n" + string.Join("\n", stack.Split((char)10).Take(12))); };
			StartGame();
			Settle();
			if (stageData != null)
				app.setPendingStageData(tag, stageData);
			app.ReplaceStage(tag, StageOpenTriggerType.OpenedFromAnotherStage);
			EngineLoop.RunFrame();
			machine = UnityEngine.Object.FindObjectOfType<Machine>();
			gui = machine.machineGUI;
			return machine;
		}

		static MachineGUI BuildGUI(GameObject menu)
		{
			MachineGUI gui = menu.AddComponent<MachineGUI>();
			gui.spinButton = Child(menu, "spin").AddComponent<SpinButton>();
			gui.spinButton.UIButton = gui.spinButton.gameObject.AddComponent<tk2dUIItem>();
			gui.spinButton.buttonText = Child(gui.spinButton.gameObject, "label").AddComponent<tk2dTextMesh>();
			gui.betUpButton = Child(menu, "bet up").AddComponent<tk2dUIItem>();
			gui.betDownButton = Child(menu, "bet down").AddComponent<tk2dUIItem>();
			gui.moreGamesButton = Child(menu, "more games").AddComponent<tk2dUIItem>();
			gui.betLabel = Child(menu, "bet").AddComponent<tk2dTextMesh>();
			gui.totalBetLabel = Child(menu, "total bet").AddComponent<tk2dTextMesh>();
			gui.balanceLabelObject = Label(menu, "balance");
			gui.winLabelObject = Label(menu, "win");
			gui.premiumBalanceLabelObject = Label(menu, "premium balance");
			gui.levelLabelObject = Label(menu, "level");
			gui.scoreProgressBar = Child(menu, "score").AddComponent<tk2dUIProgressBar>();
			return gui;
		}

		static GameObject Label(GameObject parent, string name)
		{
			GameObject label = Child(parent, name);
			label.AddComponent<tk2dTextMesh>();
			return label;
		}

		// A value the prefab holds in a private serialized field.
		protected static void Serialized(object component, string field, object value)
		{
			component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(component, value);
		}

		protected static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child;
		}
	}
}
