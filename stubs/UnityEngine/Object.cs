// Stand-in for the Unity engine (no rendering/sound/physics): UnityEngine.Object (destroyed-as-null, Destroy, Instantiate, FindObjectOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates UnityEngine.Object: destroyed objects compare equal to null, and Instantiate
	/// rebuilds a GameObject hierarchy and copies its components' fields by reflection, not through
	/// Unity's serializer.
	/// </summary>
	public class Object
	{
		internal bool m_destroyed;
		string m_name = "";

		public string name { get => GetName(); set => SetName(value ?? ""); }
		internal virtual string GetName() => m_name;
		internal virtual void SetName(string value) { m_name = value; }

		internal static bool Alive(Object o) => (object)o != null && !o.m_destroyed;
		public static implicit operator bool(Object exists) => Alive(exists);
		public static bool operator ==(Object x, Object y)
		{
			bool ax = Alive(x), ay = Alive(y);
			return ax && ay ? ReferenceEquals(x, y) : ax == ay;
		}
		public static bool operator !=(Object x, Object y) => !(x == y);
		public override bool Equals(object other) => (other == null || other is Object) && this == other as Object;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Runtime.ScheduleDestroy(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the hierarchy's root (Unity needs a root object; the placeholder scene may have made it a child).
			if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace);

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object o in Runtime.FindActive(typeof(T))) return (T)o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object => Runtime.FindActive(typeof(T)).ConvertAll(o => (T)o).ToArray();
		public static Object[] FindObjectsOfType(Type type) => Runtime.FindActive(type).ToArray();

		// Instantiate: copies the hierarchy and, as Unity's serialization does, each component's serialized fields
		// (game scripts: public or [SerializeField]; engine components: all their state). Object references into the
		// copied hierarchy are remapped onto the copies, others shared; arrays, lists and [Serializable] classes are
		// copied. Non-serialized fields keep what the new component's constructor gives them.
		static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null)
			{
				// Unity copies an asset such as a ScriptableObject through serialization. This
				// copy is shallow instead, so its arrays, lists and class-typed fields stay shared
				// with the original.
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component src, Component dst)>();
			GameObject root;
			using (Runtime.Dormant())
			{
				root = CloneObject(srcRoot, map, pairs);
				foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
			}
			root.name = srcRoot.name + "(Clone)";
			if (parent != null)
			{
				if (worldPositionStays)
				{
					Vector3 p = srcRoot.transform.position; Quaternion r = srcRoot.transform.rotation;
					root.transform.SetParent(parent, false);
					root.transform.position = p; root.transform.rotation = r;
				}
				else root.transform.SetParent(parent, false);
			}
			Runtime.MakeLive(root);
			return original is GameObject ? root : map[original];
		}

		static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.name);
			go.m_activeSelf = src.m_activeSelf;
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyLocal(src.transform);
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				Component d = go.AddComponent(c.GetType());
				map[c] = d;
				pairs.Add((c, d));
				if (c is Behaviour b) ((Behaviour)d).m_enabled = b.m_enabled;
			}
			foreach (Transform child in src.transform.m_children)
				CloneObject(child.gameObject, map, pairs).transform.SetParent(go.transform, false);
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && !Runtime.IsCoreBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (t.Assembly == typeof(Object).Assembly ? !f.IsInitOnly : Placeholder.IsSerialized(f))
						f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case string _: return v;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case Array a:
					Array na = (Array)a.Clone();
					for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
					return na;
			}
			Type t = v.GetType();
			if (t.IsValueType || depth > 7) return v;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			if (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object n = Activator.CreateInstance(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}
}
