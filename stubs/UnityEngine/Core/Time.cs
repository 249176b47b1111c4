// Stand-in for the Unity engine's Time: simulated clock advanced by EngineLoop, so runs are repeatable.
namespace UnityEngine
{
	public static class Time
	{
		private static float s_TimeScale = 1f;

		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }

		public static float unscaledTime { get; internal set; }

		public static float unscaledDeltaTime { get; internal set; }

		public static float realtimeSinceStartup { get; internal set; }

		public static int frameCount { get; internal set; }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float frameTime)
		{
			frameCount++;
			unscaledDeltaTime = frameTime;
			unscaledTime += frameTime;
			realtimeSinceStartup += frameTime;
			deltaTime = frameTime * s_TimeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			s_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
