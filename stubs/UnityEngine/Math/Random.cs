// Stand-in for UnityEngine.Random: a System.Random seeded by `seed` (time-seeded at start, like Unity), Unity's Range semantics.
using System;

namespace UnityEngine {
	public static class Random {
		static int s_Seed = Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		/// Setting it restarts the sequence, so the same seed gives the same numbers.
		public static int seed {
			get { return s_Seed; }
			set { s_Seed = value; s_Rng = new System.Random(value); }
		}

		/// 0..1, both inclusive.
		public static float value => (float)(s_Rng.Next(0x1000001) / (double)0x1000000);
		/// min..max, both inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }
		/// min..max-1 (max exclusive); min when they are equal.
		public static int Range(int min, int max) {
			return min < max ? min + s_Rng.Next(max - min) : max < min ? min - s_Rng.Next(min - max) : min;
		}
		public static Vector2 insideUnitCircle {
			get {
				double a = value * 2 * Math.PI, r = Math.Sqrt(value);
				return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
			}
		}
		/// A uniform direction (z and angle uniform) at a radius of cbrt(uniform).
		public static Vector3 insideUnitSphere {
			get {
				double z = value * 2 - 1, a = value * 2 * Math.PI, r = Math.Cbrt(value), s = Math.Sqrt(1 - z * z) * r;
				return new Vector3((float)(Math.Cos(a) * s), (float)(Math.Sin(a) * s), (float)(z * r));
			}
		}
	}
}
