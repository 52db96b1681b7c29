// Time: simulated. Each frame lasts 1/60 s of unscaled time; timeScale scales it.
// Inside FixedUpdate, time and deltaTime read the fixed step's values, as in Unity.
namespace UnityEngine {
	public static class Time {
		// accumulated in double so that fixed steps and timers stay exact over long runs
		internal static double timeValue, unscaledTimeValue, fixedTimeValue;
		internal static float deltaValue, unscaledDeltaValue;
		internal static bool inFixedStep;
		static float scale = 1f;
		static float fixedDelta = 0.02f;

		public static float time { get { return (float)(inFixedStep ? fixedTimeValue : timeValue); } }
		public static float deltaTime { get { return inFixedStep ? fixedDelta : deltaValue; } }
		public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value > 0.0001f ? value : 0.0001f; } }
		public static float fixedTime { get { return (float)fixedTimeValue; } }
		public static float timeScale {
			get { return scale; }
			set {
				if (value < 0f || float.IsNaN(value)) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; }
				scale = value;
			}
		}
		public static float unscaledTime { get { return (float)unscaledTimeValue; } }
		public static float unscaledDeltaTime { get { return unscaledDeltaValue; } }
		public static int frameCount { get; internal set; }

		internal static void BeginFrame(double dt) {
			frameCount++;
			unscaledDeltaValue = (float)dt;
			unscaledTimeValue += dt;
			deltaValue = (float)(dt * scale);
			timeValue += dt * scale;
		}
	}
}
