// Stand-in for DOTween's shortcut extensions (DG.Tweening): the DO* tweens on transforms and materials.
using UnityEngine;

namespace DG.Tweening {
	public static class ShortcutExtensions {
		static Vector3 V3(Vector3 a, Vector3 b, float e) { return a + (b - a) * e; }
		static float F(float a, float b, float e) { return a + (b - a) * e; }

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) {
			return new Tweener<Vector3>(target, () => target.position,
				v => target.position = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v, endValue, duration, V3);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) {
			return new Tweener<float>(target, () => target.localPosition.x,
				x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration, F);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) {
			return new Tweener<float>(target, () => target.localPosition.y,
				y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, F);
		}

		/// <summary>Fast mode: each euler angle turns the short way, never beyond 360°.</summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) {
			// mode is ignored and the fast path is always taken; in DOTween, FastBeyond360 and the
			// axis-add modes change how the rotation runs.
			return new Tweener<Vector3>(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration,
				(a, b, e) => a + new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z)) * e);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
			return new Tweener<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, V3);
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) {
			return new Tweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
				(a, b, e) => a + (b - a) * e);
		}

		public static Tweener DOColor(this Material target, Color endValue, float duration) {
			return new Tweener<Color>(target, () => target.color, c => target.color = c, endValue, duration, (a, b, e) => a + (b - a) * e);
		}

		public static Tweener DOFade(this Material target, float endValue, float duration) {
			return new Tweener<float>(target, () => target.color.a,
				a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, F);
		}

		/// <summary>Completes every running tween of the target; returns how many.</summary>
		public static int DOComplete(this Component target) { return Complete(target); }
		public static int DOComplete(this Material target) { return Complete(target); }

		static int Complete(Object target) {
			int n = 0;
			foreach (Tween t in Tween.active.ToArray()) {
				if (t.target == (object)target && !t.killed) {
					t.Complete();
					n++;
				}
			}
			return n;
		}
	}
}
