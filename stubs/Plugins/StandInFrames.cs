// Helper shared by the ad and billing stand-ins (not an SDK itself): runs queued actions on a later engine frame,
// the way the real SDKs answer asynchronously on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class StandInFrames
{
	static Runner s_runner;
	static List<Action> s_pending = new List<Action>();

	// Runs the action during the next engine frame. If the runner was destroyed (the host reset the engine),
	// actions queued before that belonged to the old world and are dropped.
	public static void Later(Action action)
	{
		if (s_runner == null)
		{
			s_pending.Clear();
			GameObject go = new GameObject("~StandInFrames");
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_runner = go.AddComponent<Runner>();
		}
		s_pending.Add(action);
	}

	internal sealed class Runner : MonoBehaviour
	{
		void Update()
		{
			if (this != s_runner || s_pending.Count == 0)
				return;
			List<Action> now = s_pending;
			s_pending = new List<Action>();
			foreach (Action action in now)
			{
				try { action(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
