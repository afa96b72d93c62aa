// Stand-in for UnityEngine.MonoBehaviour (Invoke family, coroutines) and the yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void CancelInvoke(string methodName) { Engine.Invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (m_Destroyed || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : -1);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			if (m_Destroyed || !m_GameObject.activeInHierarchy)
				return null;
			return Engine.StartCoroutine(this, routine, methodName);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool finished;
		// What the routine waits for: resume frame, time, end of frame, or an inner coroutine.
		internal int resumeFrame;
		internal float resumeTime = float.NegativeInfinity;
		internal bool endOfFrame;
		internal Coroutine inner;

		internal void Stop()
		{
			finished = true;
			if (inner != null)
				inner.Stop();
		}

		// Runs the routine up to its next yield.
		internal void Step()
		{
			while (!finished)
			{
				bool more;
				try
				{
					more = routine.MoveNext();
				}
				catch (Exception e)
				{
					Engine.ReportException(e, owner);
					more = false;
				}
				if (!more)
				{
					finished = true;
					return;
				}
				object y = routine.Current;
				resumeFrame = Time.frameCount + 1;
				resumeTime = float.NegativeInfinity;
				endOfFrame = false;
				inner = null;
				// Any other yielded value, an AsyncOperation too, waits one frame here; Unity
				// waits for an AsyncOperation to finish.
				if (y is WaitForSeconds)
					resumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
				else if (y is WaitForEndOfFrame)
					endOfFrame = true;
				else if (y is Coroutine)
					inner = (Coroutine)y;
				else if (y is IEnumerator)
					inner = Engine.StartCoroutine(owner, (IEnumerator)y, null);
				if (inner == null || !inner.finished)
					return;
				inner = null;
			}
		}

		internal bool Ready(bool endOfFramePhase)
		{
			if (inner != null)
				return !endOfFramePhase && inner.finished;
			if (endOfFrame)
				return endOfFramePhase;
			return !endOfFramePhase && Time.frameCount >= resumeFrame && Time.time >= resumeTime;
		}
	}
}
