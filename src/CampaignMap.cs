/*
 * Lays out copies of islandPrefab as a square grid under this object, moves each one off its spot
 * by a random offset of up to perturbation, then turns the whole grid 45 degrees about this
 * object's pivot.
 */
using UnityEngine;

public class CampaignMap : MonoBehaviour
{
    public GameObject islandPrefab;
    public int depth = 7;
    public float size = 10;
    public float perturbation = 1;

    void Start()
    {
        Spawn();
    }

    public void Spawn()
    {
        Transform t = transform;

        int i = 0;
        // Side length of the square: depth 7 gives span 4, so 16 islands spaced size apart.
        int span = (depth + 1) / 2;
        int j = span;

        for (; i < span; i++)
        {
            for (int j2 = 0; j2 < j; j2++)
            {
                Vector3 pos = t.position;

                pos += new Vector3(j2 * size, 0, i * size);

                Vector2 pratio = Random.insideUnitCircle * perturbation;

                pos.x += pratio.x;
                pos.z += pratio.y;
                

                GameObject obj = Instantiate(islandPrefab, pos, Quaternion.identity);
                obj.transform.parent = t;
            }
        }

        // Rotating the parent after the islands are attached turns the whole grid; each Spawn call
        // adds another grid and turns it 45 degrees more.
        t.Rotate(0, 45, 0);
        Debug.Log("CampaignMap: " + t.childCount + " islands, " + span + " x " + span + " turned 45 degrees");
    }
}
