/*
 * At Awake, swaps the Image sprite to the keyboard icon when no controller is connected; otherwise
 * the existing sprite stays.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class InputIcon : MonoBehaviour {

	public Sprite keyboardIcon;

	void Awake () {
		bool keyboard = ControlInput.ControllerCount < 1;
		if(keyboard) {
			GetComponent<Image>().sprite = keyboardIcon;
		}
	}
}
