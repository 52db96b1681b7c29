/*
 * Component that tags its object's transform with a player number, 1 by default.
 */
using UnityEngine;

public class PlayerSpawnPoint : MonoBehaviour
{
    public int playerNumber = 1;
}
