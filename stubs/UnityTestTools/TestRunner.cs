// Stand-in for the Unity Test Tools' TestRunner: while in the scene it passes every engine log message on to onLogCallbackCalled.
using UnityEngine;

namespace UnityTest
{
	public class TestRunner : MonoBehaviour
	{
		public event Application.LogCallback onLogCallbackCalled;

		void OnEnable()
		{
			Application.logMessageReceived += LogHandler;
		}

		void OnDisable()
		{
			Application.logMessageReceived -= LogHandler;
		}

		void LogHandler(string condition, string stacktrace, LogType type)
		{
			if (onLogCallbackCalled != null)
			{
				onLogCallbackCalled(condition, stacktrace, type);
			}
		}
	}
}
