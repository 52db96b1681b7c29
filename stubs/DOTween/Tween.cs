// Stand-in for DOTween's tweens (DG.Tweening): real tweens over scaled time, stepped after the scripts' Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public enum Ease { OutQuad, OutExpo, OutBack }

	public enum RotateMode { Fast }

	public abstract class Tween {
		internal static readonly List<Tween> active = new List<Tween>();
		internal UnityEngine.Object target;
		internal float duration, delay, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal bool started, killed;

		static Tween() {
			Engine.Updated += Step;
		}

		static void Step() {
			foreach (Tween t in active.ToArray()) {
				if (!t.Advance(Time.deltaTime)) active.Remove(t);
			}
		}

		/// <summary>Returns false once the tween is over (done, killed, or its target destroyed).</summary>
		bool Advance(float dt) {
			if (killed || target == null) return false;
			elapsed += dt;
			if (elapsed < delay) return true;
			float p = duration > 0 ? Mathf.Clamp01((elapsed - delay) / duration) : 1;
			Goto(p);
			return p < 1;
		}

		void Goto(float p) {
			if (!started) {
				started = true;
				Startup();
			}
			Apply(Evaluate(ease, p));
		}

		/// <summary>Jumps to the end and kills the tween.</summary>
		internal void Complete() {
			Goto(1);
			killed = true;
		}

		internal abstract void Startup();
		internal abstract void Apply(float e);

		static float Evaluate(Ease ease, float t) {
			switch (ease) {
			case Ease.OutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
			case Ease.OutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
			default: return t * (2 - t);
			}
		}
	}

	public abstract class Tweener : Tween {
		internal abstract void MakeFrom();
	}

	/// <summary>A tweener of one value read and written through a getter and a setter.</summary>
	sealed class Tweener<T> : Tweener {
		readonly Func<T> get;
		readonly Action<T> set;
		readonly Func<T, T, float, T> lerp;
		T from, to;
		bool isFrom;

		internal Tweener(UnityEngine.Object target, Func<T> get, Action<T> set, T to, float duration, Func<T, T, float, T> lerp) {
			this.target = target;
			this.get = get;
			this.set = set;
			this.to = to;
			this.duration = duration;
			this.lerp = lerp;
			active.Add(this);
		}

		internal override void Startup() {
			if (!isFrom) from = get();
		}

		internal override void Apply(float e) {
			set(lerp(from, to, e));
		}

		/// <summary>The end value becomes the start: the target jumps there now and tweens back to its current value.</summary>
		internal override void MakeFrom() {
			isFrom = true;
			from = to;
			to = get();
			set(from);
		}
	}

	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween {
			t.ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween {
			t.delay = delay;
			return t;
		}

		public static T From<T>(this T t) where T : Tweener {
			t.MakeFrom();
			return t;
		}
	}
}
