// Stand-in for the Unity engine (no rendering/sound/physics): PlayerPrefs kept in PlayerPrefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Unity writes PlayerPrefs to disk only on Save or on quit. Here each SetInt, SetString and
	/// DeleteAll rewrites the JSON file at once.
	/// </summary>
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store s_Store;
		static string s_File;

		// Loads the file the first time, and again whenever persistentDataPath points elsewhere.
		static Store Current
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (s_Store == null || file != s_File)
				{
					s_File = file;
					s_Store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
				}
				return s_Store;
			}
		}

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Current.Ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) { Store s = Current; s.Strings.Remove(key); s.Ints[key] = value; Save(); }

		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Current.Strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetString(string key, string value) { Store s = Current; s.Ints.Remove(key); s.Strings[key] = value ?? ""; Save(); }

		public static bool HasKey(string key) => Current.Ints.ContainsKey(key) || Current.Strings.ContainsKey(key);
		public static void DeleteAll() { Current.Ints.Clear(); Current.Strings.Clear(); Save(); }

		internal static void ResetHostState() => s_Store = null;

		public static void Save()
		{
			Store s = Current;
			File.WriteAllText(s_File, JsonSerializer.Serialize(s, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
