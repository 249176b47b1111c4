// Part of the Unity engine stand-in: Instantiate's copy of a GameObject tree (fields copied, inner references remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
			if ((object)source == null)
				return original.CloneAsset();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			var copy = CopyTree(source, map, pairs);
			copy.m_Name = source.m_Name + "(Clone)";
			var t = copy.transform;
			t.localPosition = place ? position : source.transform.position;
			t.localRotation = place ? rotation : source.transform.rotation;
			foreach (var (from, to) in pairs)
				CopyFields(from, to, map);
			if (copy.m_ActiveSelf)
				EngineLoop.Activate(copy);
			return (Object)map[original];
		}

		// New objects and components for the tree, without running any message yet.
		private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var copy = new GameObject(source.m_Name) { layer = source.layer, tag = source.tag, hideFlags = source.hideFlags };
			copy.m_ActiveSelf = source.m_ActiveSelf;
			map[source] = copy;
			var st = source.transform;
			var ct = copy.transform;
			map[st] = ct;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			foreach (var c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_GameObject = copy;
				cc.hideFlags = c.hideFlags;
				if (c is Behaviour b)
					((Behaviour)cc).m_Enabled = b.m_Enabled;
				copy.m_Components.Add(cc);
				if (cc is MonoBehaviour mb)
					EngineLoop.Register(mb);
				map[c] = cc;
				pairs.Add((c, cc));
			}
			foreach (var child in st.m_Children)
			{
				if (child.m_GameObject.m_Destroyed)
					continue;
				var cg = CopyTree(child.m_GameObject, map, pairs);
				cg.transform.m_Parent = ct;
				ct.m_Children.Add(cg.transform);
			}
			return copy;
		}

		// Copies the script's own fields (not the engine's bookkeeping); delegates (C# events) are not copied.
		private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			// Every instance field of the script is copied, including private and non-serialized
			// ones. An object that is not an engine object, an array or a List (a Dictionary, for
			// example) stays shared by reference. Unity's Instantiate copies only serialized
			// fields, leaves the others at their constructor values and gives each serializable
			// class field its own copy.
			foreach (var f in FieldsOf(from.GetType()))
				f.SetValue(to, Remap(f.GetValue(from), map));
		}

		private static List<FieldInfo> FieldsOf(Type type)
		{
			if (s_Fields.TryGetValue(type, out var list))
				return list;
			list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(Flags))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
						list.Add(f);
			s_Fields[type] = list;
			return list;
		}

		// A reference into the copied tree becomes the copy; arrays and lists are new containers with remapped items.
		private static object Remap(object value, Dictionary<object, object> map)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out var copy) ? copy : o;
				case Array a when a.Rank == 1 && a.GetType().GetElementType().IsValueType:
					return a.Clone();
				case Array a when a.Rank == 1:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++)
						na.SetValue(Remap(a.GetValue(i), map), i);
					return na;
				case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in l)
						nl.Add(Remap(item, map));
					return nl;
				default:
					return value;
			}
		}
	}
}
