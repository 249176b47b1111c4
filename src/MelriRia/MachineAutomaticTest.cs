/*
 * Runs an integration test: it creates an AIPlayer and reports a pass once three spins have ended.
 * A failure is flagged by an unhandled exception whose runtime type is exactly System.Exception,
 * or by any test-runner log callback other than Log or Warning.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class MachineAutomaticTest : MonoBehaviour
	{
		private bool testFailed;
		
		private AIPlayer _aiPlayer;

		private int spinCount;

		private const int NumOfSpinsInTest = 3;
		

		
		private void Start()
		{
			AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;

			UnityTest.TestRunner testRunner = FindObjectOfType<UnityTest.TestRunner>();
			if (testRunner != null)
			{
				testRunner.onLogCallbackCalled += LogCallbackHandler;
			}
			
			GameObject aiPlayerObject = new GameObject("AIPlayer");

			_aiPlayer = aiPlayerObject.AddComponent<AIPlayer>();
			_aiPlayer.spinEnded += OnSpinEnded;
		}

		private void HandleUnhandledException(object sender, UnhandledExceptionEventArgs args)
		{
			if (args == null || args.ExceptionObject == null)
			{
				return;
			}

			// The exact type comparison means derived exceptions, such as
			// InvalidOperationException, do not set the flag.
			if (typeof(Exception) != args.ExceptionObject.GetType())
			{
				return;
			}
			
			testFailed = true;
		}
		
		private void LogCallbackHandler(string name, string stack, UnityEngine.LogType logType)
		{
			if (logType == UnityEngine.LogType.Warning || logType == UnityEngine.LogType.Log)
			{
				return;	
			}
			
			testFailed = true;
		}

		private void Update()
		{
			// Once set, the flag is never cleared, so failure is reported again on every frame.
			if (testFailed)
			{
				ReportTestResult(false);
			}
		}

		private void OnSpinEnded()
		{
			spinCount += 1;

			// Equality rather than a greater-than check reports the pass only once, at the third
			// spin.
			if (spinCount == NumOfSpinsInTest)
			{
				ReportTestResult(true);
			}
		}

		private void ReportTestResult(bool testSucceeded)
		{
			if (testSucceeded)
			{
				IntegrationTest.Pass(gameObject);
			}
			else
			{
				IntegrationTest.Fail(gameObject);
			}
		}
	}
}
