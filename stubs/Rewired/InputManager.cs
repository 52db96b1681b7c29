// Stand-in for Rewired.InputManager: the manager component; when it awakes ReInput becomes ready with its players and actions.
using UnityEngine;

namespace Rewired {
	public class InputManager : MonoBehaviour {
		/// <summary>Action names by id, as the ids in the game's RewiredActions (10 and 11 unused).</summary>
		internal static readonly string[] actions = {
			"Roll", "Pitch", "Yaw", "Fire", "Target", "Special", "ChangeWeapon", "Gun", "Dodge", "Throttle", null, null,
			"UIVertical", "UIHorizontal", "UISubmit", "UICancel", "LookHorizontal", "LookVertical", "UIQuit", "Zoom",
			"ChangeCamera", "Pause", "TrackTarget", "Weapon1", "Weapon2", "Weapon3", "Weapon4"
		};

		internal const int playerCount = 4;

		void Awake() {
			if (ReInput.manager != null) {
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);
			ReInput.Start(this);
		}

		void OnDestroy() {
			if (ReInput.manager == this) ReInput.Stop();
		}

		internal static int ActionId(string name) {
			int i = name == null ? -1 : System.Array.IndexOf(actions, name);
			if (i < 0) Debug.LogError("Rewired: no action named \"" + name + "\"");
			return i;
		}
	}
}
