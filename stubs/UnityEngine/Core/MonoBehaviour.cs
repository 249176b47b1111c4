// Stand-in for the Unity engine's MonoBehaviour: a script with messages, coroutines and delayed invokes.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_OnEnabled;
		internal int m_StartState;

		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null", this);
				return null;
			}
			if (!CanRunCoroutines())
				return null;
			return EngineLoop.StartRoutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = MessageTable.Find(GetType(), methodName, value == null ? 0 : 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
				return null;
			}
			if (!CanRunCoroutines())
				return null;
			return MessageTable.Call(this, m, value) is IEnumerator routine ? EngineLoop.StartRoutine(this, routine, methodName) : null;
		}

		private bool CanRunCoroutines()
		{
			if (m_Destroyed || ((object)m_GameObject != null && !m_GameObject.activeInHierarchy))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!", this);
				return false;
			}
			return true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineLoop.StopRoutines(this, c => ReferenceEquals(c.m_Routine, routine));
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.m_Owner, this))
				routine.Finish(false);
		}

		public void StopCoroutine(string methodName)
		{
			EngineLoop.StopRoutines(this, c => c.m_MethodName == methodName);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopRoutines(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvokes(this, methodName);
		}

		public bool IsInvoking()
		{
			return EngineLoop.HasInvoke(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return EngineLoop.HasInvoke(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
