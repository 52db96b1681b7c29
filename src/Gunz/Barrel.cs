using UnityEngine;

namespace Gunz
{
    /// <summary>
    /// Where a chamber's bullets leave the gun: each shot spawns at the barrel, facing its way.
    /// </summary>
    public class Barrel : MonoBehaviour
    {
        public void Fire(GameObject bulletPrefab)
        {
            Instantiate(bulletPrefab, transform.position, transform.rotation);
        }
    }
}
