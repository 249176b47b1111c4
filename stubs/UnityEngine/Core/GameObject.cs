// Stand-in for the Unity engine's GameObject: a named node holding components, a Transform and an active flag.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		private readonly Transform m_Transform;

		public GameObject()
			: this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			m_Name = name;
			m_Transform = new Transform { m_GameObject = this };
			m_Components.Add(m_Transform);
			EngineLoop.Register(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any int is held as the layer here, while Unity accepts only layers 0 to 31 and logs an
		/// error for others.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// Any string can be set as the tag here, while Unity throws for a tag the project's tag
		/// manager doesn't define.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (var t = m_Transform; (object)t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			// SetActive on a destroyed object does nothing here, while Unity throws a
			// MissingReferenceException.
			if (m_ActiveSelf == value || m_Destroyed)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now)
			{
				if (now)
					EngineLoop.Activate(this);
				else
					EngineLoop.Deactivate(this);
			}
		}

		/// <summary>
		/// Only an object whose own name equals the string is matched, so a path such as
		/// "Parent/Child" finds nothing here, unlike Unity, which walks such a path down the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (var go in EngineLoop.AllGameObjects())
				if (go.m_Name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent failed: " + componentType + " is not a concrete component type that can be added.");
				return null;
			}
			foreach (var attr in componentType.GetCustomAttributes(true))
				if (attr.GetType().Name.StartsWith("RequireComponent", StringComparison.Ordinal))
					foreach (var required in RequiredTypes(attr))
						if (GetComponent(required) == null && !required.IsAbstract && !required.IsInterface && required != componentType)
							AddComponent(required);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb)
			{
				EngineLoop.Register(mb);
				if (activeInHierarchy)
					EngineLoop.Wake(mb);
			}
			return c;
		}

		private static IEnumerable<Type> RequiredTypes(object attr)
		{
			foreach (var f in attr.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (f.FieldType == typeof(Type) && f.GetValue(attr) is Type t)
					yield return t;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (var c in m_Components)
				if (c is T t && !c.m_Destroyed)
					return t;
			return default;
		}

		public Component GetComponentInChildren(Type type)
		{
			var list = new List<Component>();
			Collect(this, type, false, list, true);
			return list.Count > 0 ? list[0] : null;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var list = new List<Component>();
			Collect(this, typeof(T), includeInactive, list, true);
			return list.Count > 0 ? (T)(object)list[0] : default;
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			Collect(this, type, includeInactive, list, false);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<Component>();
			Collect(this, typeof(T), includeInactive, list, false);
			var result = new T[list.Count];
			for (int i = 0; i < result.Length; i++)
				result[i] = (T)(object)list[i];
			return result;
		}

		public T GetComponentInParent<T>()
		{
			for (var t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				var go = t.m_GameObject;
				if (!go.activeInHierarchy)
					continue;
				var found = go.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default;
		}

		// Depth first over this object and its children, as the engine orders GetComponentsInChildren.
		private static bool Collect(GameObject go, Type type, bool includeInactive, List<Component> into, bool firstOnly)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return false;
			foreach (var c in go.m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
				{
					into.Add(c);
					if (firstOnly)
						return true;
				}
			}
			foreach (var child in go.m_Transform.m_Children)
				if (Collect(child.m_GameObject, type, includeInactive, into, firstOnly))
					return true;
			return false;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (var c in GetComponentsInChildren<MonoBehaviour>())
				if (c.gameObject.Deliver(methodName, value, c))
					any = true;
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// Calls methodName (with value when it takes one) on the scripts of this active object, or only on `only`.
		private bool Deliver(string methodName, object value, MonoBehaviour only = null)
		{
			if (!activeInHierarchy)
				return false;
			bool any = false;
			foreach (var c in m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed || (only != null && !ReferenceEquals(only, mb)))
					continue;
				var m = MessageTable.Find(mb.GetType(), methodName, value == null ? 0 : 1);
				if (m == null)
					continue;
				any = true;
				if (MessageTable.Call(mb, m, value) is System.Collections.IEnumerator routine)
					mb.StartCoroutine(routine);
			}
			return any;
		}
	}
}
