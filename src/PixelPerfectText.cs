/*
 * Holds a target pixel count, 32 by default; its Start does nothing.
 */
using UnityEngine;

public class PixelPerfectText : MonoBehaviour {
	public int targetPixels = 32;
	
	void Start () {
	}	
}
