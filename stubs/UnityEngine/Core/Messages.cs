// SendMessage / SendMessageUpwards / BroadcastMessage: every MonoBehaviour (enabled or not) on an
// active GameObject whose class has a method of that name, with no parameter or one parameter,
// receives it; a method returning IEnumerator starts as a coroutine. With RequireReceiver and no
// receiver, an error is logged as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	internal static class Messages {
		internal enum Scope { Self, Upwards, Broadcast }

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static MethodInfo[] Methods(Type t, string name) {
			Dictionary<string, MethodInfo[]> byName;
			if (!cache.TryGetValue(t, out byName)) { byName = new Dictionary<string, MethodInfo[]>(); cache[t] = byName; }
			MethodInfo[] ms;
			if (!byName.TryGetValue(name, out ms)) {
				List<MethodInfo> list = new List<MethodInfo>();
				HashSet<string> seen = new HashSet<string>();
				for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType) {
					foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name != name || m.IsGenericMethodDefinition) continue;
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length > 1) continue;
						string sig = ps.Length == 0 ? "" : ps[0].ParameterType.FullName;
						if (!seen.Add(sig)) continue; // overridden in a subclass
						list.Add(m);
					}
				}
				ms = list.ToArray();
				byName[name] = ms;
			}
			return ms;
		}

		internal static void Send(GameObject go, string methodName, object value, SendMessageOptions options, Scope scope) {
			// A destroyed GameObject makes this return silently, with no log, whereas Unity throws
			// a MissingReferenceException when a destroyed GameObject is sent a message.
			if (!Object.IsAlive(go) || methodName == null) return;
			List<GameObject> targets = new List<GameObject>();
			if (scope == Scope.Self) targets.Add(go);
			else if (scope == Scope.Upwards) { for (Transform t = go.transformRef; t is not null; t = t.parentRef) targets.Add(t.gameObjectRef); }
			else targets.AddRange(Engine.Tree(go));
			bool received = false;
			foreach (GameObject g in targets) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb is null || mb.destroyed) continue;
					if (Deliver(mb, methodName, value)) received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				string kind = scope == Scope.Self ? "SendMessage" : scope == Scope.Upwards ? "SendMessageUpwards" : "BroadcastMessage";
				Debug.LogError(kind + " " + methodName + " has no receiver!");
			}
		}

		static bool Deliver(MonoBehaviour target, string name, object value) {
			MethodInfo[] ms = Methods(target.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo noArg = null, withArg = null, mismatch = null;
			foreach (MethodInfo m in ms) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (noArg == null) noArg = m; continue; }
				Type pt = ps[0].ParameterType;
				if (value == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(value)) { if (withArg == null) withArg = m; }
				else if (mismatch == null) mismatch = m;
			}
			MethodInfo chosen;
			object[] args = null;
			if (withArg != null && (value != null || noArg == null)) { chosen = withArg; args = new object[] { value }; }
			else if (noArg != null) chosen = noArg;
			else {
				Type pt = mismatch.GetParameters()[0].ParameterType;
				if (value == null) {
					// Unity calls it with the parameter's default value
					chosen = mismatch; args = new object[] { Activator.CreateInstance(pt) };
				} else {
					Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + "\nCalling function " + name + " with 1 parameter of type " + value.GetType().Name + " but the function requires a parameter of type " + pt.Name + ".");
					return true;
				}
			}
			try {
				object r = Engine.Invoke(chosen, target, args);
				IEnumerator e = r as IEnumerator;
				if (e != null) Coroutines.Start(target, e);
			} catch (Exception e) {
				Engine.ReportException(e);
			}
			return true;
		}
	}
}
