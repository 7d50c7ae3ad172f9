// Stand-in for the Unity engine (no rendering/sound/physics): Debug, writing the log to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Every level goes to standard output with no stack trace, unlike Unity's log.
		/// </summary>
		static void Write(string level, object message) => Console.Out.WriteLine("[" + level + "] " + (message ?? "Null"));
		public static void Log(object message) => Write("Log", message);
		public static void LogFormat(string format, params object[] args) => Write("Log", string.Format(format, args));
		public static void LogWarning(object message) => Write("Warning", message);
		public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args));
		public static void LogError(object message) => Write("Error", message);
		public static void LogErrorFormat(string format, params object[] args) => Write("Error", string.Format(format, args));
		public static void LogException(Exception exception) => Write("Error", exception);
	}
}
