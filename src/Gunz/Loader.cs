using UnityEngine;

namespace Gunz
{
    /// <summary>
    /// Feeds rounds into a chamber: each Load chambers the next round after loadTime while
    /// rounds remain (a negative count never runs out).
    /// </summary>
    public class Loader : MonoBehaviour
    {
        public Chamber chamber;
        public int rounds = -1;
        public float loadTime = 0.5f;

        public void Load()
        {
            if (rounds == 0)
                return;
            if (rounds > 0)
                rounds--;
            Invoke("Chambered", loadTime);
        }

        private void Chambered()
        {
            (chamber != null ? chamber : GetComponent<Chamber>()).loaded = true;
        }
    }
}
