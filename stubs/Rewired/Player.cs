// Stand-in for Rewired.Player: one input user; its action values are fed by HostInput and read by the scripts.
using UnityEngine;

namespace Rewired {
	public class Player {
		/// <summary>A player that is not playing reads no input.</summary>
		public bool isPlaying = true;
		public readonly ControllerHelper controllers = new ControllerHelper();

		readonly int n = InputManager.actions.Length;
		readonly float[] axis;
		readonly bool[] held, pulse, cur, prev;
		int frame = -1;

		internal Player(int id) {
			axis = new float[n];
			held = new bool[n];
			pulse = new bool[n];
			cur = new bool[n];
			prev = new bool[n];
			controllers.hasKeyboard = controllers.hasMouse = id == 0;
		}

		/// <summary>Ages the button states to this frame: a press is down for one frame, then released.</summary>
		void Sync() {
			int f = Time.frameCount;
			for (int k = Mathf.Min(f - frame, 2); k > 0; k--) {
				for (int i = 0; i < n; i++) {
					prev[i] = cur[i];
					cur[i] = held[i] || pulse[i] || axis[i] > 0;
					pulse[i] = false;
				}
			}
			frame = f;
		}

		int Id(string action) {
			Sync();
			return isPlaying ? InputManager.ActionId(action) : -1;
		}

		/// <summary>Host feed: mode 0 press, 1 hold, 2 release, 3 set axis.</summary>
		internal void Feed(string action, int mode, float value) {
			Sync();
			int i = InputManager.ActionId(action);
			if (i < 0) return;
			if (mode == 0) pulse[i] = true;
			else if (mode == 3) axis[i] = value;
			else held[i] = mode == 1;
		}

		float Value(int i) { return i < 0 ? 0 : axis[i] != 0 ? axis[i] : cur[i] ? 1 : 0; }
		bool Button(int i) { return i >= 0 && cur[i]; }
		bool Down(int i) { return i >= 0 && cur[i] && !prev[i]; }
		bool Up(int i) { return i >= 0 && !cur[i] && prev[i]; }

		public bool GetButton(string actionName) { return Button(Id(actionName)); }
		public bool GetButtonDown(string actionName) { return Down(Id(actionName)); }
		public bool GetButtonUp(string actionName) { return Up(Id(actionName)); }
		public float GetAxis(string actionName) { return Value(Id(actionName)); }

		public Vector2 GetAxis2D(string xAction, string yAction) {
			return new Vector2(GetAxis(xAction), GetAxis(yAction));
		}

		/// <summary>Which devices this player reads (the host feeds actions, whatever the device).</summary>
		public sealed class ControllerHelper {
			public bool hasKeyboard;
			public bool hasMouse;
		}
	}
}
