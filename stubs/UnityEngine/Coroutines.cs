// Stand-in for the Unity engine (no rendering/sound/physics): yield instructions, Coroutine, AsyncOperation, IHostWaitable.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Anything a coroutine may yield to wait until it is done (AsyncOperation here, WWW in the services part).
	public interface IHostWaitable
	{
		bool IsDone { get; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Waitable, Coroutine }
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal readonly string m_method;
		internal bool m_done;
		internal Wait m_wait;
		internal int m_frame;
		internal float m_time;
		internal IHostWaitable m_waitable;
		internal readonly List<Coroutine> m_waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method) { m_owner = owner; m_routine = routine; m_method = method; }
	}

	public class AsyncOperation : YieldInstruction, IHostWaitable
	{
		internal int m_startFrame;
		internal int m_sceneIndex;
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		bool IHostWaitable.IsDone => isDone;
	}
}
