// Stand-in for the Unity engine (no rendering/sound/physics): the player loop (life cycle, coroutines, invokes, destroys, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs a reduced Unity player loop in each Frame: pending scene loads, Start, Update,
	/// coroutines, invokes, end-of-frame coroutines, then queued destroys.
	/// </summary>
	internal static class Runtime
	{
		sealed class Invocation { public MonoBehaviour owner; public string method; public float next; public int frame; public float rate; }
		sealed class DormantScope : IDisposable { public void Dispose() { s_dormant--; } }

		static readonly List<GameObject> s_objects = new List<GameObject>();		// every GameObject not destroyed, in creation order
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly List<Object> s_destroys = new List<Object>();
		static readonly List<AsyncOperation> s_sceneLoads = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int s_dormant;
		static bool s_inFrame, s_inEndOfFrame;

		internal static bool IsCoreBase(Type t) =>
			t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

		// GameObjects made inside this scope are dormant (prefab assets, or objects being built before they go live).
		internal static IDisposable Dormant() { s_dormant++; return new DormantScope(); }
		internal static void Register(GameObject go) { go.m_dormant = s_dormant > 0; s_objects.Add(go); }
		internal static IEnumerable<GameObject> LiveObjects() { foreach (GameObject go in s_objects) if (go.Live) yield return go; }

		internal static List<Object> FindActive(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in s_objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}

		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			if (s_methods.TryGetValue((type, name, argc), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && !IsCoreBase(t); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argc) { found = m; break; }
			return s_methods[(type, name, argc)] = found;
		}

		// A message to one script; an exception is logged and stops only this call.
		internal static object Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			if (m == null) return null;
			try { return m.Invoke(mb, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		// ---- life cycle ----
		internal static void Added(MonoBehaviour mb)
		{
			s_behaviours.Add(mb);
			if (mb.m_gameObject.activeInHierarchy) Awaken(mb);
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (!mb.m_awoken) { mb.m_awoken = true; Call(mb, "Awake"); }
			if (mb.m_enabled && !mb.m_onEnableCalled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
			{
				mb.m_onEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (active) Activate(go); else Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb.m_destroyed) Awaken(mb);
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
				if (child.m_gameObject.m_activeSelf && go.activeInHierarchy) Activate(child.m_gameObject);
		}

		// The object (and its active children) just left the hierarchy's active part: OnDisable, coroutines stopped.
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb)) continue;
				StopCoroutines(co => ReferenceEquals(co.m_owner, mb));
				if (mb.m_onEnableCalled) { mb.m_onEnableCalled = false; Call(mb, "OnDisable"); }
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
				if (child.m_gameObject.m_activeSelf) Deactivate(child.m_gameObject);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.m_destroyed || !mb.m_awoken || !mb.m_gameObject.activeInHierarchy) return;
			if (mb.m_enabled && !mb.m_onEnableCalled) { mb.m_onEnableCalled = true; Call(mb, "OnEnable"); }
			else if (!mb.m_enabled && mb.m_onEnableCalled) { mb.m_onEnableCalled = false; Call(mb, "OnDisable"); }
		}

		// A built hierarchy joins the scene: no longer dormant, then Awake/OnEnable where active.
		internal static void MakeLive(GameObject root)
		{
			SetLive(root);
			if (root.activeInHierarchy) Activate(root);
		}
		internal static void SetLive(GameObject go)
		{
			go.m_dormant = false;
			foreach (Transform child in go.m_transform.m_children) SetLive(child.m_gameObject);
		}

		// ---- frame ----
		internal static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			s_inFrame = true;
			try
			{
				RunSceneLoads();
				MonoBehaviour[] all = s_behaviours.ToArray();
				foreach (MonoBehaviour mb in all)
					if (!mb.m_destroyed && !mb.m_started && mb.m_awoken && mb.isActiveAndEnabled)
					{
						mb.m_started = true;
						if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, null);
					}
				// Unlike Unity, this loop sends no FixedUpdate or LateUpdate message, so code
				// placed in those methods never runs.
				foreach (MonoBehaviour mb in all)
					if (!mb.m_destroyed && mb.m_started && mb.isActiveAndEnabled) Call(mb, "Update");
				RunCoroutines(false);
				RunInvokes();
				s_inEndOfFrame = true;
				RunCoroutines(true);
				s_inEndOfFrame = false;
				RunDestroys();
			}
			finally { s_inFrame = s_inEndOfFrame = false; }
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.m_destroyed || !owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine, method);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			if (co.m_done) return;
			object current;
			try
			{
				if (!co.m_routine.MoveNext()) { Finish(co); return; }
				current = co.m_routine.Current;
			}
			catch (Exception e) { Debug.LogException(e); Finish(co); return; }
			if (co.m_done) return;
			co.m_wait = Coroutine.Wait.NextFrame;
			co.m_frame = Time.frameCount + 1;
			switch (current)
			{
				case WaitForSeconds w: co.m_wait = Coroutine.Wait.Seconds; co.m_time = Time.time + w.m_seconds; break;
				case WaitForEndOfFrame _:
					co.m_wait = Coroutine.Wait.EndOfFrame;
					co.m_frame = s_inFrame && !s_inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
					break;
				case Coroutine c: WaitOn(co, c); break;
				case IEnumerator nested: WaitOn(co, StartCoroutine(co.m_owner, nested, null)); break;
				case IHostWaitable h: co.m_wait = Coroutine.Wait.Waitable; co.m_waitable = h; break;
			}
		}

		static void WaitOn(Coroutine co, Coroutine other)
		{
			if (other == null || other.m_done) return;
			co.m_wait = Coroutine.Wait.Coroutine;
			other.m_waiters.Add(co);
		}

		static void Finish(Coroutine co)
		{
			co.m_done = true;
			s_coroutines.Remove(co);
			foreach (Coroutine w in co.m_waiters.ToArray()) Step(w);
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (match(co)) { co.m_done = true; s_coroutines.Remove(co); }
		}

		static void RunCoroutines(bool endOfFrame)
		{
			int f = Time.frameCount;
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done || f < co.m_frame) continue;
				bool due;
				if (endOfFrame) due = co.m_wait == Coroutine.Wait.EndOfFrame;
				else switch (co.m_wait)
				{
					case Coroutine.Wait.NextFrame: due = true; break;
					case Coroutine.Wait.Seconds: due = Time.time >= co.m_time; break;
					case Coroutine.Wait.Waitable: due = co.m_waitable.IsDone; break;
					default: due = false; break;
				}
				if (due) Step(co);
			}
		}

		// ---- invokes ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) =>
			s_invokes.Add(new Invocation { owner = mb, method = method, next = Time.time + time, frame = Time.frameCount + 1, rate = rate });

		internal static void CancelInvokes(MonoBehaviour mb, string method) =>
			s_invokes.RemoveAll(i => ReferenceEquals(i.owner, mb) && (method == null || i.method == method));

		static void RunInvokes()
		{
			foreach (Invocation inv in s_invokes.ToArray())
			{
				if (inv.owner.m_destroyed) { s_invokes.Remove(inv); continue; }
				if (Time.frameCount < inv.frame || Time.time < inv.next || !s_invokes.Contains(inv)) continue;
				if (inv.rate > 0f) inv.next += inv.rate; else s_invokes.Remove(inv);
				Call(inv.owner, inv.method);
			}
		}

		// ---- destroy ----
		// Destroy takes effect at the end of the current frame (or of the next one, when called between frames).
		internal static void ScheduleDestroy(Object obj)
		{
			if (Object.Alive(obj)) s_destroys.Add(obj);
		}

		static void RunDestroys()
		{
			for (int i = 0; i < s_destroys.Count; i++) DestroyNow(s_destroys[i]);
			s_destroys.Clear();
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			switch (obj)
			{
				case GameObject go:
					if (go.activeInHierarchy) Deactivate(go);
					var tree = new List<GameObject>();
					Subtree(go, tree);
					foreach (GameObject g in tree)
						foreach (Component c in g.m_components.ToArray())
							if (c is MonoBehaviour mb) Retire(mb);
					foreach (GameObject g in tree)
					{
						foreach (Component c in g.m_components) c.m_destroyed = true;
						g.m_destroyed = true;
						s_objects.Remove(g);
					}
					go.m_transform.m_parent?.m_children.Remove(go.m_transform);
					break;
				// Destroying a single component only marks it destroyed. It stays in its
				// GameObject's component list, and a MonoBehaviour gets no OnDisable or OnDestroy
				// and keeps its running coroutines. Unity removes the component, stops its
				// coroutines and sends those messages.
				default:
					obj.m_destroyed = true;
					break;
			}
		}

		static void Retire(MonoBehaviour mb)
		{
			StopCoroutines(co => ReferenceEquals(co.m_owner, mb));
			CancelInvokes(mb, null);
			s_behaviours.Remove(mb);
			if (mb.m_awoken) Call(mb, "OnDestroy");
		}

		static void Subtree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.m_transform.m_children) Subtree(child.m_gameObject, into);
		}

		// ---- scenes ----
		internal static GameObject[] LoadScene((string name, Type[] scripts)[] roots)
		{
			foreach (GameObject go in s_objects.ToArray())
				if (go.Live && go.m_transform.m_parent == null && !go.m_dontDestroyOnLoad) DestroyNow(go);
			var made = new List<GameObject>();
			using (Dormant())
			{
				foreach (var (name, scripts) in roots)
				{
					var go = new GameObject(name);
					foreach (Type t in scripts) go.AddComponent(t);
					made.Add(go);
				}
				Placeholder.Fill(made);
			}
			foreach (GameObject go in made) SetLive(go);
			foreach (GameObject go in made) if (go.activeInHierarchy) Activate(go);
			return made.ToArray();
		}

		internal static AsyncOperation LoadSceneAsync(int index)
		{
			var op = new AsyncOperation { m_sceneIndex = index, m_startFrame = Time.frameCount };
			s_sceneLoads.Add(op);
			return op;
		}

		static void RunSceneLoads()
		{
			foreach (AsyncOperation op in s_sceneLoads.ToArray())
			{
				// No scene is ever loaded here. Once activation is allowed and a frame has passed,
				// the operation is only marked done, where Unity would replace the scene.
				if (!op.allowSceneActivation || Time.frameCount <= op.m_startFrame) continue;
				s_sceneLoads.Remove(op);
				Debug.LogError("Scene with build index " + op.m_sceneIndex + " couldn't be loaded: the host loads its scene itself (EngineHost.LoadScene).");
				op.isDone = true;
			}
		}

		internal static void SendApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed && mb.m_awoken && mb.m_gameObject.activeInHierarchy) Call(mb, "OnApplicationPause", paused);
		}

		internal static void Reset()
		{
			// Everything is marked destroyed without OnDisable or OnDestroy, unlike Unity's
			// shutdown, which sends both to live scripts.
			foreach (GameObject go in s_objects)
			{
				foreach (Component c in go.m_components) c.m_destroyed = true;
				go.m_destroyed = true;
			}
			s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear();
			s_destroys.Clear(); s_sceneLoads.Clear();
			s_dormant = 0;
			s_inFrame = s_inEndOfFrame = false;
			Resources.Reset();
			Time.Reset();
		}
	}
}
