/*
 * A data object naming the menu and the button that was pressed. The one constructor sets
 * buttonNumber, overriding its default of -1.
 */
using UnityEngine;

public class MenuButtonEvent
{
	public Transform menu;
	public string menuName;
	public int buttonNumber = -1;
	
	public MenuButtonEvent(string menuName, int buttonNumber)
	{
		this.menuName = menuName;
		this.buttonNumber = buttonNumber;
	}

	public override string ToString()
	{
		return string.Format("[MenuButtonEvent] Menu: '{0}', Button: {1}", menuName, buttonNumber);
	}
}
