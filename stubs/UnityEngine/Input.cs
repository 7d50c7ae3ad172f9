// Stand-in for the Unity engine (no rendering/sound/physics): Input (keys and touches the host delivers), Touch, TouchScreenKeyboard.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27, B = 98
	}

	public enum TouchPhase { Began, Stationary, Ended }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly Dictionary<KeyCode, int> s_KeyFrames = new Dictionary<KeyCode, int>();
		static Touch[] s_Touches = new Touch[0];

		// Host side: the key is down during the next Frame only.
		public static void HostPressKey(KeyCode key) => s_KeyFrames[key] = Time.frameCount + 1;
		// Host side: these touches stay current until changed.
		public static void HostSetTouches(params Touch[] touches) => s_Touches = (Touch[])(touches ?? new Touch[0]).Clone();

		public static bool GetKeyDown(KeyCode key) => s_KeyFrames.TryGetValue(key, out int f) && f == Time.frameCount;

		public static int touchCount => s_Touches.Length;
		public static Touch[] touches => (Touch[])s_Touches.Clone();

		internal static void ResetHostState() { s_KeyFrames.Clear(); s_Touches = new Touch[0]; TouchScreenKeyboard.s_Open = null; }
	}

	public enum TouchScreenKeyboardType { Default }

	public sealed class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_Open;

		public string text { get; private set; }
		public bool done { get; private set; }

		TouchScreenKeyboard(string text) { this.text = text ?? ""; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder) =>
			s_Open = new TouchScreenKeyboard(text);

		// Host side: types the text into the open keyboard and closes it as done. False when no keyboard is open.
		public static bool HostAnswer(string text)
		{
			TouchScreenKeyboard k = s_Open;
			if (k == null) return false;
			s_Open = null;
			k.text = text ?? "";
			k.done = true;
			return true;
		}
	}
}
