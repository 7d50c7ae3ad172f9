// The start: boots the game (GameSetup), runs frames in real time and acts on typed lines between frames.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace GameStart
{
	/// <summary>
	/// Keeps a fixed-rate frame loop on the main thread, while a background thread only queues
	/// console lines. The loop takes at most one queued line per frame, and none while a touch is
	/// held or a wait is pending. It then advances any held touch, runs one engine frame and sleeps
	/// off the rest of the frame time.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// About 0.0333 s. A frame whose work takes 0.010 s is followed by a sleep of about 0.023
		/// s, which keeps the loop near 30 frames per second.
		/// </summary>
		const float FrameSeconds = 1f / 30f;

		/// <summary>
		/// Only the reader thread adds to this queue and only the main loop takes from it. A null
		/// entry marks the end of input.
		/// </summary>
		static readonly BlockingCollection<string> s_lines = new BlockingCollection<string>();
		static double s_busyUntil;        // a touch or a wait holds the next line until this time
		/// <summary>
		/// The fingers of the current touch command. While this is non-null, no further line is
		/// taken, so lines after a touch wait until it has fully ended.
		/// </summary>
		static Touch[] s_held;
		/// <summary>
		/// Stays false until the first frame of the hold. That frame sets s_holdEnd, so the hold
		/// time counts from that frame and not from when the line was typed.
		/// </summary>
		static bool s_holdBegun;
		static double s_holdSeconds, s_holdEnd;
		/// <summary>
		/// Set by quit or by end of input. The loop checks it again right after Act, so quitting
		/// runs no further regular frame.
		/// </summary>
		static bool s_quit;

		public static int Main(string[] args)
		{
			Console.OutputEncoding = Encoding.UTF8;
			GameSetup.Boot();
			Console.WriteLine("[start] data folder: " + Application.persistentDataPath);
			Console.WriteLine("[start] type a command (Script.Method [args] | press LABEL | type TEXT | key NAME | touch x,y [x,y ...] SECONDS | wait SECONDS | pause | resume | quit)");

			// A background thread, so a ReadLine still blocked on the console does not keep the
			// process alive once Main returns.
			var reader = new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null) s_lines.Add(line);
				// The null sentinel lets piped input quit the game when the file runs out, rather
				// than leaving the loop waiting forever.
				s_lines.Add(null);
			}) { IsBackground = true };
			reader.Start();

			Stopwatch clock = Stopwatch.StartNew();
			double last = 0;
			while (!s_quit && !EngineHost.QuitRequested)
			{
				double now = clock.Elapsed.TotalSeconds;
				// Taking one line per frame means that two queued commands such as Script.A and
				// Script.B run on consecutive frames, each seeing the effects of the previous
				// frame.
				if (s_held == null && now >= s_busyUntil && s_lines.TryTake(out string line))
					Act(line, now);
				UpdateTouches(now);
				if (s_quit) break;
				// The frame delta is capped at 0.1 s. A 2 s stall, for example in a slow command,
				// advances the game by only 0.1 s.
				EngineHost.Frame((float)Math.Min(now - last, 0.1));
				last = now;
				// The sleep is measured from the frame's start time, so time spent in Act and
				// Frame counts against the 1/30 s budget. When the budget is overrun, there is no
				// sleep.
				double sleep = last + FrameSeconds - clock.Elapsed.TotalSeconds;
				if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
			}
			if (EngineHost.QuitRequested) Console.WriteLine("[start] Application.Quit");
			// As on a phone, the app gets the pause (the game saves on it) and one more frame before it is ended.
			else { EngineHost.SendApplicationPause(true); EngineHost.Frame(FrameSeconds); }
			GameSetup.Server.Stop();
			return 0;
		}

		// A held touch: Began on its first frame, Stationary after, Ended on the frame when its time is up, then none.
		static void UpdateTouches(double now)
		{
			if (s_held == null) return;
			TouchPhase phase;
			// Ended was handed to Input on the previous frame, so this frame clears the touches
			// and releases s_held. With "touch 10,10 0", frame 1 is Began, frame 2 is Ended and
			// frame 3 clears them.
			if (s_held[0].phase == TouchPhase.Ended)
			{
				s_held = null;
				Input.HostSetTouches();
				return;
			}
			if (!s_holdBegun) { s_holdBegun = true; s_holdEnd = now + s_holdSeconds; phase = TouchPhase.Began; }
			else phase = now >= s_holdEnd ? TouchPhase.Ended : TouchPhase.Stationary;
			// All fingers share one phase because they begin and end together.
			for (int i = 0; i < s_held.Length; i++) s_held[i].phase = phase;
			Input.HostSetTouches(s_held);
		}

		/// <summary>
		/// Splits the line at its first space into a verb and the rest. Fixed verbs are handled in
		/// the switch, and any other verb containing a dot is treated as Script.Method. Exceptions
		/// are printed, so a bad line does not stop the frame loop.
		/// </summary>
		static void Act(string line, double now)
		{
			if (line == null)
			{
				Console.WriteLine("[start] end of input: quitting");
				s_quit = true;
				return;
			}
			line = line.Trim();
			// Blank lines and lines starting with # are skipped, so a piped command file can carry
			// its own comments.
			if (line.Length == 0 || line.StartsWith("#")) return;
			Console.WriteLine("[start] > " + line);
			int space = line.IndexOf(' ');
			string verb = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			try
			{
				switch (verb)
				{
					case "quit": s_quit = true; return;
					case "pause": EngineHost.SendApplicationPause(true); return;
					case "resume": EngineHost.SendApplicationPause(false); return;
					case "type":
						if (!TouchScreenKeyboard.HostAnswer(rest)) Console.WriteLine("[start] no on-screen keyboard is open; nothing typed");
						return;
					case "key":
						if (rest.Equals("Back", StringComparison.OrdinalIgnoreCase)) rest = "Escape";
						// Names are matched case-insensitively. A name starting with a digit is
						// refused because Enum.TryParse would otherwise accept a number such as 13
						// as a KeyCode.
						if (!Enum.TryParse(rest, true, out KeyCode key) || rest.Length == 0 || char.IsDigit(rest[0]))
							Console.WriteLine("[start] unknown key '" + rest + "'; keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode))));
						else
							Input.HostPressKey(key);
						return;
					case "wait":
						if (!TryFloat(rest, out float wait) || wait < 0) Console.WriteLine("[start] wait needs SECONDS, e.g. wait 2");
						else s_busyUntil = now + wait;
						return;
					case "touch": Touch(rest); return;
					// Joining the split arguments collapses runs of spaces and drops the quotes.
					// Both press Play  Game and press "Play Game" look for the label "Play Game".
					case "press": PressLabel(string.Join(" ", SplitArgs(rest))); return;
				}
				if (verb.Contains('.')) { Press(verb, rest); return; }
				Console.WriteLine("[start] unknown command '" + verb + "'");
			}
			catch (Exception e)
			{
				Console.WriteLine("[start] cannot act on '" + line + "': " + e.Message);
			}
		}

		static void Touch(string rest)
		{
			string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// The last part is the hold time, and each earlier part is one finger. "touch 900,500
			// 950,600 3.5" gives fingers 0 and 1, held for 3.5 s.
			if (parts.Length < 2 || !TryFloat(parts[^1], out float seconds) || seconds < 0)
			{
				Console.WriteLine("[start] touch needs one or more x,y and SECONDS, e.g. touch 900,500 950,600 3.5");
				return;
			}
			var touches = new List<Touch>();
			for (int i = 0; i < parts.Length - 1; i++)
			{
				string[] xy = parts[i].Split(',');
				if (xy.Length != 2 || !TryFloat(xy[0], out float x) || !TryFloat(xy[1], out float y))
				{
					Console.WriteLine("[start] '" + parts[i] + "' is not x,y");
					return;
				}
				touches.Add(new Touch { fingerId = i, position = new Vector2(x, y), phase = TouchPhase.Began });
			}
			// Act runs only while s_held is null, so this never replaces a hold in progress.
			// UpdateTouches runs later in the same frame and sends Began on that frame.
			s_held = touches.ToArray();
			s_holdBegun = false;
			s_holdSeconds = seconds;
		}

		// A button press: calls the public method on the active object that carries the script.
		static void Press(string verb, string rest)
		{
			// LastIndexOf keeps a dotted full name intact. For example, Game.UI.Shop.Open looks up
			// "Game.UI.Shop", which FindScript matches on FullName.
			int dot = verb.LastIndexOf('.');
			string scriptName = verb.Substring(0, dot), methodName = verb.Substring(dot + 1);
			Type script = FindScript(scriptName);
			if (script == null)
			{
				Console.WriteLine("[start] no script named '" + scriptName + "'");
				return;
			}
			UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(script);
			if (found.Length == 0)
			{
				Console.WriteLine("[start] no active object carries " + script.Name);
				return;
			}
			string[] args = SplitArgs(rest);
			MethodInfo[] candidates = script.GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.Where(m => m.Name == methodName && !m.IsGenericMethodDefinition).ToArray();
			if (candidates.Length == 0)
			{
				Console.WriteLine("[start] " + script.Name + " has no public method " + methodName);
				return;
			}
			// Overloads are tried in GetMethods order, and the first one whose parameter count
			// matches and whose arguments all parse is called. A string parameter accepts any
			// text, so a string overload can win over a numeric one.
			foreach (MethodInfo method in candidates.Where(m => m.GetParameters().Length == args.Length))
			{
				object[] values = ParseArgs(method.GetParameters(), args);
				if (values == null) continue;
				// The cast holds because FindScript returns only types that derive from Component.
				var target = (Component)found[0];
				if (found.Length > 1) Console.WriteLine("[start] " + found.Length + " active objects carry " + script.Name + "; using '" + target.name + "'");
				try
				{
					object result = method.Invoke(target, values);
					Console.WriteLine("[start] " + script.Name + "." + methodName + " done on '" + target.name + "'"
						+ (method.ReturnType == typeof(void) ? "" : ", returned " + (result ?? "null")));
				}
				catch (TargetInvocationException e)
				{
					// An exception thrown inside the called method is logged through Unity's log,
					// and no other overload is tried. Errors raised by the reflection call itself
					// reach Act's catch.
					Debug.LogException(e.InnerException);
				}
				return;
			}
			Console.WriteLine("[start] no " + script.Name + "." + methodName + " takes (" + string.Join(" ", args) + "); it takes: "
				+ string.Join(" | ", candidates.Select(m => "(" + string.Join(", ", m.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name)) + ")")));
		}

		// A UI button press: invokes the click of the one active Button whose own Text (GetComponentInChildren, as src labels it) reads the label.
		static void PressLabel(string label)
		{
			UnityEngine.UI.Button[] found = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>()
				.Where(b => b.GetComponentInChildren<UnityEngine.UI.Text>()?.text == label).ToArray();
			// Exactly one match is required, so two buttons with the same label are not pressed at
			// random.
			if (found.Length != 1)
			{
				Console.WriteLine("[start] " + (found.Length == 0 ? "no" : found.Length.ToString()) + " active buttons read '" + label + "'; nothing pressed");
				return;
			}
			found[0].onClick.Invoke();
			Console.WriteLine("[start] pressed '" + label + "'");
		}

		static Type FindScript(string name)
		{
			// The game's own assembly is searched first, so its scripts win over same-named
			// Component types in other loaded assemblies.
			foreach (Assembly assembly in new[] { typeof(GameMgr).Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()))
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				Type t = types.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
				if (t != null) return t;
			}
			return null;
		}

		static object[] ParseArgs(ParameterInfo[] parameters, string[] args)
		{
			// Expects as many parameters as arguments, which Press ensures. Returns null when any
			// argument does not convert, for example "3.5" for an int or "yes" for a bool, so that
			// Press moves on to the next overload.
			var values = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Type t = parameters[i].ParameterType;
				string a = args[i];
				if (t == typeof(string)) values[i] = a;
				else if (t == typeof(bool) && bool.TryParse(a, out bool b)) values[i] = b;
				else if (t.IsEnum && Enum.TryParse(t, a, true, out object e)) values[i] = e;
				else if (t.IsPrimitive || t == typeof(decimal))
				{
					// Invariant culture, so "2.5" parses the same on any machine locale.
					try { values[i] = Convert.ChangeType(a, t, CultureInfo.InvariantCulture); }
					catch (Exception) { return null; }
				}
				else return null;
			}
			return values;
		}

		// Space-separated; "double quotes" keep spaces inside one argument.
		static string[] SplitArgs(string rest)
		{
			var args = new List<string>();
			var cur = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char c in rest)
			{
				// A quote only toggles quoting and marks that an argument exists. As a result, a
				// "b c" "" splits into a, "b c" and an empty string, and ab"c d" gives "abc d". An
				// unclosed quote runs to the end of the line.
				if (c == '"') { quoted = !quoted; any = true; }
				else if (c == ' ' && !quoted) { if (any) args.Add(cur.ToString()); cur.Clear(); any = false; }
				else { cur.Append(c); any = true; }
			}
			if (any) args.Add(cur.ToString());
			return args.ToArray();
		}

		/// <summary>
		/// Invariant culture, so a dot is always the decimal point and a comma never is. This lets
		/// "900,500" in touch split cleanly into two numbers.
		/// </summary>
		static bool TryFloat(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
	}
}
