// Part of the Unity engine stand-in: finds and calls script messages (Awake, Update, ...) by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class MessageTable
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

		// The method `name` of the script type or its bases (private ones included), preferring `argCount` parameters.
		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (s_Cache.TryGetValue(key, out var found))
				return found;
			MethodInfo fallback = null;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.ContainsGenericParameters)
						continue;
					int n = m.GetParameters().Length;
					if (n == argCount)
					{
						found = m;
						break;
					}
					if (n <= 1 && fallback == null)
						fallback = m;
				}
				if (found != null)
					break;
			}
			found ??= fallback;
			s_Cache[key] = found;
			return found;
		}

		// Calls the message if the script has it (a returned IEnumerator runs as a coroutine); an exception is logged as the engine does. Returns whether it was found.
		internal static bool Send(MonoBehaviour target, string name, object arg = null, bool hasArg = false)
		{
			var m = Find(target.GetType(), name, hasArg ? 1 : 0);
			if (m == null)
				return false;
			if (Call(target, m, arg) is IEnumerator routine)
				target.StartCoroutine(routine);
			return true;
		}

		internal static object Call(MonoBehaviour target, MethodInfo m, object arg)
		{
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			object result = null;
			try
			{
				result = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target);
				return null;
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e, target);
				return null;
			}
			return result;
		}
	}
}
