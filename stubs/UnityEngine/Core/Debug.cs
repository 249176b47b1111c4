// Stand-in for the Unity engine's Debug: log to the console and raise Application.logMessageReceived.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Debug
	{
		// A development build: the setting UNITY_DEBUG_BUILD (1 or true).
		public static bool isDebugBuild
		{
			get
			{
				// Read from the environment on each call; Unity fixes it by build type, true in
				// the editor.
				var value = System.Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD");
				return value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
			}
		}

		public static void Log(object message)
		{
			Write(LogType.Log, message, null);
		}

		public static void Log(object message, Object context)
		{
			Write(LogType.Log, message, context);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message, null);
		}

		public static void LogWarning(object message, Object context)
		{
			Write(LogType.Warning, message, context);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message, null);
		}

		public static void LogError(object message, Object context)
		{
			Write(LogType.Error, message, context);
		}

		public static void LogException(Exception exception)
		{
			LogException(exception, null);
		}

		public static void LogException(Exception exception, Object context)
		{
			string text = exception.GetType().FullName + ": " + exception.Message;
			System.Console.WriteLine("Exception: " + exception);
			Application.RaiseLog(text, exception.StackTrace ?? string.Empty, LogType.Exception);
		}

		/// <summary>
		/// Context is ignored here; Unity links the message to that object in the editor.
		/// </summary>
		private static void Write(LogType type, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			System.Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			string stack = type == LogType.Log ? string.Empty : new StackTrace(2, false).ToString();
			Application.RaiseLog(text, stack, type);
		}
	}
}
