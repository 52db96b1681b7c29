// Engine: the one place the host drives the stand-in. The game's scripts never call it.
//
// The host registers scenes (a builder per build index and name) and prefabs, then loads a
// scene and steps frames of 1/60 s. Scene builders run like Unity's scene load: Awake and
// OnEnable of the objects a builder creates run after the builder returns (so fields the builder
// sets are in place, as in a saved scene), then OnLevelWasLoaded, and Start before the first Update.
// Prefabs: BuildPrefab (or MarkAsAsset on a GameObject) makes a hierarchy an asset: no life
// cycle, not found by FindObjectsOfType or GameObject.Find, kept through scene loads;
// Instantiate copies it into the scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static partial class Engine {
		/// <summary>
		/// Every frame lasts exactly 1/60 s here, while in Unity a frame's length follows the real
		/// frame rate.
		/// </summary>
		const double FrameSeconds = 1.0 / 60.0;

		// ---- events ----
		/// <summary>After each fixed step's FixedUpdate calls (physics runs here).</summary>
		public static event Action FixedStepped;
		/// <summary>Each frame after Update, Invoke and the coroutines, before LateUpdate.</summary>
		public static event Action Updated;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; set; }

		// ---- scenes ----
		sealed class SceneEntry { public int index; public string name; public Action build; }
		static readonly List<SceneEntry> scenes = new List<SceneEntry>();

		/// <summary>Registers the builder of a scene, loaded by build index or name.</summary>
		public static void RegisterScene(int buildIndex, string name, Action build) {
			scenes.RemoveAll(s => s.index == buildIndex);
			scenes.Add(new SceneEntry { index = buildIndex, name = name, build = build });
		}

		/// <summary>Loads a scene now (as Application.LoadLevel does at the end of a frame).</summary>
		public static bool LoadScene(int buildIndex) { return LoadNow(FindScene(buildIndex, null), buildIndex.ToString(), null); }

		static SceneEntry FindScene(int index, string name) {
			foreach (SceneEntry s in scenes) {
				if (name == null ? s.index == index : string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase)) return s;
			}
			return null;
		}

		// ---- data folder and prefabs ----
		/// <summary>Sets Application.dataPath (default &lt;current dir&gt;/Data).</summary>
		public static string DataPath {
			set { Application.dataPathValue = value; }
		}

		static int prefabDepth;

		/// <summary>Builds a prefab: the root and everything created inside <paramref name="build"/> are assets.</summary>
		public static GameObject BuildPrefab(string name, Action<GameObject> build) {
			prefabDepth++;
			GameObject go;
			try {
				go = new GameObject(name);
				if (build != null) build(go);
			} finally { prefabDepth--; }
			MarkAsAsset(go);
			return go;
		}

		/// <summary>Makes a hierarchy an asset (a prefab): it leaves the scene and its scripts stop.</summary>
		public static void MarkAsAsset(GameObject root) {
			if (!Object.IsAlive(root)) return;
			foreach (GameObject g in Tree(root)) {
				g.isAsset = true;
				foreach (Component c in g.components) {
					c.enabledState = false;
					if (c is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)c);
				}
			}
		}

		// ---- input feeding ----
		public static void PressKey(KeyCode key) { Input.PressKey(key); }
		/// <summary>Holds a key down (Input.GetKey true every frame) until it is released.</summary>
		public static void HoldKey(KeyCode key, bool down) { Input.HoldKey(key, down); }
		public static void PressMouseButton(int button) { Input.PressKey(KeyCode.Mouse0 + button); }
		/// <summary>Moves the pointer by pixels; the mouse axes read the move in the next frame.</summary>
		public static void MoveMouse(float dx, float dy) { Input.MoveMouse(dx, dy); }
		/// <summary>Sets a named Input axis (Input.GetAxis reads it until it is set again).</summary>
		public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }

		// ---- enumeration ----
		/// <summary>The scene's GameObjects in hierarchy order (roots in order, children depth first).</summary>
		public static IEnumerable<GameObject> AllGameObjects(bool includeInactive) {
			foreach (Transform r in roots.ToArray()) {
				if (r.destroyed || r.gameObjectRef.isAsset) continue;
				foreach (GameObject g in Tree(r.gameObjectRef)) {
					if (g.destroyed) continue;
					if (includeInactive || g.activeInHierarchy) yield return g;
				}
			}
		}

		/// <summary>"root/child/…" of a transform.</summary>
		public static string PathOf(Transform t) {
			if (ReferenceEquals(t, null)) return "";
			string p = t.gameObjectRef.name;
			for (Transform q = t.parentRef; q is not null; q = q.parentRef) p = q.gameObjectRef.name + "/" + p;
			return p;
		}

		// ---- running ----
		/// <summary>Runs frames for the given simulated seconds (at least one frame when seconds &gt; 0).</summary>
		public static void Run(float seconds) {
			int frames = (int)Math.Ceiling(seconds / FrameSeconds - 1e-4);
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>One frame of 1/60 s: input, fixed steps, Start, Update, Invoke, coroutines,
		/// Updated, LateUpdate, pending Destroy (as Unity: after the update loop, before rendering),
		/// OnGUI, end-of-frame coroutines, the Destroys those asked for, pending scene load.</summary>
		public static void Step() {
			Time.BeginFrame(FrameSeconds);
			Input.NewFrame();
			RunStarts();
			// fixed steps due (scaled time)
			while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + 1e-7) {
				Time.fixedTimeValue += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try {
					RunStarts();
					foreach (Component c in Snapshot()) if (c.hooks.FixedUpdate != null && Ticks(c)) Call(c, c.hooks.FixedUpdate);
					RaiseEvent(FixedStepped);
					Coroutines.ResumeFixed();
				} finally { Time.inFixedStep = false; }
			}
			RunStarts();
			Coroutines.phase = Coroutines.Phase.Update;
			foreach (Component c in Snapshot()) if (c.hooks.Update != null && Ticks(c)) Call(c, c.hooks.Update);
			RunInvokes();
			Coroutines.ResumeUpdate();
			RaiseEvent(Updated);
			foreach (Component c in Snapshot()) if (c.hooks.LateUpdate != null && Ticks(c)) Call(c, c.hooks.LateUpdate);
			ProcessDestroys();
			// OnGUI runs once per frame here, while Unity calls it several times per frame, once
			// for each GUI event such as Layout and Repaint.
			foreach (Component c in Snapshot()) if (c.hooks.OnGUI != null && Ticks(c)) Call(c, c.hooks.OnGUI);
			Coroutines.phase = Coroutines.Phase.EndOfFrame;
			Coroutines.ResumeEndOfFrame();
			Coroutines.phase = Coroutines.Phase.Other;
			ProcessDestroys();
			ProcessSceneLoads();
			Compact();
		}

		/// <summary>A component enabled while a loop runs joins the next loop, as in Unity.</summary>
		static bool Ticks(Component c) { return c.started && c.enabledState && !c.destroyed && c.enabledInLoop != loop; }

		static void RaiseEvent(Action a) {
			if (a == null) return;
			try { a(); } catch (Exception e) { ReportException(e); }
		}

		// =====================================================================================
		// internals
		// =====================================================================================
		static readonly List<GameObject> gameObjects = new List<GameObject>();
		static readonly List<Transform> roots = new List<Transform>();
		static readonly List<Component> tickers = new List<Component>();
		static readonly List<Component> startQueue = new List<Component>();
		static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
		static bool needsCompact;

		/// <summary>List search by reference (Object.Equals treats destroyed objects as equal, as in Unity).</summary>
		internal static int IndexOfRef<T>(List<T> list, T item) where T : class {
			for (int i = 0; i < list.Count; i++) if (ReferenceEquals(list[i], item)) return i;
			return -1;
		}
		internal static bool RemoveRef<T>(List<T> list, T item) where T : class {
			int i = -1;
			for (int k = list.Count - 1; k >= 0; k--) if (ReferenceEquals(list[k], item)) { i = k; break; }
			if (i < 0) return false;
			list.RemoveAt(i);
			return true;
		}

		static int loop; // counts the FixedUpdate/Update/LateUpdate/OnGUI loops
		static Component[] Snapshot() { loop++; return tickers.ToArray(); }

		internal static IEnumerable<GameObject> Tree(GameObject root) {
			List<GameObject> list = new List<GameObject>();
			CollectTree(root, list);
			return list;
		}
		static void CollectTree(GameObject g, List<GameObject> list) {
			list.Add(g);
			foreach (Transform c in g.transformRef.children.ToArray()) CollectTree(c.gameObjectRef, list);
		}

		internal static void RegisterGameObject(GameObject go) {
			if (prefabDepth > 0) go.isAsset = true;
			gameObjects.Add(go);
		}

		/// <summary>Scene GameObjects (not assets, not destroyed), in creation order.</summary>
		internal static IEnumerable<GameObject> SceneGameObjects() {
			foreach (GameObject g in gameObjects.ToArray()) if (!g.destroyed && !g.isAsset) yield return g;
		}

		internal static object CreateInstance(Type type) {
			object o;
			try {
				o = Activator.CreateInstance(type, true);
			} catch (MissingMethodException) {
				o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
				throw;
			}
			Object uo = o as Object;
			if (uo != null && uo.instanceId == 0) uo.instanceId = NewId();
			return o;
		}

		internal static int NewId() { return new Object().instanceId; }

		internal static void ComponentAdded(Component c) {
			c.hooks = Hooks.For(c.GetType()).Bind(c);
			if (c is Transform && ReferenceEquals(((Transform)c).parentRef, null)) {
				roots.Add((Transform)c);
			}
			if (c.hooks.Ticks) tickers.Add(c);
		}

		internal static Component ReplaceTransformWithRect(GameObject go) {
			Transform old = go.transformRef;
			RectTransform rt = (RectTransform)CreateInstance(typeof(RectTransform));
			rt.gameObjectRef = go;
			rt.hooks = Hooks.For(typeof(RectTransform));
			rt.localPos = old.localPos; rt.localRot = old.localRot; rt.localScl = old.localScl;
			rt.parentRef = old.parentRef;
			rt.children.AddRange(old.children);
			foreach (Transform ch in rt.children) ch.parentRef = rt;
			if (old.parentRef is not null) old.parentRef.children[IndexOfRef(old.parentRef.children, old)] = rt;
			else { int i = IndexOfRef(roots, old); if (i >= 0) roots[i] = rt; else roots.Add(rt); }
			go.components[0] = rt;
			go.transformRef = rt;
			rt.awoken = old.awoken; rt.enabledState = old.enabledState; rt.started = old.started;
			old.destroyed = true;
			return rt;
		}

		internal static void Reparent(Transform t, Transform p) {
			if (t.parentRef is not null) RemoveRef(t.parentRef.children, t);
			else RemoveRef(roots, t);
			t.parentRef = p;
			if (p is not null) {
				p.children.Add(t);
				if (p.gameObjectRef.isAsset && !t.gameObjectRef.isAsset) MarkAsAsset(t.gameObjectRef);
			} else roots.Add(t);
		}

		internal static int RootIndex(Transform t) {
			int i = 0;
			foreach (Transform r in roots) {
				if (ReferenceEquals(r, t)) return i;
				if (!r.destroyed && r.gameObjectRef.isAsset == t.gameObjectRef.isAsset) i++;
			}
			return -1;
		}

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive) {
			if (type == null) yield break;
			if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object)) {
				foreach (GameObject g in gameObjects.ToArray()) {
					if (g.destroyed || (!includeInactive && (g.isAsset || !g.activeInHierarchy))) continue;
					if (type.IsInstanceOfType(g)) yield return g;
					foreach (Component c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
				}
			}
			if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)) {
				foreach (ScriptableObject so in scriptables.ToArray()) if (!so.destroyed && type.IsInstanceOfType(so)) yield return so;
			}
		}

		internal sealed class RefEq : IEqualityComparer<object> {
			public static readonly RefEq Instance = new RefEq();
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}

		// ---- hooks (life-cycle methods found by reflection, cached per type) ----
		internal sealed class Hooks {
			public MethodInfo Awake, OnEnable, Start, OnDisable, OnDestroy, OnLevelWasLoaded;
			public MethodInfo FixedUpdateM, UpdateM, LateUpdateM, OnGUIM;
			public bool Ticks;
			// per-type delegates would need an instance; the instance delegates live in Bound
			static readonly Dictionary<Type, Hooks> cache = new Dictionary<Type, Hooks>();

			// instance-bound fast calls, created on demand per component
			public Action FixedUpdate, Update, LateUpdate, OnGUI;

			public static Hooks For(Type t) {
				Hooks h;
				if (!cache.TryGetValue(t, out h)) {
					h = new Hooks();
					h.Awake = Find(t, "Awake");
					h.OnEnable = Find(t, "OnEnable");
					h.Start = Find(t, "Start");
					h.OnDisable = Find(t, "OnDisable");
					h.OnDestroy = Find(t, "OnDestroy");
					h.OnLevelWasLoaded = Find(t, "OnLevelWasLoaded", typeof(int));
					h.FixedUpdateM = Find(t, "FixedUpdate");
					h.UpdateM = Find(t, "Update");
					h.LateUpdateM = Find(t, "LateUpdate");
					h.OnGUIM = Find(t, "OnGUI");
					h.Ticks = h.FixedUpdateM != null || h.UpdateM != null || h.LateUpdateM != null || h.OnGUIM != null;
					cache[t] = h;
				}
				return h;
			}

			/// <summary>The instance hooks of a component: the type's methods bound to it.</summary>
			public Hooks Bind(object target) {
				if (!Ticks) return this;
				Hooks b = (Hooks)MemberwiseClone();
				b.FixedUpdate = MakeAction(FixedUpdateM, target);
				b.Update = MakeAction(UpdateM, target);
				b.LateUpdate = MakeAction(LateUpdateM, target);
				b.OnGUI = MakeAction(OnGUIM, target);
				return b;
			}

			static Action MakeAction(MethodInfo m, object target) {
				if (m == null) return null;
				if (m.ReturnType == typeof(void)) {
					try { return (Action)m.CreateDelegate(typeof(Action), target); } catch (ArgumentException) { }
				}
				return () => Invoke(m, target, null);
			}

			internal static MethodInfo Find(Type t, string name, params Type[] args) {
				for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(ScriptableObject) && k != typeof(Object); k = k.BaseType) {
					MethodInfo m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
					if (m != null && !m.IsGenericMethodDefinition) return m;
				}
				return null;
			}
		}

		/// <summary>Invokes a method, unwrapping TargetInvocationException.</summary>
		internal static object Invoke(MethodInfo m, object target, object[] args) {
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
				throw;
			}
		}

		internal static void ReportException(Exception e) {
			Debug.LogException(e);
		}

		static void Call(Component c, Action a) {
			try { a(); } catch (Exception e) { ReportException(e); }
		}

		/// <summary>Calls a life-cycle method; one returning IEnumerator starts as a coroutine.</summary>
		static void CallHook(Object target, MethodInfo m, object[] args = null) {
			if (m == null) return;
			try {
				object r = Invoke(m, target, args);
				System.Collections.IEnumerator e = r as System.Collections.IEnumerator;
				if (e != null && target is MonoBehaviour) Coroutines.Start((MonoBehaviour)target, e);
			} catch (Exception e) { ReportException(e); }
		}

		// ---- activation and life cycle ----
		static int deferDepth;
		static readonly List<GameObject> deferred = new List<GameObject>();

		internal static void BeginDefer() { deferDepth++; }
		internal static void EndDefer() {
			if (--deferDepth > 0) return;
			deferDepth = 0;
			while (deferred.Count > 0) {
				GameObject[] list = deferred.ToArray();
				deferred.Clear();
				HashSet<object> done = new HashSet<object>(RefEq.Instance);
				foreach (GameObject g in list) {
					if (!done.Add(g)) continue;
					ReconcileObject(g);
				}
			}
		}

		/// <summary>The GameObject's activeSelf or parent changed: its subtree's components follow.</summary>
		internal static void ActivationChanged(GameObject go) {
			if (go is null) return;
			if (deferDepth > 0) { foreach (GameObject g in Tree(go)) deferred.Add(g); return; }
			foreach (GameObject g in Tree(go)) ReconcileObject(g);
		}

		/// <summary>A component was added, or enabled/disabled.</summary>
		internal static void ComponentChanged(Component c) {
			if (deferDepth > 0) { deferred.Add(c.gameObjectRef); return; }
			ReconcileComponent(c);
		}

		static void ReconcileObject(GameObject go) {
			if (go.destroyed || go.destroying) return;
			foreach (Component c in go.components.ToArray()) ReconcileComponent(c);
		}

		static void ReconcileComponent(Component c) {
			if (c.destroyed || c.awaking) return;
			GameObject go = c.gameObjectRef;
			if (go.destroying) return;
			bool active = !go.isAsset && go.activeInHierarchy;
			if (active && !c.awoken) {
				c.awoken = true;
				c.awaking = true;
				try { CallHook(c, c.hooks.Awake); } finally { c.awaking = false; }
				if (c.destroyed || go.destroying) return;
				active = !go.isAsset && go.activeInHierarchy;
			}
			Behaviour b = c as Behaviour;
			bool should = active && (b is null || b.enabledValue);
			if (should && !c.enabledState) {
				c.enabledState = true;
				c.enabledInLoop = loop;
				if (!c.started && !c.startQueued) { c.startQueued = true; startQueue.Add(c); }
				CallHook(c, c.hooks.OnEnable);
			} else if (!should && c.enabledState) {
				c.enabledState = false;
				CallHook(c, c.hooks.OnDisable);
			}
			if (!active && c is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)c);
		}

		static void RunStarts() {
			while (startQueue.Count > 0) {
				Component[] list = startQueue.ToArray();
				startQueue.Clear();
				foreach (Component c in list) {
					c.startQueued = false;
					if (c.destroyed || c.started || !c.enabledState) continue;
					c.started = true;
					CallHook(c, c.hooks.Start);
				}
			}
		}

		internal static void AwakeScriptable(ScriptableObject so) {
			so.hooks = Hooks.For(so.GetType());
			scriptables.Add(so);
			so.awoken = true;
			CallHook(so, so.hooks.Awake);
			CallHook(so, so.hooks.OnEnable);
		}

		// ---- Invoke ----
		sealed class InvokeEntry { public MonoBehaviour target; public string name; public double due; public bool cancelled; }
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay) {
			if (!Object.IsAlive(mb)) return;
			invokes.Add(new InvokeEntry { target = mb, name = name, due = Time.timeValue + Math.Max(0f, delay) });
		}
		internal static void CancelInvoke(MonoBehaviour mb) {
			foreach (InvokeEntry e in invokes) if (ReferenceEquals(e.target, mb)) e.cancelled = true;
			invokes.RemoveAll(e => e.cancelled);
		}

		static void RunInvokes() {
			if (invokes.Count == 0) return;
			double now = Time.timeValue;
			foreach (InvokeEntry e in invokes.ToArray()) {
				if (e.cancelled) continue;
				if (e.target.destroyed) { e.cancelled = true; continue; }
				if (now + 1e-6f < e.due) continue;
				e.cancelled = true;
				MethodInfo m = Hooks.Find(e.target.GetType(), e.name);
				if (m == null) {
					Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.name + " couldn't be called.");
					continue;
				}
				CallHook(e.target, m);
			}
			invokes.RemoveAll(x => x.cancelled);
		}

		// ---- Destroy ----
		sealed class TimedDestroy { public Object obj; public double due; }
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<TimedDestroy> timedDestroy = new List<TimedDestroy>();

		internal static void ScheduleDestroy(Object obj, float t) {
			if (t > 0f) timedDestroy.Add(new TimedDestroy { obj = obj, due = Time.timeValue + t });
			else if (IndexOfRef(pendingDestroy, obj) < 0) pendingDestroy.Add(obj);
		}

		static void ProcessDestroys() {
			if (timedDestroy.Count > 0) {
				double now = Time.timeValue;
				foreach (TimedDestroy d in timedDestroy.ToArray()) {
					if (now + 1e-6f >= d.due) { timedDestroy.Remove(d); if (IndexOfRef(pendingDestroy, d.obj) < 0) pendingDestroy.Add(d.obj); }
				}
			}
			for (int guard = 0; pendingDestroy.Count > 0 && guard < 100; guard++) {
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) if (Object.IsAlive(o)) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj) {
			if (!Object.IsAlive(obj)) return;
			if (obj is GameObject) { DestroyGameObject((GameObject)obj); return; }
			if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Component c = obj as Component;
			if (c is not null) {
				if (c.gameObjectRef.destroying) return;
				if (c.enabledState) { c.enabledState = false; CallHook(c, c.hooks.OnDisable); }
				StopScripts(c);
				if (c.awoken) CallHook(c, c.hooks.OnDestroy);
				c.destroyed = true;
				RemoveRef(c.gameObjectRef.components, c);
				needsCompact = true;
				return;
			}
			ScriptableObject so = obj as ScriptableObject;
			if (so is not null) {
				if (so.awoken && so.hooks != null) { CallHook(so, so.hooks.OnDisable); CallHook(so, so.hooks.OnDestroy); }
				so.destroyed = true;
				RemoveRef(scriptables, so);
				return;
			}
			obj.destroyed = true;
		}

		static void StopScripts(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb is null) return;
			Coroutines.StopAll(mb);
			CancelInvoke(mb);
		}

		static void DestroyGameObject(GameObject go) {
			if (go.destroyed || go.destroying) return;
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			tree.RemoveAll(g => g.destroyed || g.destroying);
			foreach (GameObject g in tree) g.destroying = true;
			foreach (GameObject g in tree) {
				foreach (Component c in g.components.ToArray()) {
					if (c.enabledState) { c.enabledState = false; CallHook(c, c.hooks.OnDisable); }
					StopScripts(c);
				}
			}
			foreach (GameObject g in tree) {
				foreach (Component c in g.components.ToArray()) if (c.awoken) CallHook(c, c.hooks.OnDestroy);
			}
			foreach (GameObject g in tree) {
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
			}
			Transform t = go.transformRef;
			if (t.parentRef is not null) RemoveRef(t.parentRef.children, t);
			else RemoveRef(roots, t);
			needsCompact = true;
		}

		static void Compact() {
			if (!needsCompact) return;
			needsCompact = false;
			gameObjects.RemoveAll(g => g.destroyed);
			tickers.RemoveAll(c => c.destroyed);
			roots.RemoveAll(r => r.destroyed);
		}

		// ---- scene loading ----
		sealed class PendingLoad { public SceneEntry scene; public string label; public AsyncOperation op; }
		static readonly List<PendingLoad> pendingLoads = new List<PendingLoad>();

		/// <summary>True while a scene load waits for the end of the frame.</summary>
		public static bool LoadPending { get { return pendingLoads.Count > 0; } }

		internal static AsyncOperation QueueLoad(int index, string name, bool async) {
			SceneEntry s = FindScene(index, name);
			string label = name ?? index.ToString();
			AsyncOperation op = async ? new AsyncOperation() : null;
			if (s == null) {
				LogMissingScene(name, index);
				if (op != null) op.SetDone();
				return op;
			}
			pendingLoads.Add(new PendingLoad { scene = s, label = label, op = op });
			return op;
		}

		static void LogMissingScene(string name, int index) {
			if (name != null)
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.\nTo add a level to the build settings use the menu File->Build Settings...");
			else
				Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings.\nTo add a level to the build settings use the menu File->Build Settings...");
		}

		static void ProcessSceneLoads() {
			while (pendingLoads.Count > 0) {
				PendingLoad p = pendingLoads[0];
				if (p.op != null && !p.op.allowSceneActivation) return;
				pendingLoads.RemoveAt(0);
				LoadNow(p.scene, p.label, p.op);
			}
		}

		static bool LoadNow(SceneEntry s, string label, AsyncOperation op) {
			if (s == null) {
				int idx;
				if (int.TryParse(label, out idx)) LogMissingScene(null, idx); else LogMissingScene(label, -1);
				if (op != null) op.SetDone();
				return false;
			}
			foreach (Transform r in roots.ToArray()) {
				if (r.destroyed) continue;
				GameObject g = r.gameObjectRef;
				if (g.isAsset || g.dontDestroyOnLoad) continue;
				DestroyGameObject(g);
			}
			Compact();
			Application.loadedLevelValue = s.index;
			Application.loadedLevelNameValue = s.name;
			BeginDefer();
			try {
				if (s.build != null) s.build();
			} catch (Exception e) {
				ReportException(e);
			} finally {
				EndDefer();
			}
			object[] args = { s.index };
			foreach (GameObject g in gameObjects.ToArray()) {
				if (g.destroyed || g.isAsset) continue;
				foreach (Component c in g.components.ToArray()) {
					if (!c.destroyed && c.enabledState && c.hooks.OnLevelWasLoaded != null) CallHook(c, c.hooks.OnLevelWasLoaded, args);
				}
			}
			if (op != null) op.SetDone();
			return true;
		}
	}
}
