using Rewired;
using UnityEngine;

/// <summary>
/// The weapon wheel, shown while ChangeWeapon is held. The player's stick picks the slot:
/// 0 is the centre (next weapon), 1 to 4 are up, right, down and left (weapon groups 1 to 4).
/// Letting the stick go keeps the last pick.
/// </summary>
public class HUDWeaponWheel : MonoBehaviour
{
	public int activeSlot;

	void OnEnable()
	{
		activeSlot = 0;
	}

	void Update()
	{
		int n = HackMenuPlayer.GetPlayerNumber(transform);
		if (!ReInput.isReady || n < 1 || n > ReInput.players.playerCount) {
			return;
		}
		Vector2 stick = ReInput.players.GetPlayer(n - 1).GetAxis2D("Roll", "Pitch");
		if (stick.magnitude >= 0.5f) {
			float angle = Mathf.Repeat(Mathf.Atan2(stick.x, stick.y) * Mathf.Rad2Deg, 360f);
			activeSlot = 1 + Mathf.RoundToInt(angle / 90f) % 4;
		}
	}
}
