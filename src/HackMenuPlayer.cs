using UnityEngine;

/// <summary>
/// Tags a menu or camera hierarchy with the 1-based player it belongs to (splitscreen clones
/// get 2). Also serves as a bare coroutine host.
/// </summary>
public class HackMenuPlayer : MonoBehaviour
{
	public int playerNumber = 1;

	/// <summary>
	/// The number of the nearest HackMenuPlayer on t or its parents; player 1 when there is none.
	/// </summary>
	public static int GetPlayerNumber(Transform t)
	{
		for (; t != null; t = t.parent) {
			HackMenuPlayer h = t.GetComponent<HackMenuPlayer>();
			if (h != null) {
				return h.playerNumber;
			}
		}
		return 1;
	}
}
