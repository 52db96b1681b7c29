using UnityEngine;

/// <summary>
/// What killing this object earns the player, and how much it raises the enemy's threat.
/// </summary>
public class KillReward : MonoBehaviour
{
	public int cash;
	public int warScore;
	public int casualties;
	public int techPoints;
	public int threat;
}
