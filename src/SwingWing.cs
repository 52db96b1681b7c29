using UnityEngine;

/// <summary>
/// Sweeps an aircraft's wings back as it speeds up.
/// </summary>
public class SwingWing : MonoBehaviour
{
	void Update() {
		throw new System.NotImplementedException();
	}
}
