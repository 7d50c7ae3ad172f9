// Stand-in for the Unity engine (no rendering/sound/physics): Resources.Load (text files, scene prefabs, the host's prefab table) and the placeholder loader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Resources here are only text files in a Resources folder beside the program and GameObjects
	/// built dormant from a MonoBehaviour type name or from the host's table. Each is cached by
	/// type and path until Register replaces that key or Reset clears them all. Unity instead loads
	/// the assets built into the player.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, (Type[] scripts, string[] children)> s_table = new Dictionary<string, (Type[], string[])>();
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Cached(path, typeof(TextAsset)) ?? LoadText(path) ?? Cached(path, typeof(GameObject)) ?? LoadPrefab(path);
		/// <summary>
		/// Unity's Load&lt;T&gt; looks only for an asset of type T. This one casts whatever the
		/// untyped Load finds first, so a text file at the same path as a prefab makes
		/// Load&lt;GameObject&gt; return null.
		/// </summary>
		public static T Load<T>(string path) where T : Object => Load(path) as T;

		static Object Cached(string key, Type type) =>
			s_cache.TryGetValue(type.Name + ":" + key, out Object o) && o ? o : null;

		static Object LoadText(string path)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? ""), name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, name + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(file) != name) continue;
				var asset = new TextAsset(File.ReadAllBytes(file)) { name = name };
				return s_cache[nameof(TextAsset) + ":" + path] = asset;
			}
			return null;
		}

		// "Prefabs/Scenes/<Name>": the MonoBehaviour subclass of that name; other keys: the host's table.
		static GameObject LoadPrefab(string key)
		{
			(Type[] scripts, string[] children) entry;
			const string scenes = "Prefabs/Scenes/";
			if (key.StartsWith(scenes))
			{
				Type t = FindScriptType(key.Substring(scenes.Length));
				if (t == null) return null;
				entry = (new[] { t }, new string[0]);
			}
			else if (!s_table.TryGetValue(key, out entry)) return null;
			GameObject go;
			using (Runtime.Dormant())
			{
				go = new GameObject(key.Substring(key.LastIndexOf('/') + 1));
				foreach (string child in entry.children)
					new GameObject(child).transform.SetParent(go.transform, false);
				foreach (Type t in entry.scripts) go.AddComponent(t);
				Placeholder.Fill(new List<GameObject> { go });
			}
			s_cache[nameof(GameObject) + ":" + key] = go;
			return go;
		}

		static Type FindScriptType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && t.Name == name && !t.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		// The prefab registered as "Script.Field" for a GameObject field (the script or one of its base classes).
		internal static GameObject PrefabForField(Type owner, string field)
		{
			for (Type t = owner; t != null; t = t.BaseType)
			{
				string key = t.Name + "." + field;
				if (s_table.ContainsKey(key)) return Cached(key, typeof(GameObject)) as GameObject ?? LoadPrefab(key);
			}
			return null;
		}

		internal static void Register(string key, Type[] scripts, string[] children)
		{
			s_table[key] = (scripts ?? new Type[0], children ?? new string[0]);
			s_cache.Remove(nameof(GameObject) + ":" + key);
		}

		internal static void Reset() { s_table.Clear(); s_cache.Clear(); }
	}

	// Fills what a scene or prefab file would have assigned: every serialized field of the game's scripts that is
	// still null gets a blank placeholder (see the rules in PlaceholderValue).
	internal static class Placeholder
	{
		const int MaxDepth = 3;
		static List<GameObject> s_context = new List<GameObject>();

		internal static bool IsSerialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

		internal static void Fill(List<GameObject> roots)
		{
			List<GameObject> previous = s_context;
			s_context = roots;
			try { foreach (GameObject root in roots.ToArray()) FillTree(root, 0); }
			finally { s_context = previous; }
		}

		static void FillTree(GameObject go, int depth)
		{
			Transform[] children = go.m_transform.m_children.ToArray();
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb) FillFields(mb, mb.GetType(), mb, depth);
			foreach (Transform child in children) FillTree(child.m_gameObject, depth);
		}

		static void FillFields(object target, Type type, MonoBehaviour owner, int depth)
		{
			for (Type t = type; t != null && !Runtime.IsCoreBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.FieldType.IsValueType || !IsSerialized(f) || f.GetValue(target) != null) continue;
					object v = PlaceholderValue(f, owner, depth);
					if (v != null) f.SetValue(target, v);
				}
		}

		static object PlaceholderValue(FieldInfo f, MonoBehaviour owner, int depth)
		{
			Type ft = f.FieldType;
			if (ft == typeof(string)) return "";
			if (ft.IsArray) return ft.GetArrayRank() == 1 ? ArtItems(ft.GetElementType(), owner, f.Name, depth) : null;
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
			// In a Unity scene an Object field left unassigned stays null. Here it gets a found
			// script, a new child, a registered prefab or a blank asset, so null checks in game
			// code see an object.
			if (typeof(Object).IsAssignableFrom(ft))
			{
				if (f.IsDefined(typeof(HideInInspector), false)) return null;		// cannot be assigned in a scene
				if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly != typeof(Object).Assembly)
				{
					Component present = FindInScene(ft);
					if (present != null) return present;
				}
				if (typeof(Component).IsAssignableFrom(ft))
				{
					if (depth >= MaxDepth || ft.IsAbstract) return null;
					GameObject child = NewChild(owner, f.Name);
					if (typeof(Transform).IsAssignableFrom(ft)) return child.transform;
					Component c = child.AddComponent(ft);
					FillTree(child, depth + 1);
					return c;
				}
				if (ft == typeof(GameObject))
				{
					GameObject prefab = Resources.PrefabForField(owner.GetType(), f.Name);
					if (prefab != null) return prefab;
					foreach (GameObject root in s_context) if (root.name == f.Name) return root;
					foreach (GameObject root in Runtime.LiveObjects()) if (root.m_transform.m_parent == null && root.name == f.Name) return root;
					return NewChild(owner, f.Name);
				}
				if (ft.IsAbstract) return null;
				var asset = (Object)Activator.CreateInstance(ft, true);
				asset.name = f.Name;
				return asset;
			}
			if (ft.IsClass && ft.IsSerializable && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null && depth < MaxDepth)
			{
				object o = Activator.CreateInstance(ft);
				FillFields(o, ft, owner, depth + 1);
				return o;
			}
			return null;
		}

		// The art a scene lists (Sprite[] frames, Image[] pictures) gets a few blank items, enough for the indices the
		// game reads (e.g. the A3 swing's frame 6, Core.cs:832); other arrays stay empty.
		static Array ArtItems(Type type, MonoBehaviour owner, string name, int depth)
		{
			bool art = type == typeof(Sprite) || (type == typeof(UI.Image) && depth < MaxDepth);
			Array items = Array.CreateInstance(type, art ? 8 : 0);
			for (int i = 0; i < items.Length; i++)
				items.SetValue(type == typeof(Sprite) ? Sprite.Create(null, default, default) : (object)NewChild(owner, name).AddComponent<UI.Image>(), i);
			return items;
		}

		// The scene (or prefab) being filled first, then the live scene's active objects.
		static Component FindInScene(Type type)
		{
			foreach (GameObject root in s_context)
			{
				Component c = FindInTree(root, type);
				if (c != null) return c;
			}
			List<Object> live = Runtime.FindActive(type);
			return live.Count > 0 ? (Component)live[0] : null;
		}

		static Component FindInTree(GameObject go, Type type)
		{
			Component c = go.GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in go.m_transform.m_children)
				if ((c = FindInTree(child.m_gameObject, type)) != null) return c;
			return null;
		}

		static GameObject NewChild(MonoBehaviour owner, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			return go;
		}
	}
}
