/*
 * Each frame, when the active InControl device reports a button through AnyButton, passes it to
 * CreateBinding with the current profile and binding index 0.
 */
using UnityEngine;
using InControl;

public class InputBinder : MonoBehaviour
{
	public UnityInputDeviceProfile currentProfile;

	private void Start ()
	{
	}

	private void CreateBinding (UnityInputDeviceProfile profile, int bindingIndex, InputControl pressedButton)
	{
	}

	private void Update ()
	{
		InControl.InputControl button = InputManager.ActiveDevice.AnyButton;

		if (button != null) {
			CreateBinding (currentProfile, 0, button);
		}
	}
}
