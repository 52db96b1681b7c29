/*
 * At Awake, shows the keyboard icon when no controller is connected and the button icon otherwise.
 */
using UnityEngine;

public class InputIconTransform : MonoBehaviour {

	public Transform buttonIcon;
	public Transform keyboardIcon;

	void Awake () {
		bool keyboard = ControlInput.ControllerCount < 1;
		buttonIcon.gameObject.SetActive(!keyboard);
		keyboardIcon.gameObject.SetActive(keyboard);
	}
}
