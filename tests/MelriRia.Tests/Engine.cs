using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelriRia.Tests
{
	// Each test starts the engine stand-in afresh, with PlayerPrefs in a file of its own.
	public abstract class EngineTest : IDisposable
	{
		protected readonly string tempDir = Directory.CreateTempSubdirectory("melriria-").FullName;

		protected EngineTest()
		{
			EngineLoop.Reset();
			PlayerPrefs.FilePath = Path.Combine(tempDir, "PlayerPrefs.json");
			UnityEngine.Random.InitState(1234);
		}

		public virtual void Dispose()
		{
			EngineLoop.Reset();
			Directory.Delete(tempDir, true);
		}
	}
}
