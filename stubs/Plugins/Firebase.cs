// Stand-in for the Firebase Unity SDK (Firebase, Firebase.Analytics): the dependency check succeeds at once
// (a completed task), analytics calls only print what they are given ("[Firebase stand-in]"); ContinueWithOnMainThread
// (Firebase.Extensions) runs its continuation on a later engine frame.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
	/// <summary>
	/// Unlike the real SDK, which checks for Google Play services on Android and may need to
	/// install or update them, this check can never report UnavailableOther, and analytics data
	/// leaves the device in no case.
	/// </summary>
	public enum DependencyStatus { Available, UnavailableOther }

	public sealed class FirebaseApp
	{
		public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
		{
			Debug.Log("[Firebase stand-in] CheckAndFixDependenciesAsync -> " + DependencyStatus.Available);
			return Task.FromResult(DependencyStatus.Available);
		}
	}
}

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		static void Log(string text) => Debug.Log("[Firebase stand-in] " + text);

		public static void SetAnalyticsCollectionEnabled(bool enabled) => Log("SetAnalyticsCollectionEnabled " + enabled);
		public static void SetUserId(string userId) => Log("SetUserId " + userId);
		public static void SetUserProperty(string name, string property) => Log("SetUserProperty " + name + "=" + property);
		public static void SetCurrentScreen(string screenName, string screenClass) => Log("SetCurrentScreen " + screenName + " (" + screenClass + ")");
		public static void LogEvent(string name) => Log("LogEvent " + name);
		public static void LogEvent(string name, string parameterName, string parameterValue) => Log("LogEvent " + name + " " + parameterName + "=" + parameterValue);
		public static void LogEvent(string name, string parameterName, int parameterValue) => Log("LogEvent " + name + " " + parameterName + "=" + parameterValue);
		public static void LogEvent(string name, string parameterName, double parameterValue) => Log("LogEvent " + name + " " + parameterName + "=" + parameterValue);
	}
}

namespace Firebase.Extensions
{
	public static class TaskExtensions
	{
		public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
		{
			var done = new TaskCompletionSource<bool>();
			void Continue()
			{
				if (!task.IsCompleted) { StandInFrames.Later(Continue); return; }
				continuation(task);
				done.SetResult(true);
			}
			StandInFrames.Later(Continue);
			return done.Task;
		}
	}
}
