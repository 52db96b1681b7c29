// Stand-in for UnityEngine.Animation, AnimationClip and Animator: a clip plays for its length over scaled time; no pose is changed.
namespace UnityEngine {
	public class AnimationClip : Object {
		/// <summary>Unity derives it from the curves; here the asset's length is given directly.</summary>
		public float length { get; set; }
	}

	/// <summary>The legacy animation player: plays its clip once.</summary>
	public class Animation : Behaviour {
		[System.NonSerialized] AnimationClip playing;
		[System.NonSerialized] float playTime;

		public AnimationClip clip { get; set; }

		public bool Play() { return Start(clip); }

		bool Start(AnimationClip c) {
			if (c == null) return false;
			playing = c; playTime = 0;
			return true;
		}

		void OnEnable() { if (playing == null) Start(clip); }

		void Update() {
			if (playing == null) return;
			playTime += Time.deltaTime;
			if (playTime >= playing.length) playing = null;
		}
	}

	/// <summary>The scripts only hold a reference to one.</summary>
	public class Animator : Behaviour { }
}
