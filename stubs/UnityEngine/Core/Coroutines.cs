// Coroutines as in Unity: StartCoroutine runs the routine to its first yield at once; then
// yield null waits a frame, WaitForSeconds scaled time, WaitForEndOfFrame the end of this frame,
// WaitForFixedUpdate the next fixed step; a yielded IEnumerator runs nested, a yielded Coroutine
// is waited for, an AsyncOperation until isDone, a CustomYieldInstruction while keepWaiting. A
// routine stops when its MonoBehaviour's GameObject is deactivated or destroyed; an exception is
// logged and ends the routine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	/// <summary>A running coroutine (what StartCoroutine returns; yield it to wait for its end).</summary>
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Coroutines.Wait wait;
		internal object waitObject;
		internal double waitUntil;
		internal int waitFrame;
		internal int waitFixed;
		internal List<Coroutine> waiters;
		internal Coroutine() { }
	}

	/// <summary>An operation that finishes over frames. isDone and allowSceneActivation are
	/// virtual so that other parts (scene loads, web requests) can extend it.</summary>
	public class AsyncOperation : YieldInstruction {
		/// <summary>
		/// Unity's AsyncOperation also has progress, priority and a completed event, which this one
		/// lacks.
		/// </summary>
		bool done;
		bool allowActivation = true;

		public virtual bool isDone { get { return done; } }
		public virtual bool allowSceneActivation { get { return allowActivation; } set { allowActivation = value; } }

		/// <summary>Marks the operation finished.</summary>
		protected internal void SetDone() { done = true; }
	}

	/// <summary>The coroutine scheduler (internal; driven by Engine.Step).</summary>
	internal static class Coroutines {
		internal enum Wait { None, Frame, Seconds, EndOfFrame, Fixed, Nested, Async, Custom }
		internal enum Phase { Other, Update, EndOfFrame }
		internal static Phase phase = Phase.Other;
		static readonly List<Coroutine> running = new List<Coroutine>();
		static int fixedCount;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) { Debug.LogError("Coroutine continue failure"); return null; }
			if (!Object.IsAlive(owner)) return null;
			if (!owner.gameObjectRef.activeInHierarchy || owner.gameObjectRef.isAsset) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			running.Add(co);
			Advance(co);
			return co;
		}

		internal static IEnumerator CallForEnumerator(MonoBehaviour owner, string methodName, object value) {
			Type t = owner.GetType();
			MethodInfo m = null;
			for (Type k = t; k != null && m == null && k != typeof(MonoBehaviour); k = k.BaseType) {
				foreach (MethodInfo mi in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (mi.Name != methodName || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (value == null ? n <= 1 : n == 1) { if (m == null || n == (value == null ? 0 : 1)) m = mi; }
				}
			}
			if (m == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			try {
				return Engine.Invoke(m, owner, args) as IEnumerator;
			} catch (Exception e) {
				Engine.ReportException(e);
				return null;
			}
		}

		internal static void StopAll(MonoBehaviour owner) {
			if (running.Count == 0) return;
			foreach (Coroutine c in running.ToArray()) if (!c.done && ReferenceEquals(c.owner, owner)) Finish(c);
		}

		static void Finish(Coroutine co) {
			if (co.done) return;
			co.done = true;
			co.stack.Clear();
			running.Remove(co);
			if (co.waiters != null) {
				Coroutine[] ws = co.waiters.ToArray();
				co.waiters = null;
				foreach (Coroutine w in ws) {
					if (!w.done && w.wait == Wait.Nested && ReferenceEquals(w.waitObject, co)) { w.wait = Wait.None; Advance(w); }
				}
			}
		}

		static bool OwnerGone(Coroutine co) {
			return co.owner.destroyed || co.owner.gameObjectRef.destroying || co.owner.gameObjectRef.isAsset || !co.owner.gameObjectRef.activeInHierarchy;
		}

		/// <summary>Runs the coroutine until its next yield that waits.</summary>
		static void Advance(Coroutine co) {
			while (true) {
				if (co.done) return;
				if (OwnerGone(co)) { Finish(co); return; }
				IEnumerator top = co.stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Engine.ReportException(e);
					Finish(co);
					return;
				}
				if (co.done) return;
				if (!moved) {
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				co.wait = Wait.None;
				co.waitObject = null;
				if (y == null) { co.wait = Wait.Frame; co.waitFrame = Time.frameCount; return; }
				if (y is WaitForSeconds) {
					co.wait = Wait.Seconds; co.waitFrame = Time.frameCount;
					co.waitUntil = Time.timeValue + ((WaitForSeconds)y).seconds;
					return;
				}
				if (y is WaitForEndOfFrame) {
					co.wait = Wait.EndOfFrame;
					co.waitFrame = phase == Phase.EndOfFrame ? Time.frameCount + 1 : Time.frameCount;
					return;
				}
				if (y is WaitForFixedUpdate) { co.wait = Wait.Fixed; co.waitFixed = fixedCount; return; }
				if (y is Coroutine) {
					Coroutine child = (Coroutine)y;
					if (child.done) continue;
					co.wait = Wait.Nested; co.waitObject = child;
					if (child.waiters == null) child.waiters = new List<Coroutine>();
					child.waiters.Add(co);
					return;
				}
				if (y is AsyncOperation) {
					if (((AsyncOperation)y).isDone) { co.wait = Wait.Frame; co.waitFrame = Time.frameCount; return; }
					co.wait = Wait.Async; co.waitObject = y; return;
				}
				if (y is CustomYieldInstruction) {
					if (!((CustomYieldInstruction)y).keepWaiting) { co.wait = Wait.Frame; co.waitFrame = Time.frameCount; return; }
					co.wait = Wait.Custom; co.waitObject = y; return;
				}
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				// anything else waits one frame, as in Unity
				co.wait = Wait.Frame; co.waitFrame = Time.frameCount;
				return;
			}
		}

		static bool Ready(Coroutine co) {
			switch (co.wait) {
				case Wait.Frame: return Time.frameCount > co.waitFrame;
				case Wait.Seconds: return Time.frameCount > co.waitFrame && Time.timeValue + 1e-6f >= co.waitUntil;
				case Wait.Async: return ((AsyncOperation)co.waitObject).isDone;
				case Wait.Custom:
					try { return !((CustomYieldInstruction)co.waitObject).keepWaiting; } catch (Exception e) { Engine.ReportException(e); Finish(co); return false; }
				default: return false;
			}
		}

		internal static void ResumeUpdate() {
			if (running.Count == 0) return;
			foreach (Coroutine co in running.ToArray()) {
				if (co.done) continue;
				if (OwnerGone(co)) { Finish(co); continue; }
				if (Ready(co)) Advance(co);
			}
		}

		internal static void ResumeEndOfFrame() {
			if (running.Count == 0) return;
			foreach (Coroutine co in running.ToArray()) {
				if (co.done || co.wait != Wait.EndOfFrame || co.waitFrame > Time.frameCount) continue;
				Advance(co);
			}
		}

		internal static void ResumeFixed() {
			fixedCount++;
			if (running.Count == 0) return;
			foreach (Coroutine co in running.ToArray()) {
				if (co.done || co.wait != Wait.Fixed || co.waitFixed >= fixedCount) continue;
				Advance(co);
			}
		}
	}
}
