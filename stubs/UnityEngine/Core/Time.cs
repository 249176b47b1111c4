// Stand-in for the Unity engine's Time: simulated clock advanced by EngineLoop, so runs are repeatable.
// The totals are kept in double, as the engine does, so long runs don't drift.
namespace UnityEngine
{
	public static class Time
	{
		private static float s_TimeScale = 1f;
		private static double s_Time, s_UnscaledTime;

		public static float time { get { return (float)s_Time; } }

		public static float deltaTime { get; internal set; }

		public static float unscaledTime { get { return (float)s_UnscaledTime; } }

		public static float unscaledDeltaTime { get; internal set; }

		public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }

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
			s_UnscaledTime += frameTime;
			deltaTime = frameTime * s_TimeScale;
			s_Time += deltaTime;
		}

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = 0;
			deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			s_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
