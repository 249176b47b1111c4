// Stand-in for the Unity engine's PlayerPrefs: values in memory, loaded from and saved to a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private sealed class Stored
		{
			public Dictionary<string, int> Ints { get; set; }
			public Dictionary<string, float> Floats { get; set; }
			public Dictionary<string, string> Strings { get; set; }
		}

		private static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
		private static string s_FilePath;
		private static Dictionary<string, object> s_Values;

		// UNITY_PLAYERPREFS_PATH, else PlayerPrefs.json in the user's local application data; setting it reloads from the new file.
		public static string FilePath
		{
			get
			{
				if (s_FilePath == null)
				{
					var env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_PATH");
					s_FilePath = !string.IsNullOrEmpty(env) ? env
						: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MelriRia", "PlayerPrefs.json");
				}
				return s_FilePath;
			}
			set
			{
				s_FilePath = value;
				s_Values = null;
			}
		}

		private static Dictionary<string, object> Values
		{
			get { return s_Values ??= Read(); }
		}

		private static Dictionary<string, object> Read()
		{
			var values = new Dictionary<string, object>();
			if (!File.Exists(FilePath))
				return values;
			try
			{
				var stored = JsonSerializer.Deserialize<Stored>(File.ReadAllText(FilePath), s_Json);
				foreach (var kv in stored?.Ints ?? new Dictionary<string, int>())
					values[kv.Key] = kv.Value;
				foreach (var kv in stored?.Floats ?? new Dictionary<string, float>())
					values[kv.Key] = kv.Value;
				foreach (var kv in stored?.Strings ?? new Dictionary<string, string>())
					values[kv.Key] = kv.Value;
			}
			catch (Exception e) when (e is JsonException || e is IOException)
			{
				Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
			}
			return values;
		}

		public static void Save()
		{
			if (s_Values == null)
				return;
			var stored = new Stored { Ints = new Dictionary<string, int>(), Floats = new Dictionary<string, float>(), Strings = new Dictionary<string, string>() };
			foreach (var kv in s_Values)
			{
				if (kv.Value is int i)
					stored.Ints[kv.Key] = i;
				else if (kv.Value is float f)
					stored.Floats[kv.Key] = f;
				else
					stored.Strings[kv.Key] = (string)kv.Value;
			}
			var dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(stored, s_Json));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? string.Empty;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		internal static void Reset()
		{
			s_Values = null;
		}
	}
}
