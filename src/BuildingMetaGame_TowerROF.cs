/*
 * When this object receives OnKill, multiplies reloadRate by 2 on every Weapon under each AITower
 * that exists at that moment; towers created later keep their rate.
 */
using UnityEngine;

public class BuildingMetaGame_TowerROF : MonoBehaviour
{
    const float reloadRateMultiplier = 2f;

    void OnKill()
    {
        AITower[] towers = FindObjectsOfType<AITower>();

        foreach (AITower tower in towers)
        {
            Weapon[] weapons = tower.GetComponentsInChildren<Weapon>();

            foreach (Weapon weapon in weapons)
            {
                weapon.reloadRate *= reloadRateMultiplier;
            }
        }
    }
}
