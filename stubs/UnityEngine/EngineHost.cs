// Stand-in for the Unity engine (no rendering/sound/physics): EngineHost, the host's side (frames, scenes, prefab table, pause, reset).
using System;

namespace UnityEngine
{
	public static class EngineHost
	{
		// One frame: Time advances (Time.time/deltaTime by deltaTime * timeScale), pending scene loads, Start for
		// components not started yet, Update, coroutines and invokes, end-of-frame coroutines, then deferred Destroys.
		public static void Frame(float deltaTime) => Runtime.Frame(deltaTime);

		// Root objects (name + scripts added in order); null serialized fields get placeholders, then Awake/OnEnable
		// in scene order; Start on the first Frame. The previous scene's objects are destroyed unless DontDestroyOnLoad.
		public static GameObject[] LoadScene(params (string name, Type[] scripts)[] roots) => Runtime.LoadScene(roots);

		// Resources.Load(key) gives a prefab named key carrying the scripts and named blank children;
		// a key "Script.Field" is the prefab the placeholder loader puts into that GameObject field.
		public static void RegisterPrefab(string key, Type[] scripts, params string[] children) => Resources.Register(key, scripts, children);

		// OnApplicationPause(paused) on every active script that declares it.
		public static void SendApplicationPause(bool paused) => Runtime.SendApplicationPause(paused);

		// Set by Application.Quit(); the start's loop ends when it is true.
		public static bool QuitRequested { get; set; }

		// Destroys every object and clears pending scene loads, prefab table, coroutines and Time (between test runs).
		public static void Reset()
		{
			Runtime.Reset();
			ServicesHost.Reset();
			QuitRequested = false;
		}
	}
}
