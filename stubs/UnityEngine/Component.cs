// Stand-in for the Unity engine (no rendering/sound/physics): Component, Behaviour, MonoBehaviour (coroutines, InvokeRepeating).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject.m_transform;
		/// <summary>
		/// Read-only here, while Unity's Component.tag also has a setter.
		/// </summary>
		public string tag => m_gameObject.tag;
		internal override string GetName() => m_gameObject.name;
		internal override void SetName(string value) { m_gameObject.name = value; }

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get => m_enabled;
			set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour mb) Runtime.EnabledChanged(mb); }
		}
		/// <summary>
		/// Internal here, though Unity exposes isActiveAndEnabled publicly.
		/// </summary>
		internal bool isActiveAndEnabled => m_enabled && m_gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started, m_onEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null, false);
		public Coroutine StartCoroutine(string methodName, object value) => StartCoroutine(methodName, value, true);

		Coroutine StartCoroutine(string methodName, object value, bool withArg)
		{
			MethodInfo m = Runtime.FindMethod(GetType(), methodName, withArg ? 1 : 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try { routine = (IEnumerator)m.Invoke(this, withArg ? new[] { value } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			return Runtime.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) => Runtime.StopCoroutines(c => ReferenceEquals(c.m_owner, this) && c.m_method == methodName);
		public void StopAllCoroutines() => Runtime.StopCoroutines(c => ReferenceEquals(c.m_owner, this));

		public void InvokeRepeating(string methodName, float time, float repeatRate) => Runtime.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke(string methodName) => Runtime.CancelInvokes(this, methodName);
	}
}
