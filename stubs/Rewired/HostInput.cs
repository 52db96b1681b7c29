// Host-side feed of Rewired input; `player` is the Rewired player id (0-based: Player0 is 0).
namespace Rewired {
	public static class HostInput {
		/// <summary>Button down during the next frame, released in the frame after.</summary>
		public static void Press(string action, int player = 0) { Feed(action, 0, 0, player); }
		public static void Hold(string action, int player = 0) { Feed(action, 1, 0, player); }
		public static void Release(string action, int player = 0) { Feed(action, 2, 0, player); }
		/// <summary>Axis value kept until set again; a positive value also holds the action's button.</summary>
		public static void SetAxis(string action, float value, int player = 0) { Feed(action, 3, value, player); }
		/// <summary>True when the name is one of the game's Rewired actions.</summary>
		public static bool IsAction(string name) { return System.Array.IndexOf(InputManager.actions, name) >= 0; }

		/// <summary>Plugs in a gamepad: ReInput lists it among its joysticks from then on.</summary>
		public static void PlugGamepad() {
			int n = ReInput.joysticks.Count + 1;
			ReInput.joysticks.Add(new Joystick { name = "Gamepad " + n, hardwareName = "Host gamepad " + n });
		}

		static void Feed(string action, int mode, float value, int player) {
			Player p = ReInput.players.GetPlayer(player);
			if (p != null) p.Feed(action, mode, value);
		}
	}
}
