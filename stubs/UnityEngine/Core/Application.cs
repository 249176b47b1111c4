// Stand-in for the Unity engine's Application: log event, quit, platform and scene loading (no scenes exist).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static bool isPlaying
		{
			get { return true; }
		}

		public static RuntimePlatform platform
		{
			// Always LinuxPlayer here, whatever the host; Unity reports the platform actually
			// running.
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MelriRia"); }
		}

		// Calls OnApplicationQuit on every live script, saves PlayerPrefs and marks the run as ending.
		public static void Quit()
		{
			if (EngineLoop.QuitRequested)
				return;
			EngineLoop.Broadcast("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
			EngineLoop.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			// Only logs the address; Unity opens it in the system's browser.
			Debug.Log("Application.OpenURL: " + url);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			Debug.LogWarning("Scene '" + levelName + "' is not part of the build; nothing was loaded.");
			return AsyncOperation.Completed();
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			var handlers = logMessageReceived;
			if (handlers == null)
				return;
			foreach (LogCallback h in handlers.GetInvocationList())
			{
				try
				{
					h(condition, stackTrace, type);
				}
				catch (Exception e)
				{
					System.Console.WriteLine("Exception in a log handler: " + e);
				}
			}
		}

		internal static void Reset()
		{
			targetFrameRate = -1;
		}
	}
}
