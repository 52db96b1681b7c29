// GameObject: a named node with a Transform and components. Activation cascades through the
// children (Awake/OnEnable/OnDisable run as in Unity); messages reach every component's method
// of that name.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformRef;
		internal bool activeSelfValue = true;
		internal bool dontDestroyOnLoad;
		internal bool isAsset;
		internal bool destroying;
		string tagValue = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			base.name = name;
			Engine.RegisterGameObject(this);
			AddComponentInternal(typeof(Transform), false);
		}

		/// <summary>Internal: a GameObject whose Transform is of the given type (RectTransform for clones).</summary>
		internal GameObject(string name, Type transformType, bool asset) {
			base.name = name;
			isAsset = asset;
			Engine.RegisterGameObject(this);
			AddComponentInternal(transformType ?? typeof(Transform), false);
		}

		public Transform transform { get { return transformRef; } }
		public GameObject gameObject { get { return this; } }

		// ---- activation ----
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy {
			get {
				if (destroyed) return false;
				Transform t = transformRef;
				while (t is not null) {
					if (!t.gameObjectRef.activeSelfValue) return false;
					t = t.parentRef;
				}
				return true;
			}
		}
		[Obsolete("use activeSelf / SetActive")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool isStatic { get; set; }

		public void SetActive(bool value) {
			if (destroyed || activeSelfValue == value) return;
			activeSelfValue = value;
			Engine.ActivationChanged(this);
		}

		/// <summary>
		/// Any int is accepted as a layer here, while Unity allows only 0 to 31 and logs an error
		/// for any other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored as the tag here, and null becomes Untagged, while Unity reports an
		/// error for a tag that is not defined in the Tag Manager.
		/// </summary>
		public string tag { get { return tagValue; } set { tagValue = value ?? "Untagged"; } }
		/// <summary>
		/// A plain string compare here, while Unity logs an error when the tag is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return tagValue == tag; }

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) {
			if (destroyed) return null;
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType)) {
				Debug.LogError("AddComponent asking for invalid type");
				return null;
			}
			if (componentType.IsAbstract || componentType.IsInterface) {
				Debug.LogError("Cannot add component of type '" + componentType.Name + "' because it is abstract. Add component of type that is derived from '" + componentType.Name + "' instead.");
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(componentType)) {
				if (componentType == typeof(RectTransform) && !(transformRef is RectTransform)) {
					return Engine.ReplaceTransformWithRect(this);
				}
				return transformRef;
			}
			// [RequireComponent] adds the required ones first.
			foreach (RequireComponent rc in (RequireComponent[])Attribute.GetCustomAttributes(componentType, typeof(RequireComponent), true)) {
				Type req = rc.m_Type0;
				// Only the first type of each RequireComponent is added here, while Unity also
				// adds the second and third types the attribute can name.
				if (req == null || GetComponent(req) != null || req.IsAbstract) continue;
				AddComponent(req);
			}
			return AddComponentInternal(componentType, true);
		}

		internal Component AddComponentInternal(Type type, bool runLifecycle) {
			Component c = (Component)Engine.CreateInstance(type);
			c.gameObjectRef = this;
			if (c is Transform) {
				transformRef = (Transform)c;
				components.Insert(0, c);
			} else {
				components.Add(c);
			}
			Engine.ComponentAdded(c);
			if (runLifecycle) Engine.ComponentChanged(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			if (type == null) return null;
			for (int i = 0; i < components.Count; i++) {
				Component c = components[i];
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>() { return ComponentSearch.Cast<T>(ComponentSearch.OnSelf(this, typeof(T))); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)ComponentSearch.FirstInChildren(this, typeof(T), includeInactive); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return ComponentSearch.Cast<T>(ComponentSearch.InChildren(this, typeof(T), includeInactive)); }

		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)ComponentSearch.FirstInParent(this, typeof(T), includeInactive); }

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			Messages.Send(this, methodName, value, options, Messages.Scope.Self);
		}
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) {
			Messages.Send(this, methodName, value, options, Messages.Scope.Upwards);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
			Messages.Send(this, methodName, parameter, options, Messages.Scope.Broadcast);
		}

		// ---- static finders ----
		/// <summary>An active GameObject by name, or by path "a/b" ("/a/b" from a root).</summary>
		public static GameObject Find(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.SceneGameObjects()) {
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transformRef;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0; i--) {
					t = t.parentRef;
					if (t is null || t.gameObjectRef.name != parts[i]) { ok = false; break; }
				}
				if (ok && fromRoot && t.parentRef is not null) ok = false;
				if (ok) return go;
			}
			return null;
		}
		/// <summary>
		/// An undefined tag just yields an empty array here, while Unity throws a UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.SceneGameObjects())
				if (go.activeInHierarchy && go.CompareTag(tag)) list.Add(go);
			return list.ToArray();
		}
	}
}
