using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets a menu entry's Button answer MenuController's submit (keyboard, gamepad) as a click does.
/// </summary>
public class GUIButtonSubmit : MonoBehaviour
{
	void OnGUISubmit()
	{
		Button button = GetComponent<Button>();
		if (button.interactable) {
			button.onClick.Invoke();
		}
	}
}
