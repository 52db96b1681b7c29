// Input: the keys and mouse buttons the host pressed through Engine for the next frame (true for
// exactly that frame; GetKeyDown/GetMouseButtonDown then too), and the mouse's moves: the pointer
// (from the screen's centre) and, for that frame, the "mouse x"/"mouse y" axes in pixels. Other
// axes read what the host set by name (kept until set again), else 0: the host feeds the game's
// input through Rewired. A held key stays down until the host releases it.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		static readonly HashSet<KeyCode> pressOnce = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> current = new HashSet<KeyCode>();
		static HashSet<KeyCode> previous = new HashSet<KeyCode>();
		static Vector2 moveOnce, move;
		static Vector3 pointer = new Vector3(640f, 360f, 0f);
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		internal static void PressKey(KeyCode key) { pressOnce.Add(key); }
		internal static void HoldKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		internal static void SetAxis(string name, float value) { axes[name] = value; }

		internal static void MoveMouse(float dx, float dy) {
			moveOnce += new Vector2(dx, dy);
			pointer = new Vector3(Mathf.Clamp(pointer.x + dx, 0, Screen.width), Mathf.Clamp(pointer.y + dy, 0, Screen.height), 0f);
		}

		/// <summary>Start of a frame: what the host set becomes this frame's state.</summary>
		internal static void NewFrame() {
			previous = current;
			current = new HashSet<KeyCode>(pressOnce);
			current.UnionWith(held);
			pressOnce.Clear();
			move = moveOnce;
			moveOnce = Vector2.zero;
		}

		public static bool GetKey(KeyCode key) { return current.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return current.Contains(key) && !previous.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !current.Contains(key) && previous.Contains(key); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static Vector3 mousePosition { get { return pointer; } }
		public static bool mousePresent { get { return true; } }

		public static float GetAxis(string axisName) {
			string name = axisName.ToLowerInvariant();
			float value;
			return name == "mouse x" ? move.x : name == "mouse y" ? move.y : axes.TryGetValue(axisName, out value) ? value : 0f;
		}
	}
}
