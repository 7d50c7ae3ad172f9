// Stand-in for the Unity engine (no rendering/sound/physics): Input (keys and touches the host delivers), Touch, TouchScreenKeyboard.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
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
		public static bool GetKey(KeyCode key) => GetKeyDown(key);

		public static int touchCount => s_Touches.Length;
		public static Touch GetTouch(int index) => s_Touches[index];
		public static Touch[] touches => (Touch[])s_Touches.Clone();

		internal static void ResetHostState() { s_KeyFrames.Clear(); s_Touches = new Touch[0]; TouchScreenKeyboard.s_Open = null; }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public sealed class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_Open;

		public string text { get; set; }
		public bool done { get; private set; }
		public bool active { get; set; }

		TouchScreenKeyboard(string text) { this.text = text ?? ""; active = true; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true,
			bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			if (s_Open != null) s_Open.active = false;
			return s_Open = new TouchScreenKeyboard(text);
		}

		// Host side: types the text into the open keyboard and closes it as done. False when no keyboard is open.
		public static bool HostAnswer(string text)
		{
			TouchScreenKeyboard k = s_Open;
			if (k == null) return false;
			s_Open = null;
			k.text = text ?? "";
			k.active = false;
			k.done = true;
			return true;
		}
	}
}
