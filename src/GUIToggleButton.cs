/*
 * A two-state button where each OnClicked flips the state and the isToggled setter swaps the
 * GUITexture between the on and off textures.
 */
using UnityEngine;

public class GUIToggleButton : MonoBehaviour {

	public Texture2D onTexture;
	public Texture2D offTexture;
	public bool toggled;
	public bool isToggled {
		get { return toggled; }
		set {
			toggled = value;
			if(toggled)
				GetComponent<GUITexture>().texture = onTexture;
			else
				GetComponent<GUITexture>().texture = offTexture;
		}
	}

	// Use this for initialization
	void Start () {
		// Runs the value set in the inspector through the setter so the texture matches it.
		isToggled = toggled;
	}
	
	public void OnClicked () {
		isToggled = !isToggled;
	}
}
