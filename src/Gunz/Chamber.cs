using UnityEngine;

namespace Gunz
{
    /// <summary>
    /// Any message fires, whatever its name or value; an unloaded chamber ignores it.
    /// </summary>
    public class Chamber : MonoBehaviour
    {

        // Where bullets spawn from
        public Barrel barrel;
        public GameObject bulletPrefab = null;

        public bool open;
        public bool loaded;

        public Loader loader;

        private void OnDoodadMessage(DoodadMessage message)
        {
            Fire();
        }

        private void Fire()
        {
            // Exit if ammo is not chambered
            if (!(loaded))
                return;

            // Spawn bullet
            barrel.Fire(bulletPrefab);

            // Calculate event:
            OnFired();
        }

        /// <summary>
        /// Clears loaded before Load runs, so Load can set it again.
        /// </summary>
        private void OnFired()
        {
            // Unflag loaded
            loaded = false;

            // Load the next round:
            loader.Load();
        }
    }
}
