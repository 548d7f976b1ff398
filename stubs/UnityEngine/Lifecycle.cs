// Part of the UnityEngine stand-in: finds the message methods (Awake, Start, Update, ...) of a
// script type by name and calls them the way the engine does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		// The most derived instance method of that name taking argCount parameters (-1: any).
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			lock (cache)
			{
				if (cache.TryGetValue(key, out MethodInfo found)) return found;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(Flags))
						if (m.Name == name && !m.IsGenericMethodDefinition && (argCount < 0 || m.GetParameters().Length == argCount)) { found = m; break; }
					if (found != null) break;
				}
				cache[key] = found;
				return found;
			}
		}

		internal static void Call(object target, MethodInfo m, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}

		internal static void Message(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 0);
			if (m != null) Call(b, m, null);
		}

		internal static void Message(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 1);
			if (m != null) Call(b, m, new[] { arg });
		}

		// The object's hierarchy became active (or the component was added to an active one).
		internal static void Activate(MonoBehaviour b)
		{
			if (b.destroyed || !b.owner.activeInHierarchy) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Message(b, "Awake");
			}
			if (!b.destroyed && b.enabledFlag && !b.onEnableCalled && b.owner.activeInHierarchy)
			{
				b.onEnableCalled = true;
				Message(b, "OnEnable");
			}
		}

		internal static void Deactivate(MonoBehaviour b, bool stopCoroutines)
		{
			if (stopCoroutines) b.StopAllCoroutines();
			if (b.onEnableCalled)
			{
				b.onEnableCalled = false;
				Message(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || b.owner == null || !b.owner.activeInHierarchy || !mb.awoken) return;
			if (b.enabledFlag) Activate(mb); else Deactivate(mb, false);
		}
	}
}
