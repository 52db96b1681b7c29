using UnityEngine;

/// <summary>
/// Holds references and state for the tech menu. It defines no methods.
/// </summary>
public class TechMenu : MonoBehaviour
{
	public Transform techLevelDisplay;
	public Chooser techChooser;

	public AudioClip dingSound;
	public AudioClip tickSound;

    // The number of levels gained during the careerplay, and not spent.
    int levelsGained = 0;
	
	bool chooseTechsNow = false;
}
