using System;
using System.Linq;
using System.Reflection;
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

		// The prefabs under "<tag>/" (stagePrefab adds the stage's own parts), the game started, then the stage opened as the lobby opens it.
		protected Machine OpenMachine(string tag, Action<MachineSettings> configure = null, IStageData stageData = null, Action<GameObject> stagePrefab = null)
		{
			MachineSettings settings = MachineFixture.Settings(tag);
			configure?.Invoke(settings);
			Prefab(tag + "/" + MachineSettings.PREFAB_NAME, settings.gameObject);

			GameObject symbol = Prefab(tag + "/Symbol");
			symbol.AddComponent<Symbol>().sprite = Child(symbol, "sprite").AddComponent<tk2dSprite>();

			Child(Prefab("Prefabs/Effect/SparkelsOnScatter"), "sparkles").AddComponent<ParticleSystem>();
			GameObject levelUp = Prefab(tag + "/LevelUpScreen");
			levelUp.AddComponent<Screen>();
			Parts(levelUp.AddComponent<LevelUpScreen>());
			GameObject scatterScreen = Prefab(tag + "/WinScatterScreen");
			scatterScreen.AddComponent<Screen>();
			Parts(scatterScreen.AddComponent<WinScatterScreen>());

			GameObject stage = Prefab(tag + "/stage", new GameObject("stage"));
			stage.AddComponent<MachineSettings>().MACHINE_TAG = tag;
			stage.AddComponent<MachineStageSettings>();
			Machine prefabMachine = stage.AddComponent<Machine>();
			prefabMachine.machineGUI = Parts(Child(stage, "Menu").AddComponent<MachineGUI>());
			GameObject reels = Child(stage, "Reels");
			for (int reel = 1; reel <= settings.GetMachineTableDimensions().numOfColumns; reel++)
				Child(reels, "Reel" + reel).AddComponent<Reel>().reelNumber = reel;
			stagePrefab?.Invoke(stage);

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

		// The machine's debug menu prefab: its toggles and buttons, the grid and option button prefabs, its scroll area
		// and the camera anchor of its hide button.
		protected static void DebugMenuPrefab(string tag)
		{
			GameObject menuPrefab = Prefab(tag + "/DebugMenu");
			DebugMenu menu = menuPrefab.AddComponent<DebugMenu>();
			GameObject gridButton = Child(menuPrefab, "resultSetButton");
			gridButton.AddComponent<tk2dUIItem>();
			Child(gridButton, "label").AddComponent<tk2dTextMesh>();
			Serialized(menu, "resultSetButtonPrefab", gridButton);
			Serialized(menu, "resultSetOptionPrefab", gridButton);
			Parts(menu);
			menuPrefab.AddComponent<tk2dCameraAnchor>();
			Child(menuPrefab, "ScrollableArea_Vertical");
		}

		// A prefab's parts: each serialized reference the component leaves empty gets a child of that name holding
		// the referenced component (a GameObject a text label); the game's own components get their parts too.
		protected internal static T Parts<T>(T component) where T : Component
		{
			for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type part = field.FieldType;
					bool serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(HideInInspector)) && !field.IsNotSerialized;
					if (!serialized || field.GetValue(component) as UnityEngine.Object != null || !(part == typeof(GameObject) || typeof(Component).IsAssignableFrom(part) && !part.IsAbstract))
						continue;
					GameObject child = Child(component.gameObject, field.Name);
					if (part == typeof(GameObject))
						child.AddComponent<tk2dTextMesh>();
					Component added = part == typeof(GameObject) ? null : part == typeof(Transform) ? child.transform : child.AddComponent(part);
					field.SetValue(component, (object)added ?? child);
					if (added != null && part.Assembly == component.GetType().Assembly && part != component.GetType())
						Parts(added);
				}
			return component;
		}

		protected static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child;
		}
	}
}
