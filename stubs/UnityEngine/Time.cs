// Stand-in for the Unity engine (no rendering/sound/physics): Time, advanced by EngineHost.Frame.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch s_clock = Stopwatch.StartNew();
		static float s_timeScale = 1f;
		static double s_time;
		public static float time => (float)s_time;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get => s_timeScale; set => s_timeScale = value < 0f ? 0f : value; }
		public static float realtimeSinceStartup => (float)s_clock.Elapsed.TotalSeconds;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * s_timeScale;
			s_time += (double)dt * s_timeScale;
		}

		internal static void Reset()
		{
			s_time = 0.0;
			deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			s_timeScale = 1f;
		}
	}
}
