// Stand-in for UnityEngine.GUI and GUILayout (immediate-mode GUI): nothing is drawn; each frame's boxes, labels and buttons are listed for the host, and a host click makes the button with that text return true in the next OnGUI pass.
using System.Collections.Generic;

namespace UnityEngine {
	public static class GUI {
		static string pendingClick, activeClick;

		/// <summary>Texts drawn by the last OnGUI pass, in order; buttons as "[text]".</summary>
		public static readonly List<string> drawn = new List<string>();

		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;

		/// <summary>Host hook: the button drawn with this text is pressed in the next OnGUI pass.</summary>
		public static void Click(string buttonText) { pendingClick = buttonText; }

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init() {
			// A new frame's OnGUI pass (after LateUpdate) starts a new list and takes the pending click.
			Engine.Updated += () => { drawn.Clear(); activeClick = pendingClick; pendingClick = null; };
		}

		public static void Box(Rect position, string text) { drawn.Add(text); }

		internal static bool DrawButton(string text) {
			drawn.Add("[" + text + "]");
			if (activeClick != text) return false;
			activeClick = null;
			return true;
		}
	}

	public static class GUILayout {
		public static void Label(string text) { GUI.drawn.Add(text); }
		public static bool Button(string text) { return GUI.DrawButton(text); }
		public static void Space(float pixels) { }
		// Layout groups only place controls, and nothing is placed here.
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
	}
}
