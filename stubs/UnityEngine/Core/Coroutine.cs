// Stand-in for the Unity engine's Coroutine: one running IEnumerator of a MonoBehaviour, stepped by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, FixedUpdate, Child, Async }

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly string m_MethodName;
		internal bool m_Done;
		internal Wait m_Wait;
		internal int m_WaitSerial;
		internal int m_YieldFrame;
		internal float m_Due;
		internal Coroutine m_Child;
		internal AsyncOperation m_Async;
		private List<Coroutine> m_Waiters;
		private List<Coroutine> m_Nested;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
		}

		// Runs the routine up to its next yield and records what it waits for.
		internal void Step()
		{
			if (m_Done)
				return;
			bool more;
			try
			{
				more = m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e, m_Owner);
				more = false;
			}
			if (m_Done)
				return;
			if (!more)
			{
				Finish(true);
				return;
			}
			SetWait(m_Routine.Current);
		}

		private void SetWait(object y)
		{
			m_WaitSerial++;
			m_YieldFrame = Time.frameCount;
			m_Child = null;
			m_Async = null;
			switch (y)
			{
				case WaitForSeconds w:
					m_Wait = Wait.Seconds;
					m_Due = Time.time + w.m_Seconds;
					break;
				case WaitForEndOfFrame _:
					m_Wait = Wait.EndOfFrame;
					break;
				case WaitForFixedUpdate _:
					m_Wait = Wait.FixedUpdate;
					break;
				case Coroutine c:
					WaitFor(c);
					break;
				case AsyncOperation a:
					m_Wait = Wait.Async;
					m_Async = a;
					break;
				case IEnumerator e:
					m_Nested?.RemoveAll(n => n.m_Done);
					var nested = EngineLoop.StartRoutine(m_Owner, e, null);
					(m_Nested ??= new List<Coroutine>()).Add(nested);
					WaitFor(nested);
					break;
				default:
					m_Wait = Wait.Frame;
					break;
			}
		}

		private void WaitFor(Coroutine c)
		{
			m_Wait = Wait.Child;
			m_Child = c;
			if (!c.m_Done)
				(c.m_Waiters ??= new List<Coroutine>()).Add(this);
		}

		// Whether the routine may go on in a phase of the current frame.
		internal bool Ready(Wait phase)
		{
			if (m_Done)
				return false;
			int frame = Time.frameCount;
			switch (m_Wait)
			{
				case Wait.EndOfFrame:
					return phase == Wait.EndOfFrame;
				case Wait.FixedUpdate:
					return phase == Wait.FixedUpdate && frame > m_YieldFrame;
				case Wait.Frame:
					return phase == Wait.Frame && frame > m_YieldFrame;
				case Wait.Seconds:
					return phase == Wait.Frame && frame > m_YieldFrame && Time.time >= m_Due;
				case Wait.Async:
					return phase == Wait.Frame && frame > m_YieldFrame && (m_Async == null || m_Async.isDone);
				default:
					return phase == Wait.Frame && frame > m_YieldFrame && (m_Child == null || m_Child.m_Done);
			}
		}

		// Ends the routine; waiters on a routine that ran to its end go on at once.
		internal void Finish(bool completed)
		{
			if (m_Done)
				return;
			m_Done = true;
			if (!completed && m_Nested != null)
				foreach (var n in m_Nested)
					n.Finish(false);
			var waiters = m_Waiters;
			m_Waiters = null;
			if (completed && waiters != null)
				foreach (var w in waiters)
					if (!w.m_Done && w.m_Child == this)
						w.Step();
		}
	}
}
