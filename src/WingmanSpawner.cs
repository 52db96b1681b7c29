/*
 * Spawns one fighter per description on Start, spaced along a diagonal from this object. It can
 * mark each one as a mission objective and give its AI a starting target. It then hands the group
 * to the player's controls and destroys itself, so the spawn happens only once.
 */
using UnityEngine;
using System.Collections.Generic;

public class WingmanSpawner : MonoBehaviour {
	public int team = 1;
	public PlayerControls playerControls;
	public float spacing = 50;
	public Fighter startingTarget;

	public bool isMissionObjective = false;

	public EnemyDescription[] descriptions;

	// Use this for initialization
	void Start () {
		DoSpawn();
	}

	void DoSpawn()
	{
		Vector3 seedPosition = transform.position;
		List<Fighter> wingmanFighters = new List<Fighter>();
		for(int i=0; i<descriptions.Length; i++)
		{
			EnemyDescription desc = descriptions[i];
			Fighter newFighter = AirbaseSpawner.SpawnFighter(desc, seedPosition, transform.rotation, team);
			wingmanFighters.Add(newFighter);

			if(isMissionObjective)
			{
				newFighter.gameObject.AddComponent<CommandCenter>();
			}

			// Each wingman sits one spacing further along +x and back along −z; with a spacing of
			// 50, the offsets are (0,0), (50,−50) and (100,−100).
			seedPosition.x += spacing;
			seedPosition.z -= spacing;

			if(startingTarget != null)
			{
				AIFlyer ai = newFighter.GetComponentInChildren<AIFlyer>();
				if(ai != null)
				{
					ai.combatTarget = startingTarget.transform;
				}
			}
		}

		if(playerControls != null)
		{
			playerControls.wingmen = wingmanFighters.ToArray();
		}

		GameObject.Destroy(gameObject);
	}
}
