using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using MelriRia;
using StandIns;
using UnityEngine;
using Xunit;

namespace MelriRia.Tests
{
	// A start of the program as host/ makes it, against the game server's stand-in on loopback.
	public abstract class StartTest : EngineTest
	{
		protected readonly GameServer server = GameServer.Start();

		protected StartTest()
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			ForgetSingletons();
			Area730.Notifications.AndroidNotifications.ScheduledNotifications.Clear();
		}

		public override void Dispose()
		{
			base.Dispose();
			server.Dispose();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		}

		protected static AppEnvironment app { get { return AppEnvironment.instance; } }

		protected static Player player { get { return Field<Player>(AppEnvironment.instance, "player"); } }

		// The stage the login opens ("lobby", index 1 of host/'s stage list): a prefab of this stage, as no prefabs are written.
		protected class LobbyStage : AbstractStage
		{
			public Player player;
			public override void setPlayer(Player player) { this.player = player; }
			public override string getStageName() { return "lobby"; }
		}

		// The first scene, and its first frame (AppEnvironment.Start).
		protected static void StartGame()
		{
			Prefab("lobby/stage").AddComponent<LobbyStage>();
			GameObject connection = Prefab("connectionstage/stage", new GameObject("stage"));
			connection.AddComponent<ConnectionStage>().m_TextObject = new GameObject("ConnectionText");
			connection.GetComponent<ConnectionStage>().m_TextObject.transform.parent = connection.transform;
			Program.BuildFirstScene();
			EngineLoop.RunFrame();
		}

		// A later start on the same device: the engine and the game's singletons begin afresh, PlayerPrefs come from the file.
		protected static void Restart()
		{
			Application.Quit();
			EngineLoop.Reset();
			ForgetSingletons();
			StartGame();
		}

		// Runs frames, letting the server's replies in, until the condition holds or the wall-clock limit passes.
		protected static bool RunUntil(Func<bool> condition, double seconds = 10)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (!condition())
			{
				if (DateTime.UtcNow > end) return false;
				EngineLoop.RunFrame();
				Thread.Sleep(1);
			}
			return true;
		}

		// Every request sent so far has been answered and handled.
		protected static void Settle()
		{
			Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<ServerRequest>().Length == 0), "a server request was left unfinished");
		}

		protected static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		// A value the prefab holds in a private serialized field (of the component's class or a base class).
		protected internal static void Serialized(object component, string field, object value)
		{
			Type type = component.GetType();
			while (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic) == null) type = type.BaseType;
			type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
		}

		// A prefab that Resources.Load finds at the path: inactive in the scene, as an asset is, until Instantiate copies it.
		protected internal static GameObject Prefab(string resourcePath, GameObject prefab = null)
		{
			var shelf = new GameObject("prefabs");
			shelf.SetActive(false);
			prefab = prefab ?? new GameObject(resourcePath.Replace('/', '-'));
			prefab.transform.parent = shelf.transform;
			var loaded = (Dictionary<(string, Type), UnityEngine.Object>)typeof(Resources).GetField("s_Loaded", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			loaded[(resourcePath, typeof(GameObject))] = prefab;
			return prefab;
		}

		// On a device every start is a new process: the game's static singletons that keep state begin empty.
		static void ForgetSingletons()
		{
			SetStatic(typeof(AppSettingsManager), "instance", null);
			SetStatic(typeof(CoinStoreManager), "_instance", null);
			SetStatic(typeof(PlayerPreferencesSyncer), "m_instance", null);
			Field<System.Collections.IDictionary>(DialogManager.sharedManager(), "dialogsDictonary").Clear();
		}

		static void SetStatic(Type type, string name, object value)
		{
			type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
		}
	}
}
