// Stand-in for Unity's script method calls by name: SendMessage/BroadcastMessage/SendMessageUpwards and the life-cycle callbacks (any visibility, inherited).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> sCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// Methods called name on t and its bases (most derived first, one per parameter count),
		// stopping at the engine's own base classes.
		internal static MethodInfo[] Candidates(Type t, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!sCache.TryGetValue(t, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				sCache[t] = byName;
			}
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			List<int> counts = new List<int>();
			for (Type cur = t; cur != null && cur != typeof(MonoBehaviour) && cur != typeof(Behaviour) && cur != typeof(Component) && cur != typeof(Object) && cur != typeof(object); cur = cur.BaseType)
			{
				foreach (MethodInfo m in cur.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.IsAbstract) continue;
					int n = m.GetParameters().Length;
					if (n > 1 || counts.Contains(n)) continue;
					counts.Add(n);
					list.Add(m);
				}
			}
			found = list.ToArray();
			byName[name] = found;
			return found;
		}

		internal static MethodInfo FindMethod(Type t, string name, object value, bool hasValue)
		{
			if (name == null) return null;
			MethodInfo zero = null;
			foreach (MethodInfo m in Candidates(t, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (zero == null) zero = m; continue; }
				if (!hasValue)
				{
					if (ps[0].IsOptional) return m;
					continue;
				}
				Type pt = ps[0].ParameterType;
				if (value == null ? (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null) : pt.IsInstanceOfType(value)) return m;
			}
			return zero;
		}

		internal static object Invoke(object target, MethodInfo m, object value, bool hasValue)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) args = new object[] { hasValue ? value : ps[0].DefaultValue };
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Engine.ReportException(e.InnerException ?? e, target.GetType().Name + "." + m.Name);
				return null;
			}
		}

		// Calls name on every script of go; false if there was none to call.
		static bool SendTo(GameObject go, string name, object value, bool hasValue)
		{
			if (go == null || go.mDestroyed || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.mDestroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, value, hasValue);
				if (m == null) continue;
				received = true;
				Invoke(mb, m, value, hasValue);
			}
			return received;
		}

		static void NoReceiver(GameObject go, string name, SendMessageOptions options)
		{
			if (options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver! (" + (go == null ? "null" : go.name) + ")");
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (!SendTo(go, name, value, hasValue)) NoReceiver(go, name, options);
		}

		internal static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (!BroadcastTo(go, name, value, hasValue)) NoReceiver(go, name, options);
		}

		static bool BroadcastTo(GameObject go, string name, object value, bool hasValue)
		{
			if (go == null || go.mDestroyed || !go.activeInHierarchy) return false;
			bool received = SendTo(go, name, value, hasValue);
			foreach (Transform ch in go.mTransform.mChildren.ToArray())
				if (BroadcastTo(ch.mGameObject, name, value, hasValue)) received = true;
			return received;
		}

		internal static void Upwards(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = go == null ? null : go.mTransform; t != null; t = t.mParent)
				if (SendTo(t.mGameObject, name, value, hasValue)) received = true;
			if (!received) NoReceiver(go, name, options);
		}
	}
}
