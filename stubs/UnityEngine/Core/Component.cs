// Stand-in for the Unity engine's Component: something attached to a GameObject; lookups forward to it.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		// Unity's serializer skips it; so must XmlSerializer, which the game uses on components.
		[System.Xml.Serialization.XmlIgnore]
		public Transform transform
		{
			get { return (object)m_GameObject == null ? null : m_GameObject.transform; }
		}

		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws for a tag the project's tag
		/// manager doesn't define.
		/// </summary>
		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponentInChildren(Type type)
		{
			return m_GameObject.GetComponentInChildren(type);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return m_GameObject.GetComponentInChildren<T>(includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren(type, includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName)
		{
			m_GameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_GameObject.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_GameObject.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_GameObject.BroadcastMessage(methodName, value, options);
		}
	}
}
