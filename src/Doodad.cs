using UnityEngine;

/// <summary>
/// A part that sends DoodadMessages along its wires (a button, toggle or lever).
/// </summary>
public class Doodad : MonoBehaviour
{
}
