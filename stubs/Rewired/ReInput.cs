// Stand-in for Rewired.ReInput: the static entry to players and controllers, ready while an InputManager lives.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired {
	public static class ReInput {
		internal static InputManager manager;
		internal static readonly List<Player> list = new List<Player>();
		internal static readonly List<Joystick> joysticks = new List<Joystick>();

		public static bool isReady { get { return manager != null; } }
		public static readonly PlayerHelper players = new PlayerHelper();
		public static readonly ControllerHelper controllers = new ControllerHelper();

		internal static void Start(InputManager m) {
			manager = m;
			list.Clear();
			// Here the player count is fixed by InputManager.playerCount and ids are list indexes
			// from 0; in Rewired both come from the players set up in the input manager.
			for (int i = 0; i < InputManager.playerCount; i++) list.Add(new Player(i));
		}

		internal static void Stop() {
			manager = null;
			list.Clear();
		}

		public sealed class PlayerHelper {
			public int playerCount { get { return list.Count; } }

			public Player GetPlayer(int playerId) {
				if (!isReady) Debug.LogError("Rewired: ReInput is not ready; an InputManager must be in the scene.");
				else if (playerId >= 0 && playerId < list.Count) return list[playerId];
				else Debug.LogError("Rewired: no player with id " + playerId);
				return null;
			}

			public IList<Player> GetPlayers() {
				return list.AsReadOnly();
			}
		}

		public sealed class ControllerHelper {
			public int joystickCount { get { return joysticks.Count; } }
			public IList<Joystick> Joysticks { get { return joysticks.AsReadOnly(); } }
		}
	}
}
