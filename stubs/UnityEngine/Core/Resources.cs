// Stand-in for the Unity engine's Resources: TextAssets from the data folder, blank art placeholders, no prefabs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>
		/// Only these five extensions are tried, in this order. Unity also makes TextAssets from
		/// other text files, such as .html and .yaml.
		/// </summary>
		private static readonly string[] s_TextExtensions = { "txt", "xml", "json", "bytes", "csv" };
		private static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

		// The data folder: UNITY_RESOURCES_PATH, else "Resources" beside the binaries.
		internal static string Folder
		{
			get
			{
				var env = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
				return string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "Resources") : env;
			}
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path) || systemTypeInstance == null)
				return null;
			var key = (path, systemTypeInstance);
			if (s_Loaded.TryGetValue(key, out var cached) && cached != null)
				return cached;
			// Load(path) without a type finds whatever asset is at the path.
			foreach (var loaded in s_Loaded)
				if (loaded.Key.Item1 == path && loaded.Value != null && systemTypeInstance.IsInstanceOfType(loaded.Value))
					return loaded.Value;
			Object result = null;
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				result = LoadText(path);
			else if (typeof(Object).IsAssignableFrom(systemTypeInstance) && !typeof(GameObject).IsAssignableFrom(systemTypeInstance)
				&& !typeof(Component).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract)
				result = Placeholder(path, systemTypeInstance);
			if (result != null)
				s_Loaded[key] = result;
			return result;
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest { asset = Load(path, typeof(T)), isDone = true, progress = 1f };
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is unloaded in this stub, and every asset in s_Loaded stays cached until
			// Reset. Unity's UnloadUnusedAssets frees assets that nothing references any more.
			return AsyncOperation.Completed();
		}

		private static TextAsset LoadText(string path)
		{
			foreach (var ext in s_TextExtensions)
			{
				var file = FindFile(Folder, path + "." + ext);
				if (file != null)
					return new TextAsset(File.ReadAllBytes(file)) { name = LastPart(path) };
			}
			return null;
		}

		private static Object Placeholder(string path, Type type)
		{
			try
			{
				var asset = (Object)Activator.CreateInstance(type, true);
				asset.name = LastPart(path);
				return asset;
			}
			catch (MissingMethodException)
			{
				return null;
			}
		}

		private static string LastPart(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}

		// The file at a '/'-separated relative path; each part matches without regard to case, as the engine's lookup does.
		private static string FindFile(string root, string relative)
		{
			var exact = Path.Combine(root, relative.Replace('/', Path.DirectorySeparatorChar));
			if (File.Exists(exact))
				return exact;
			if (!Directory.Exists(root))
				return null;
			string dir = root;
			var parts = relative.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				bool last = i == parts.Length - 1;
				string match = null;
				foreach (var entry in last ? Directory.EnumerateFiles(dir) : Directory.EnumerateDirectories(dir))
				{
					if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
					{
						match = entry;
						break;
					}
				}
				if (match == null)
					return null;
				dir = match;
			}
			return dir;
		}

		internal static void Reset()
		{
			s_Loaded.Clear();
		}
	}
}
