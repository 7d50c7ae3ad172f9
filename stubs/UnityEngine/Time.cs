// Stand-in for the Unity engine (no rendering/sound/physics): Time, advanced by EngineHost.Frame.
using System.Diagnostics;

namespace UnityEngine
{
	/// <summary>
	/// Steps come from Advance uncapped, unlike Unity, which clamps deltaTime to maximumDeltaTime.
	/// </summary>
	public static class Time
	{
		static readonly Stopwatch s_clock = Stopwatch.StartNew();
		static double s_time;
		public static float time => (float)s_time;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		internal static int frameCount { get; set; }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup => (float)s_clock.Elapsed.TotalSeconds;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			s_time += (double)dt * timeScale;
		}

		internal static void Reset()
		{
			s_time = 0.0;
			deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
