// Instantiate: copies a GameObject hierarchy (or the GameObject of a component, or a
// ScriptableObject, or another asset).
// - New GameObjects for the whole hierarchy; the root's name gets "(Clone)".
// - New component instances (field initializers and constructors run; no life cycle yet).
// - Scripts' serialized state is copied as Unity's serializer would: public fields and
//   [SerializeField] ones (not static, const, readonly or [NonSerialized]) of serializable types;
//   UnityEngine.Objects inside the copied hierarchy map to their copies, others are shared;
//   arrays/lists are copied element-wise; [Serializable] classes/structs are deep-copied, and a
//   null one (or a null string/array/list) comes out empty, as after a Unity deserialization.
// - Stand-in built-in components (types in this assembly) get all their instance fields copied
//   with the same mapping (except [NonSerialized]), then OnCloned(original) runs. A delegate (a
//   UnityEvent's listener) bound to an object of the copied hierarchy is rebound to its copy.
// - Then Awake/OnEnable run on the copies (if active), once the whole hierarchy is built.
#pragma warning disable SYSLIB0050 // NotSerialized and Serializable flags are what Unity reads too
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Cloner {
		static readonly Assembly stubs = typeof(Object).Assembly;
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 7;

		sealed class RefComparer : IEqualityComparer<object> {
			public static readonly RefComparer Instance = new RefComparer();
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}

		sealed class Context {
			public readonly Dictionary<object, object> map = new Dictionary<object, object>(RefComparer.Instance);
			public readonly Dictionary<object, object> builtinCopies = new Dictionary<object, object>(RefComparer.Instance);
		}

		internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation) {
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component) srcGo = ((Component)original).gameObjectRef;
			if (srcGo != null) return InstantiateGameObject(original, srcGo, parent, position, rotation);
			if (original is ScriptableObject) {
				ScriptableObject src = (ScriptableObject)original;
				ScriptableObject copy = (ScriptableObject)Engine.CreateInstance(src.GetType());
				Context ctx = new Context();
				CopyFields(src, copy, typeof(ScriptableObject), ctx);
				copy.name = src.name + "(Clone)";
				Engine.AwakeScriptable(copy);
				return copy;
			}
			return CloneAsset(original);
		}

		static Object InstantiateGameObject(Object original, GameObject srcGo, Transform parent, Vector3? position, Quaternion? rotation) {
			Context ctx = new Context();
			GameObject root;
			Engine.BeginDefer();
			try {
				root = CloneTree(srcGo, ctx);
				foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(ctx.map)) {
					Component src = kv.Key as Component;
					if (src is not null) CopyComponent(src, (Component)kv.Value, ctx);
				}
				root.name = srcGo.name + "(Clone)";
				Transform rt = root.transformRef, st = srcGo.transformRef;
				if (position.HasValue) {
					if (parent != null) Engine.Reparent(rt, parent);
					rt.position = position.Value;
					rt.rotation = rotation ?? Quaternion.identity;
				} else if (parent != null) {
					Engine.Reparent(rt, parent);
				} else if (st.parentRef is not null) {
					rt.localPos = st.position; rt.localRot = st.rotation; rt.localScl = st.lossyScale;
				}
				foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(ctx.map)) {
					Component src = kv.Key as Component;
					if (src is null) continue;
					try { ((Component)kv.Value).OnCloned(src); } catch (Exception e) { Engine.ReportException(e); }
				}
				Engine.ActivationChanged(root);
			} finally {
				Engine.EndDefer();
			}
			object result;
			ctx.map.TryGetValue(original, out result);
			return (Object)result;
		}

		static GameObject CloneTree(GameObject src, Context ctx) {
			GameObject go = new GameObject(src.name, src.transformRef.GetType(), false);
			go.activeSelfValue = src.activeSelfValue;
			go.tag = src.tag;
			go.layer = src.layer;
			go.isStatic = src.isStatic;
			ctx.map[src] = go;
			Transform st = src.transformRef, t = go.transformRef;
			ctx.map[st] = t;
			t.localPos = st.localPos; t.localRot = st.localRot; t.localScl = st.localScl;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component nc = go.AddComponentInternal(c.GetType(), false);
				ctx.map[c] = nc;
			}
			foreach (Transform child in st.children) {
				if (child.destroyed) continue;
				GameObject cg = CloneTree(child.gameObjectRef, ctx);
				Engine.Reparent(cg.transformRef, t);
			}
			return go;
		}

		static void CopyComponent(Component src, Component dst, Context ctx) {
			if (src is Behaviour) ((Behaviour)dst).enabledValue = ((Behaviour)src).enabledValue;
			if (src is Transform) {
				if (src is RectTransform) CopyFields(src, dst, typeof(Transform), ctx);
				return;
			}
			CopyFields(src, dst, null, ctx);
		}

		static bool IsEngineBase(Type k) {
			return k == typeof(MonoBehaviour) || k == typeof(Behaviour) || k == typeof(Component) || k == typeof(Object) || k == typeof(ScriptableObject) || k == typeof(object);
		}

		/// <summary>Copies the fields of every class from the object's type up to (not including) stopAt or the engine base classes.</summary>
		static void CopyFields(object src, object dst, Type stopAt, Context ctx) {
			for (Type k = src.GetType(); k != null && k != stopAt && !IsEngineBase(k); k = k.BaseType) {
				bool builtin = k.Assembly == stubs;
				foreach (FieldInfo f in k.GetFields(Fields)) {
					if (f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					if (builtin) {
						if (f.IsInitOnly && f.FieldType.IsValueType) continue;
						object v = f.GetValue(src);
						if (f.IsInitOnly) { CopyIntoReadonly(v, f.GetValue(dst), ctx); continue; }
						f.SetValue(dst, MapBuiltin(v, ctx, 0));
					} else {
						if (f.IsInitOnly || !IsSerializedField(f)) continue;
						f.SetValue(dst, MapSerialized(f.GetValue(src), f.FieldType, ctx, 0));
					}
				}
			}
		}

		/// <summary>A readonly list/collection field of a built-in: fill the copy's own instance.</summary>
		static void CopyIntoReadonly(object src, object dst, Context ctx) {
			IList sl = src as IList, dl = dst as IList;
			if (sl != null && dl != null && !dl.IsFixedSize && !ReferenceEquals(sl, dl)) {
				dl.Clear();
				foreach (object o in sl) dl.Add(MapBuiltin(o, ctx, 1));
			}
		}

		// ---- scripts: Unity's serialization rules ----
		static bool IsSerializedField(FieldInfo f) {
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return IsSerializableType(f.FieldType, true);
		}

		static bool IsSerializableType(Type t, bool allowCollection) {
			// decimal is taken as serializable here, though Unity's serializer does not store
			// decimal fields, so a copy here gets the source's decimal value where a Unity clone
			// keeps the value from the field initializer.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer || t == typeof(object)) return false;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
			if (t.Assembly == stubs) return true;
			if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
			if (t.IsAbstract || t.IsGenericTypeDefinition) return false;
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static object MapSerialized(object v, Type declared, Context ctx, int depth) {
			if (v == null) return EmptyValue(declared, ctx, depth);
			Object uo = v as Object;
			if (uo is not null) { object m; return ctx.map.TryGetValue(uo, out m) ? m : uo; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			if (t.IsArray) {
				Array a = (Array)v;
				Type et = t.GetElementType();
				Array na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(MapSerializedElement(a.GetValue(i), et, ctx, depth + 1), i);
				return na;
			}
			if (v is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				Type et = t.GetGenericArguments()[0];
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) nl.Add(MapSerializedElement(o, et, ctx, depth + 1));
				return nl;
			}
			if (t.Assembly == stubs) return MapBuiltin(v, ctx, depth);
			if (depth >= MaxDepth) return t.IsValueType ? v : null;
			object copy = NewInstance(t);
			if (copy == null) return v;
			CopySerializableObject(v, copy, ctx, depth + 1);
			return copy;
		}

		static object MapSerializedElement(object v, Type et, Context ctx, int depth) {
			if (v == null) return null;
			return MapSerialized(v, et, ctx, depth);
		}

		static void CopySerializableObject(object src, object dst, Context ctx, int depth) {
			for (Type k = src.GetType(); k != null && k != typeof(object) && k != typeof(ValueType); k = k.BaseType) {
				foreach (FieldInfo f in k.GetFields(Fields)) {
					if (!IsSerializedField(f)) continue;
					f.SetValue(dst, MapSerialized(f.GetValue(src), f.FieldType, ctx, depth));
				}
			}
		}

		/// <summary>What Unity's serializer gives for a null field: "" for strings, empty arrays and
		/// lists, a new instance of a [Serializable] class; null for object references.</summary>
		static object EmptyValue(Type declared, Context ctx, int depth) {
			if (declared == typeof(string)) return "";
			if (typeof(Object).IsAssignableFrom(declared)) return null;
			if (declared.IsArray) return Array.CreateInstance(declared.GetElementType(), 0);
			if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(declared);
			if (depth >= MaxDepth || declared.IsAbstract || declared.IsInterface) return null;
			// A null field whose type comes from this assembly stays null in the copy, whereas
			// Unity's serializer gives such a field a new instance, a null UnityEvent field for
			// one.
			if (declared.Assembly == stubs) return null;
			if (declared.IsClass && (declared.Attributes & TypeAttributes.Serializable) != 0) {
				object o = NewInstance(declared);
				return o;
			}
			return null;
		}

		static object NewInstance(Type t) {
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
			catch (Exception) { return null; }
		}

		// ---- built-ins: every field ----
		static object MapBuiltin(object v, Context ctx, int depth) {
			if (v == null) return null;
			Object uo = v as Object;
			if (uo is not null) { object m; return ctx.map.TryGetValue(uo, out m) ? m : uo; }
			Type t = v.GetType();
			if (v is Delegate) return MapDelegate((Delegate)v, ctx);
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Type || v is MemberInfo) return v;
			if (t.IsValueType) {
				if (t.Assembly == stubs || t.Assembly == typeof(object).Assembly) return ValueNeedsMapping(t) ? CopyStruct(v, ctx, depth) : v;
				return CopyStruct(v, ctx, depth);
			}
			object existing;
			if (ctx.builtinCopies.TryGetValue(v, out existing)) return existing;
			if (depth > 12) return v;
			if (t.IsArray) {
				Array a = (Array)v;
				if (a.Rank != 1) return a.Clone();
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				ctx.builtinCopies[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(MapBuiltin(a.GetValue(i), ctx, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList nl = (IList)Activator.CreateInstance(t);
				ctx.builtinCopies[v] = nl;
				foreach (object o in (IList)v) nl.Add(MapBuiltin(o, ctx, depth + 1));
				return nl;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
				IDictionary nd = (IDictionary)Activator.CreateInstance(t);
				ctx.builtinCopies[v] = nd;
				foreach (DictionaryEntry e in (IDictionary)v) nd[MapBuiltin(e.Key, ctx, depth + 1)] = MapBuiltin(e.Value, ctx, depth + 1);
				return nd;
			}
			if (t.Assembly == stubs || ((t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System")))) {
				object copy = NewInstance(t);
				if (copy == null) return v;
				ctx.builtinCopies[v] = copy;
				for (Type k = t; k != null && k != typeof(object); k = k.BaseType) {
					foreach (FieldInfo f in k.GetFields(Fields)) {
						if (f.IsLiteral || f.IsStatic) continue;
						object fv = f.GetValue(v);
						if (f.IsInitOnly) { CopyIntoReadonly(fv, f.GetValue(copy), ctx); continue; }
						f.SetValue(copy, MapBuiltin(fv, ctx, depth + 1));
					}
				}
				return copy;
			}
			return v;
		}

		/// <summary>A listener bound to an object of the copied hierarchy is bound to its copy
		/// (like a persistent listener); other listeners (closures, outside objects) are shared.</summary>
		static Delegate MapDelegate(Delegate d, Context ctx) {
			Delegate[] parts = d.GetInvocationList();
			bool changed = false;
			for (int i = 0; i < parts.Length; i++) {
				Object target = parts[i].Target as Object;
				object mapped;
				if (target is null || !ctx.map.TryGetValue(target, out mapped)) continue;
				try {
					parts[i] = Delegate.CreateDelegate(parts[i].GetType(), mapped, parts[i].Method);
					changed = true;
				} catch (ArgumentException) { }
			}
			return changed ? Delegate.Combine(parts) : d;
		}

		static readonly Dictionary<Type, bool> structNeedsMapping = new Dictionary<Type, bool>();
		static bool ValueNeedsMapping(Type t) {
			bool r;
			if (structNeedsMapping.TryGetValue(t, out r)) return r;
			structNeedsMapping[t] = false;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				Type ft = f.FieldType;
				if (ft.IsPrimitive || ft.IsEnum) continue;
				if (ft.IsValueType) { if (ValueNeedsMapping(ft)) { r = true; break; } continue; }
				r = true; break;
			}
			structNeedsMapping[t] = r;
			return r;
		}

		static object CopyStruct(object v, Context ctx, int depth) {
			if (!ValueNeedsMapping(v.GetType())) return v;
			object copy = v; // boxed copy
			foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				f.SetValue(copy, MapBuiltin(f.GetValue(v), ctx, depth + 1));
			}
			return copy;
		}

		// ---- other assets (textures, materials, meshes…) ----
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static Object CloneAsset(Object original) {
			Object copy = (Object)memberwiseClone.Invoke(original, null);
			copy.instanceId = Engine.NewId();
			copy.destroyed = false;
			Context ctx = new Context();
			for (Type k = original.GetType(); k != null && k != typeof(Object); k = k.BaseType) {
				foreach (FieldInfo f in k.GetFields(Fields)) {
					if (f.IsLiteral || f.IsStatic || f.IsInitOnly) continue;
					object v = f.GetValue(original);
					if (v is Array || v is IList || v is IDictionary) f.SetValue(copy, MapBuiltin(v, ctx, 0));
				}
			}
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
