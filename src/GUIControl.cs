using UnityEngine;

/// <summary>
/// Marks an object as a GUI control (required by GUITextureButton); it carries no state.
/// </summary>
public class GUIControl : MonoBehaviour
{
}
