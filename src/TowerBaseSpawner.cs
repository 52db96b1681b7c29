/*
 * Keeps only the land or the sea variant of a tower base, chosen by the spawner's height. The kept
 * one is tinted for the team of the Destroyable found in its children.
 */
using UnityEngine;

public class TowerBaseSpawner : MonoBehaviour
{
    public Transform landBase;
    public Transform seaBase;

    void Start()
    {
        var destroyable = GetComponentInChildren<Destroyable>();
        int team = destroyable.team;

        // Determine whether the base is on water or land
        if (transform.position.y <= 0.1f)
        {
            Destroy(landBase.gameObject);
            TeamSettings.Instance.SetTeamMaterial(seaBase.gameObject, team);
        }
        else
        {
            Destroy(seaBase.gameObject);
            TeamSettings.Instance.SetTeamMaterial(landBase.gameObject, team);
        }
    }
}
