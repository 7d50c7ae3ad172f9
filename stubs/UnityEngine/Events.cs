// Stand-in for the Unity engine (no rendering/sound/physics): UnityEvent/UnityAction and the EventSystems base types.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> m_Calls = new List<Delegate>();

		protected void Add(Delegate call) { if (call != null) m_Calls.Add(call); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) call(); }
	}

	/// <summary>
	/// Unlike Unity's UnityEvent&lt;T0&gt;, this stub has no Invoke, so listeners added here are
	/// never called.
	/// </summary>
	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour { }

	public class PointerEventData { }
}
