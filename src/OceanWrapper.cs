using UnityEngine;

public class OceanWrapper : MonoBehaviour
{
    public Transform puppet;                       // The thing this object has to wrap around.
    public float boundsZ;                          // How far it has to move before we shift it.
    public Bounds bounds;

    void Update()
    {
        // Does nothing until a puppet is assigned.
        if (puppet == null) return;

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            Vector3 dif = puppet.position - (child.position);

            // Tiles move only along +z, once the puppet is more than boundsZ ahead; a puppet
            // moving backward never triggers a shift.
            if (dif.z > boundsZ)
            {
                Vector3 pos = child.position;
                // The tile jumps past the puppet by the gap plus two boundsZ, so it lands boundsZ
                // in front of the puppet.
                pos.z += dif.z + boundsZ * 2;
                child.position = pos;
            }
        }
    }
}
