// Stand-in for the Unity engine (no rendering/sound/physics): Camera, Animator, Rigidbody2D, Screen, Network, Profiler, GUILayout, Android bridge.
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine
{
	// EngineHost.Reset calls this: no keys, touches, open keyboard or cached PlayerPrefs carry over to the next run.
	internal static class ServicesHost
	{
		internal static void Reset() { Input.ResetHostState(); PlayerPrefs.ResetHostState(); }
	}

	public sealed class Camera : Behaviour
	{
		public static Camera main => FindObjectOfType<Camera>();
	}

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();

		public float speed { get; set; } = 1f;
		public void SetInteger(string name, int value) => m_Ints[name] = value;
	}

	public sealed class Rigidbody2D : Component
	{
		public bool simulated { get; set; } = true;
		public float gravityScale { get; set; } = 1f;
		public Vector2 velocity { get; set; }

		// No physics runs: the force acts on a mass of 1 for one default fixed step (0.02 s).
		public void AddForce(Vector2 force) => velocity = new Vector2(velocity.x + force.x * 0.02f, velocity.y + force.y * 0.02f);
	}

	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
	}

	public struct NetworkPlayer
	{
		public string ipAddress
		{
			get
			{
				try
				{
					foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
					{
						if (ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
						foreach (UnicastIPAddressInformation a in ni.GetIPProperties().UnicastAddresses)
							if (a.Address.AddressFamily == AddressFamily.InterNetwork) return a.Address.ToString();
					}
				}
				catch (NetworkInformationException) { }
				return "127.0.0.1";
			}
		}
	}

	public class Network
	{
		public static NetworkPlayer player => new NetworkPlayer();
	}

	public sealed class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public sealed class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
	}

	public static class GUILayout
	{
		public static void Label(string text, GUIStyle style) { }
	}

	// The device's Java side is not here: each call is logged and answers nothing (default values), or a stand-in
	// object of its own where an AndroidJavaObject is asked for; native callbacks come back only when the host
	// sends them (the start's "Script.Method args" line).
	public class AndroidJavaObject
	{
		readonly string m_ClassName;
		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
		public void Call(string methodName, params object[] args) => Log(methodName, args);
		public ReturnType Call<ReturnType>(string methodName, params object[] args) => Log<ReturnType>(methodName, args);
		public FieldType GetStatic<FieldType>(string fieldName) => Log<FieldType>(fieldName, null);
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Log<ReturnType>(methodName, args);
		void Log(string member, object[] args) => Debug.Log("[Android stand-in] " + m_ClassName + "." + member + "(" + string.Join(", ", args ?? new object[0]) + ")");
		T Log<T>(string member, object[] args)
		{
			Log(member, args);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(m_ClassName + "." + member) : default;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static long usedHeapSizeLong => Environment.WorkingSet;
	}
}
