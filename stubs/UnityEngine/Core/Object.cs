// UnityEngine.Object: the base of everything the engine owns. A destroyed object compares equal
// to null (and converts to false), as in Unity; Destroy takes effect after the frame's update loop.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		static int nextInstanceId;
		internal int instanceId;
		internal bool destroyed;
		string objectName;

		public Object() {
			instanceId = ++nextInstanceId;
		}

		/// <summary>A component's name is its GameObject's name, as in Unity.</summary>
		public string name {
			get {
				Component c = this as Component;
				if (c is not null && c.gameObjectRef is not null) return c.gameObjectRef.name;
				return objectName ?? "";
			}
			set {
				Component c = this as Component;
				if (c is not null && c.gameObjectRef is not null) { c.gameObjectRef.name = value; return; }
				objectName = value;
			}
		}

		public override int GetHashCode() { return instanceId; }

		public override bool Equals(object other) {
			Object o = other as Object;
			if (o is null && other != null) return false;
			return CompareObjects(this, o);
		}

		public override string ToString() {
			if (destroyed) return "null";
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>Not destroyed; a component made with `new` instead of AddComponent counts as null, as in Unity.</summary>
		internal static bool IsAlive(Object o) {
			if (ReferenceEquals(o, null) || o.destroyed) return false;
			Component c = o as Component;
			return c is null || !(c.gameObjectRef is null);
		}

		static bool IsAsset(Object o) {
			GameObject go = o as GameObject;
			if (go is null && o is Component) go = ((Component)o).gameObjectRef;
			return go is not null && go.isAsset;
		}

		static void AssetError(Object o) {
			Debug.LogError("Destroying assets is not permitted to avoid data loss.\nIf you really want to remove an asset use DestroyImmediate (x, true);");
		}

		static bool CompareObjects(Object a, Object b) {
			bool aNull = !IsAlive(a), bNull = !IsAlive(b);
			if (aNull && bNull) return true;
			if (aNull || bNull) return false;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) { return CompareObjects(a, b); }
		public static bool operator !=(Object a, Object b) { return !CompareObjects(a, b); }
		public static implicit operator bool(Object o) { return IsAlive(o); }

		// ---- Destroy ----
		/// <summary>Destroys the object after the frame's update loop (or after t seconds of scaled time).</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (!IsAlive(obj)) return;
			if (IsAsset(obj)) { AssetError(obj); return; }
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) {
			if (!IsAlive(obj)) return;
			if (!allowDestroyingAssets && IsAsset(obj)) { AssetError(obj); return; }
			Engine.DestroyNow(obj);
		}

		/// <summary>Keeps the object's root GameObject through scene loads.</summary>
		public static void DontDestroyOnLoad(Object target) {
			if (!IsAlive(target)) return;
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go == null) return;
			go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		// ---- Instantiate ----
		public static T Instantiate<T>(T original) where T : Object {
			return (T)Cloner.Instantiate(original, null, null, null);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Cloner.Instantiate(original, null, position, rotation);
		}
		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return (T)Cloner.Instantiate(original, parent, null, null);
		}

		// ---- Find ----
		/// <summary>The first live object of the type, on an active GameObject (components) or anywhere (GameObjects).</summary>
		public static Object FindObjectOfType(Type type) {
			foreach (Object o in Engine.FindObjects(type, false)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> list = new List<T>();
			foreach (Object o in Engine.FindObjects(typeof(T), false)) list.Add((T)o);
			return list.ToArray();
		}
	}
}
