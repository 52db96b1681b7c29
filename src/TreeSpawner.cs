/*
 * Places a random number of randomly chosen tree prefabs around the spawner, then removes the
 * spawner component. Spawning therefore happens once, at Start.
 */
using UnityEngine;
using System.Collections.Generic;

// Spawns a number of trees within the spawner's given area, rotated randomly along the Y axis.
public class TreeSpawner : MonoBehaviour
{
    public Transform root;
    public GameObject[] prefabs;
    public Material materialOverride;

    public int minCount = 1;
    public int maxCount = 1;

    public Vector3 randomOffset = Vector3.one;
    public Bounds bounds;
    private List<Transform> trees = new List<Transform>();

    void Start()
    {
        gameObject.isStatic = true;

        Spawn();
    }

    void Spawn()
    {
        // Called before any random draw, so every draw below follows the seed it sets.
        WorldGenerator.SetSeed();

        // The integer overload excludes maxCount. For example, minCount 2 and maxCount 5 give 2 to
        // 4 trees.
        var rolls = Random.Range(minCount, maxCount);

        for (var i = 0; i < rolls; i++)
        {
            // A point inside the unit sphere, scaled per axis by randomOffset. With randomOffset
            // (4, 0, 4), trees spread over a flat disc of radius 4 around the spawner.
            var randomPos = Random.insideUnitSphere;

            randomPos.x *= randomOffset.x;
            randomPos.y *= randomOffset.y;
            randomPos.z *= randomOffset.z;

            var pos = this.transform.position + randomPos;
            // The yaw is one of 0, 60, 120, 180 or 240 degrees.
            var rot = Quaternion.Euler(0, Random.Range(0, 5) * 60.0f, 0);

            var t = Random.Range(0, prefabs.Length);
            var prefab = prefabs[t];
            var newTree = Instantiate(prefab, pos, rot);

            // A tree with a NavMeshAgent can move, so it is left non-static. All other trees are
            // marked static.
            if (newTree.GetComponent<UnityEngine.AI.NavMeshAgent>() != null)
            {
                newTree.isStatic = false;
            }
            else
            {
                newTree.isStatic = true;
            }
        }

        Destroy(this);
    }
}
