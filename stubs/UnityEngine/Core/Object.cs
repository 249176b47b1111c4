// Stand-in for the Unity engine's Object: base of engine objects; a destroyed object compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int s_NextId;
		private int m_InstanceId = ++s_NextId;
		internal string m_Name = string.Empty;
		internal bool m_Destroyed;
		internal bool m_Destroying;

		public string name
		{
			get { return this is Component c && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
			set
			{
				if (this is Component c && (object)c.m_GameObject != null)
					c.m_GameObject.m_Name = value;
				else
					m_Name = value;
			}
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return m_InstanceId;
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return m_InstanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public static Object Instantiate(Object original)
		{
			CheckOriginal(original);
			return ObjectCloner.Clone(original, false, default, default);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			CheckOriginal(original);
			return ObjectCloner.Clone(original, true, position, rotation);
		}

		// The copy keeps its local values under the new parent, as Unity's default does.
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			T copy = Instantiate(original);
			GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
			if ((object)go != null)
				go.transform.SetParent(parent, false);
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		private static void CheckOriginal(Object original)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
		}

		// A shallow copy of a non-GameObject asset (Instantiate of a sprite, material, ...).
		internal Object CloneAsset()
		{
			// MemberwiseClone leaves every reference-type field, such as an array or list, shared
			// between the original and the copy. Unity's Instantiate of an asset gives a copy with
			// its own data.
			var copy = (Object)MemberwiseClone();
			copy.m_InstanceId = ++s_NextId;
			copy.m_Destroyed = false;
			copy.m_Destroying = false;
			copy.m_Name = m_Name + "(Clone)";
			return copy;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj == null)
				return;
			EngineLoop.QueueDestroy(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
				return;
			EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Scenes are never unloaded in the stand-in, so every object already survives.
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in EngineLoop.LiveObjects(type))
				return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(EngineLoop.LiveObjects(type)).ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var o in EngineLoop.LiveObjects(typeof(T)))
				list.Add((T)o);
			return list.ToArray();
		}
	}
}
