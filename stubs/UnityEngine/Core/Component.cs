// Component, Behaviour, MonoBehaviour and ScriptableObject. The life cycle (Awake, OnEnable,
// Start, Update, …) is driven by the Engine class; here are the members scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject gameObjectRef;
		// life-cycle state, kept by Engine
		internal bool awoken;
		internal bool started;
		internal bool startQueued;
		internal bool enabledState; // OnEnable delivered, OnDisable not yet
		internal int enabledInLoop; // the update loop that was running when it was enabled
		internal bool awaking; // inside its Awake: OnEnable waits for Awake's end
		internal Engine.Hooks hooks;

		public GameObject gameObject { get { return gameObjectRef; } }
		public Transform transform { get { return ReferenceEquals(gameObjectRef, null) ? null : gameObjectRef.transformRef; } }
		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

		/// <summary>Called on a fresh copy made by Instantiate after its fields were copied from
		/// <paramref name="original"/> (a stand-in component can fix up its own data here).</summary>
		protected internal virtual void OnCloned(Component original) { }

		// Unity 5's removed shortcuts (scripts declare their own fields of these names with `new`).
		[Obsolete("Property rigidbody has been deprecated. Use GetComponent<...>() instead.", true)] public Component rigidbody { get { throw new NotSupportedException("rigidbody property has been deprecated"); } }
		[Obsolete("Property collider has been deprecated. Use GetComponent<...>() instead.", true)] public Component collider { get { throw new NotSupportedException("collider property has been deprecated"); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value) { gameObject.SendMessageUpwards(methodName, value); }
		public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component {
		internal bool enabledValue = true;

		/// <summary>Enabling runs OnEnable (if the GameObject is active); disabling runs OnDisable.</summary>
		public bool enabled {
			get { return enabledValue; }
			set {
				if (enabledValue == value) return;
				enabledValue = value;
				if (!destroyed && !ReferenceEquals(gameObjectRef, null)) Engine.ComponentChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && !destroyed && gameObjectRef is not null && gameObjectRef.activeInHierarchy && enabledState; } }
	}

	/// <summary>
	/// Unlike Unity's MonoBehaviour, this one has no InvokeRepeating, CancelInvoke, IsInvoking or
	/// StopCoroutine, so a script that calls them does not compile against it.
	/// </summary>
	public class MonoBehaviour : Behaviour {
		// ---- Invoke ----
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			IEnumerator routine = Coroutines.CallForEnumerator(this, methodName, value);
			if (routine == null) return null;
			return Coroutines.Start(this, routine);
		}
		public void StopAllCoroutines() { Coroutines.StopAll(this); }
	}

	public class ScriptableObject : Object {
		internal bool awoken;
		internal Engine.Hooks hooks;

		/// <summary>A new instance, awoken as Unity wakes one made this way.</summary>
		public static T CreateInstance<T>() where T : ScriptableObject {
			T so = (T)Engine.CreateInstance(typeof(T));
			Engine.AwakeScriptable(so);
			return so;
		}
	}

	/// <summary>The searches behind GetComponent(s)InChildren/InParent.</summary>
	static class ComponentSearch {
		internal static List<Component> OnSelf(GameObject go, Type type) {
			List<Component> list = new List<Component>();
			if (type == null) return list;
			foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list;
		}

		internal static T[] Cast<T>(List<Component> list) {
			T[] a = new T[list.Count];
			for (int i = 0; i < a.Length; i++) a[i] = (T)(object)list[i];
			return a;
		}

		internal static Component FirstInChildren(GameObject go, Type type, bool includeInactive) {
			if (type == null) return null;
			if (!includeInactive && !go.activeInHierarchy) return null;
			Component c = go.GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in go.transformRef.children.ToArray()) {
				c = FirstInChildren(child.gameObjectRef, type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}

		internal static List<Component> InChildren(GameObject go, Type type, bool includeInactive) {
			List<Component> list = new List<Component>();
			if (type != null) Collect(go, type, includeInactive, list);
			return list;
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list) {
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform child in go.transformRef.children.ToArray()) Collect(child.gameObjectRef, type, includeInactive, list);
		}

		internal static Component FirstInParent(GameObject go, Type type, bool includeInactive) {
			if (type == null) return null;
			for (Transform t = go.transformRef; t is not null; t = t.parentRef) {
				if (!includeInactive && !t.gameObjectRef.activeInHierarchy) continue;
				Component c = t.gameObjectRef.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
	}
}
