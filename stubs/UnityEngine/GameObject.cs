// Stand-in for the Unity engine (no rendering/sound/physics): GameObject (components, activation, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal readonly Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_dormant;			// a prefab asset or an object still being built: not in the scene, no callbacks
		internal bool m_dontDestroyOnLoad;

		public GameObject() : this("New Game Object") { }

		// Every GameObject carries a RectTransform (a Transform subclass), so both UI code asking for a
		// RectTransform and plain code asking for a Transform find the same component.
		public GameObject(string name)
		{
			this.name = name;
			m_transform = new RectTransform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Runtime.Register(this);
		}

		public Transform transform => m_transform;
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public bool activeSelf => m_activeSelf;
		public bool activeInHierarchy => !m_dormant && ActiveChain;
		internal bool ActiveChain => m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.ActiveChain);
		internal bool Live => !m_dormant && !m_destroyed;

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			if (was != activeInHierarchy) Runtime.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType)) return m_transform;
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour mb) Runtime.Added(mb);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() => m_components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();

		// Depth first over this object and its children, active objects only.
		public T GetComponentInChildren<T>()
		{
			var all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default;
		}
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list)
		{
			if (!go.ActiveChain) return;
			foreach (Component c in go.m_components) if (c is T t) list.Add(t);
			foreach (Transform child in go.m_transform.m_children) Collect(child.m_gameObject, list);
		}

		// By name, among active objects only.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Runtime.LiveObjects())
				if (go.activeInHierarchy && go.name == name) return go;
			return null;
		}
	}
}
