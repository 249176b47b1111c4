using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using MelriRia;
using UnityEngine;

// Does the Unity player's part and nothing else: builds the first scene's objects with the values
// the scene holds, runs the frame loop until the game quits or the frame limit (--frames N) is
// reached, and closes the player. The log goes to the console through Debug.
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = 6000;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
		}

		// The game's server is a stand-in on loopback; it keeps the synced prefs beside PlayerPrefs.
		string serverStore = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(PlayerPrefs.FilePath), "GameServer.json");
		using (StandIns.GameServer server = StandIns.GameServer.Start(0, serverStore))
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			BuildFirstScene();
			EngineLoop.RunFrames(frames);
			Application.Quit();
		}
		return 0;
	}

	// The scene's objects wake in this order: GameConfig first, as every other script reads it.
	public static void BuildFirstScene()
	{
		AddSceneObject<GameConfig>("GameConfig", config =>
		{
			config.app_id = "vegaswinslots";
			config.app_name = "Vegas Win Slots";
			config.facebook_app_id = "100000000000000";
			config.android_flurry_api_key = "FLURRY-API-KEY";
			config.hasLobby = true;
			config.hasCollectComponent = true;
			config.hasCoinStoreCollectComponent = true;
			config.collectHourDuration = 3;
			config.collectCoinStoreHourDuration = 6;
			config.startingBalance = 2000;
			config.AssetBundles = new List<AssetBundleConfiguration>
			{
				new AssetBundleConfiguration { name = "connectionstage", assetBundleType = AssetBundleType.Lobby },
				new AssetBundleConfiguration { name = "lobby", assetBundleType = AssetBundleType.Lobby },
			};
			config.stageRequirements = new List<StageRequirements>
			{
				new StageRequirements { stageName = "connectionstage", requiredAssetBundles = new List<string> { "connectionstage" } },
				new StageRequirements { stageName = "lobby", requiredAssetBundles = new List<string> { "lobby" } },
			};
		});
		AddSceneObject<Camera>("Main Camera", camera => camera.tag = "MainCamera");
		AddSceneObject<ResourceManager>("ResourceManager", null);
		AddSceneObject<SoundManager>("SoundManager", sound => sound.secondarySource = sound.gameObject.AddComponent<AudioSource>());
		AddSceneObject<ConnectionStage>("stage", stage => stage.m_TextObject = new GameObject("ConnectionText"));
		AddSceneObject<AppEnvironment>("AppEnvironment", null);
	}

	// Like loading a scene object: the component gets its serialized values before it wakes.
	private static T AddSceneObject<T>(string name, Action<T> serializedValues) where T : Component
	{
		GameObject sceneObject = new GameObject(name);
		sceneObject.SetActive(false);
		T component = sceneObject.AddComponent<T>();
		FillLikeUnity(component);
		if (serializedValues != null) serializedValues(component);
		sceneObject.SetActive(true);
		return component;
	}

	// Unity's serializer never leaves a serialized string, list, array or serializable object null.
	private static void FillLikeUnity(object target)
	{
		for (Type type = target.GetType(); type != null && type.Assembly != typeof(Component).Assembly; type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				bool serialized = (field.IsPublic && !field.IsNotSerialized) || field.IsDefined(typeof(SerializeField));
				if (!serialized || field.GetValue(target) != null) continue;
				Type fieldType = field.FieldType;
				if (fieldType == typeof(string)) field.SetValue(target, string.Empty);
				else if (fieldType.IsArray) field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
				else if (typeof(IList).IsAssignableFrom(fieldType) && !fieldType.IsAbstract) field.SetValue(target, Activator.CreateInstance(fieldType));
				else if (fieldType.IsClass && fieldType.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(fieldType) && !typeof(Delegate).IsAssignableFrom(fieldType))
				{
					object value = Activator.CreateInstance(fieldType);
					FillLikeUnity(value);
					field.SetValue(target, value);
				}
			}
		}
	}
}
