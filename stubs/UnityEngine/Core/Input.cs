// Input: the keys and mouse buttons the host pressed through Engine for the next frame (true for
// exactly that frame; GetKeyDown/GetMouseButtonDown then too). The pointer rests at the screen's
// centre and Unity's axes at 0: the host feeds the game's input through Rewired.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		static readonly HashSet<KeyCode> pressOnce = new HashSet<KeyCode>();
		static HashSet<KeyCode> current = new HashSet<KeyCode>();
		static HashSet<KeyCode> previous = new HashSet<KeyCode>();

		internal static void PressKey(KeyCode key) { pressOnce.Add(key); }

		/// <summary>Start of a frame: what the host set becomes this frame's state.</summary>
		internal static void NewFrame() {
			previous = current;
			current = new HashSet<KeyCode>(pressOnce);
			pressOnce.Clear();
		}

		public static bool GetKey(KeyCode key) { return current.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return current.Contains(key) && !previous.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !current.Contains(key) && previous.Contains(key); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static Vector3 mousePosition { get { return new Vector3(640f, 360f, 0f); } }
		public static bool mousePresent { get { return true; } }

		public static float GetAxis(string axisName) { return 0f; }
	}
}
