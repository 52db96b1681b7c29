/*
 * Makes the object take the main camera's rotation each frame, but only while its own renderer, or
 * any child renderer, is visible.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {


	
	Renderer[] childRenderers;
	
	// Use this for initialization
	void Start () {
		if (GetComponent<Renderer> () == null) {
			// The child renderers are cached only when the object has no renderer of its own;
			// IsVisible relies on that.
			childRenderers = GetComponentsInChildren<Renderer> ();
		}
	}


	public bool IsVisible {
		get {
			if (GetComponent<Renderer> () != null) {
				return GetComponent<Renderer> ().isVisible;
			} else {
				foreach ( var render in childRenderers ) {
					if (render.isVisible) return true;
				}
				return false;
			}
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (IsVisible) {
			transform.rotation = Camera.main.transform.rotation;
		}
	}
}
