// Part of the Unity engine stand-in (its own API, not the engine's): the frame loop, object registry and script lifecycle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Due;
			public float Repeat;
			public bool Cancelled;
		}

		public const float DefaultFrameTime = 1f / 60f;

		private static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		private static readonly List<(Object obj, float due)> s_Destroys = new List<(Object, float)>();
		private static bool s_InFrame;

		// Simulated length of one frame in seconds (unscaled).
		public static float FrameTime { get; set; } = DefaultFrameTime;

		// True after Application.Quit; RunFrames, RunUntil and RunSeconds stop early.
		public static bool QuitRequested { get; internal set; }

		public static void RunFrame()
		{
			if (s_InFrame)
				throw new InvalidOperationException("EngineLoop.RunFrame was called from inside a frame.");
			s_InFrame = true;
			try
			{
				Time.Advance(FrameTime);
				RunStarts();
				// FixedUpdate and WaitForFixedUpdate run exactly once per frame, on the frame's
				// own step; Unity runs them zero or more times per frame on its fixed timestep.
				SendToRunning("FixedUpdate");
				Resume(Coroutine.Wait.FixedUpdate);
				SendToRunning("Update");
				Resume(Coroutine.Wait.Frame);
				RunInvokes();
				SendToRunning("LateUpdate");
				Resume(Coroutine.Wait.EndOfFrame);
				RunDestroys();
				s_Objects.RemoveAll(o => o.m_Destroyed);
				s_Behaviours.RemoveAll(b => b.m_Destroyed);
				s_Coroutines.RemoveAll(c => c.m_Done);
			}
			finally
			{
				s_InFrame = false;
			}
		}

		public static void RunFrames(int frames)
		{
			for (int i = 0; i < frames && !QuitRequested; i++)
				RunFrame();
		}

		// Runs frames until the condition holds (checked before each frame) or maxFrames have run; returns the condition.
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				if (QuitRequested)
					return false;
				RunFrame();
			}
			return condition();
		}

		// Runs as many frames as cover the given unscaled seconds.
		public static void RunSeconds(float seconds)
		{
			RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-3));
		}

		// Destroys and forgets every object, rewinds Time and forgets PlayerPrefs and the quit request; log handlers stay, as the project's static listeners do.
		public static void Reset()
		{
			if (s_InFrame)
				throw new InvalidOperationException("EngineLoop.Reset was called from inside a frame.");
			foreach (var go in s_Objects.ToArray())
				if (!go.m_Destroyed && (object)go.transform.m_Parent == null)
					DestroyNow(go);
			foreach (var c in s_Coroutines)
				c.Finish(false);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_PendingStart.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			QuitRequested = false;
			FrameTime = DefaultFrameTime;
			Time.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			Resources.Reset();
		}

		public static void SendApplicationPause(bool paused)
		{
			Broadcast("OnApplicationPause", paused, true);
		}

		public static void SendApplicationFocus(bool focused)
		{
			Broadcast("OnApplicationFocus", focused, true);
		}

		internal static void Broadcast(string message, object arg, bool hasArg)
		{
			foreach (var mb in s_Behaviours.ToArray())
				if (mb.isActiveAndEnabled)
					MessageTable.Send(mb, message, arg, hasArg);
		}

		// ---- registry ----

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
		}

		internal static void Register(MonoBehaviour mb)
		{
			s_Behaviours.Add(mb);
		}

		internal static IEnumerable<GameObject> AllGameObjects()
		{
			foreach (var go in s_Objects.ToArray())
				if (!go.m_Destroyed)
					yield return go;
		}

		// Live objects of a type on active GameObjects, as FindObjectOfType sees them.
		internal static IEnumerable<Object> LiveObjects(Type type)
		{
			foreach (var go in AllGameObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (var c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
						yield return c;
			}
		}

		// ---- lifecycle ----

		// Awake once, then OnEnable if enabled and active; schedules Start.
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				MessageTable.Send(mb, "Awake");
			}
			Enable(mb);
		}

		private static void Enable(MonoBehaviour mb)
		{
			if (!mb.m_Enabled || mb.m_OnEnabled || mb.m_Destroyed || mb.m_Destroying || !mb.m_GameObject.activeInHierarchy)
				return;
			mb.m_OnEnabled = true;
			if (mb.m_StartState == 0)
			{
				mb.m_StartState = 1;
				s_PendingStart.Add(mb);
			}
			MessageTable.Send(mb, "OnEnable");
		}

		private static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_OnEnabled)
				return;
			mb.m_OnEnabled = false;
			MessageTable.Send(mb, "OnDisable");
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || (object)mb.m_GameObject == null || !mb.m_Awoken)
				return;
			if (mb.m_Enabled)
				Enable(mb);
			else
				Disable(mb);
		}

		// The object (and its active children) became active in the hierarchy.
		internal static void Activate(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy || go.m_Destroying)
					return;
				if (c is MonoBehaviour mb && !mb.m_Destroyed)
					Wake(mb);
			}
			foreach (var child in go.transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy)
					Activate(child.m_GameObject);
		}

		// The object (and its active children) became inactive: OnDisable, and their coroutines stop.
		internal static void Deactivate(GameObject go, bool destroying = false)
		{
			foreach (var c in go.m_Components.ToArray())
			{
				if (!destroying && go.activeInHierarchy)
					return;
				if (c is MonoBehaviour mb)
				{
					StopRoutines(mb, r => true);
					Disable(mb);
				}
			}
			foreach (var child in go.transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf)
					Deactivate(child.m_GameObject, destroying);
		}

		private static void RunStarts()
		{
			for (int guard = 0; s_PendingStart.Count > 0 && guard < 100; guard++)
			{
				var batch = s_PendingStart.ToArray();
				s_PendingStart.Clear();
				foreach (var mb in batch)
				{
					if (mb.m_Destroyed || mb.m_StartState != 1)
						continue;
					if (!mb.m_OnEnabled)
					{
						mb.m_StartState = 0;
						continue;
					}
					mb.m_StartState = 2;
					MessageTable.Send(mb, "Start");
				}
			}
		}

		private static void SendToRunning(string message)
		{
			foreach (var mb in s_Behaviours.ToArray())
				if (mb.m_OnEnabled && mb.m_StartState == 2 && !mb.m_Destroyed)
					MessageTable.Send(mb, message);
		}

		// ---- coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, System.Collections.IEnumerator routine, string methodName)
		{
			var c = new Coroutine(owner, routine, methodName);
			s_Coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void StopRoutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (var c in s_Coroutines.ToArray())
				if (!c.m_Done && ReferenceEquals(c.m_Owner, owner) && match(c))
					c.Finish(false);
		}

		private static void Resume(Coroutine.Wait phase)
		{
			var batch = s_Coroutines.ToArray();
			var serials = new int[batch.Length];
			for (int i = 0; i < batch.Length; i++)
				serials[i] = batch[i].m_WaitSerial;
			for (int i = 0; i < batch.Length; i++)
				if (batch[i].m_WaitSerial == serials[i] && batch[i].Ready(phase))
					batch[i].Step();
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + time, Repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			foreach (var e in s_Invokes)
				if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method))
					e.Cancelled = true;
		}

		internal static bool HasInvoke(MonoBehaviour owner, string method)
		{
			foreach (var e in s_Invokes)
				if (!e.Cancelled && ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method))
					return true;
			return false;
		}

		private static void RunInvokes()
		{
			foreach (var e in s_Invokes.ToArray())
			{
				if (e.Cancelled || Time.time < e.Due)
					continue;
				if (e.Owner.m_Destroyed)
				{
					e.Cancelled = true;
					continue;
				}
				if (e.Repeat > 0f)
					e.Due += e.Repeat;
				else
					e.Cancelled = true;
				var m = MessageTable.Find(e.Owner.GetType(), e.Method, 0);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.", e.Owner);
				else if (MessageTable.Call(e.Owner, m, null) is System.Collections.IEnumerator routine && !e.Owner.m_Destroyed)
					e.Owner.StartCoroutine(routine);
			}
			s_Invokes.RemoveAll(e => e.Cancelled);
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_Destroys.Add((obj, Time.time + Math.Max(0f, delay)));
		}

		private static void RunDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				float now = Time.time;
				var due = s_Destroys.FindAll(d => d.due <= now);
				if (due.Count == 0)
					return;
				s_Destroys.RemoveAll(d => d.due <= now);
				foreach (var d in due)
					DestroyNow(d.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed || obj.m_Destroying)
				return;
			switch (obj)
			{
				case GameObject go:
					MarkDestroying(go);
					Deactivate(go, true);
					DestroyTree(go);
					var parent = go.transform.m_Parent;
					if ((object)parent != null)
					{
						parent.m_Children.Remove(go.transform);
						go.transform.m_Parent = null;
					}
					break;
				case Transform _:
					Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
					break;
				case Component c:
					c.m_Destroying = true;
					if (c is MonoBehaviour mb)
					{
						Disable(mb);
						EndScript(mb);
					}
					c.m_Destroyed = true;
					c.m_GameObject?.m_Components.Remove(c);
					break;
				default:
					obj.m_Destroyed = true;
					break;
			}
		}

		private static void MarkDestroying(GameObject go)
		{
			go.m_Destroying = true;
			foreach (var c in go.m_Components)
				c.m_Destroying = true;
			foreach (var child in go.transform.m_Children)
				MarkDestroying(child.m_GameObject);
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb)
					EndScript(mb);
			foreach (var child in go.transform.m_Children.ToArray())
				DestroyTree(child.m_GameObject);
			foreach (var c in go.m_Components)
				c.m_Destroyed = true;
			go.m_Destroyed = true;
		}

		private static void EndScript(MonoBehaviour mb)
		{
			StopRoutines(mb, r => true);
			CancelInvokes(mb, null);
			if (mb.m_Awoken)
				MessageTable.Send(mb, "OnDestroy");
		}
	}
}
