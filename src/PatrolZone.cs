/*
 * Patrol areas that each hold up to maxPatrollers registered Destroyables and give random
 * destinations inside a sphere of radius zoneSize around the zone. Static lookups return the
 * closest, the farthest or a random zone that has a free slot. A patroller leaves the list when
 * its kill event fires, which frees its slot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PatrolZone : MonoBehaviour
{
    public List<Destroyable> patrollers;
    public int maxPatrollers = 3;
    public float zoneSize = 200f;

    public bool isAvailable
    {
        get { return patrollers.Count < maxPatrollers; }
    }

    void Awake()
    {
        patrollers = new List<Destroyable>();
    }

    void Start()
    {
        // Difficulty settings are applied in Start, after Awake has created the list.
        DifficultySettings.Instance.ApplyDifficulty(this);
    }

    public void Unregister(Destroyable deadGuy)
    {
        patrollers.Remove(deadGuy);
    }

    public void Register(Destroyable newPatroller)
    {
        patrollers.Add(newPatroller);
        // Subscribing to the kill event removes the patroller automatically. Registering the same
        // one twice adds it twice and subscribes twice, so both entries count toward the limit.
        newPatroller.OnDestroyableKilled += Unregister;
    }

    public Vector3 GetDestination()
    {
        return transform.position + (Random.insideUnitSphere * zoneSize);
    }

    public static PatrolZone FindClosestPatrolZone(Vector3 origin)
    {
        float distClosest = Mathf.Infinity;
        PatrolZone closestZone = null;

        // Only the Director's zone list is searched here, while the farthest and random searches
        // scan every PatrolZone in the scene. The result is null if no zone is available.
        List<PatrolZone> zones = Director.Instance.patrolZones;
        for(int i = 0; i < zones.Count; ++i)
        {
            PatrolZone thisZone = zones[i];
            float dist = Vector3.Distance(origin, thisZone.transform.position);
            if (thisZone.isAvailable && dist < distClosest)
            {
                distClosest = dist;
                closestZone = thisZone;
            }
        }

        return closestZone;
    }

    public static PatrolZone FindFarthestPatrolZone(Vector3 origin)
    {
        float distFarthest = 0;
        PatrolZone farthestZone = null;

        PatrolZone[] zones = FindObjectsOfType<PatrolZone>();
        foreach (PatrolZone zone in zones)
        {
            float dist = Vector3.Distance(origin, zone.transform.position);
            if (zone.isAvailable && dist > distFarthest)
            {
                distFarthest = dist;
                farthestZone = zone;
            }
        }

        return farthestZone;
    }

    public static PatrolZone FindRandomPatrolZone(Vector3 origin)
    {
        PatrolZone zone = null;
        List<PatrolZone> availableZones = FindObjectsOfType<PatrolZone>().Where(z => z.isAvailable).ToList();


        if (availableZones.Count > 0)
        {
            zone = availableZones[Random.Range(0, availableZones.Count)];
        }

        return zone;
    }

}
