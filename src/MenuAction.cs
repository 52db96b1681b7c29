/*
 * Menu input actions: None is zero, then directions, submit, cancel and paging.
 */
using UnityEngine;

public enum MenuAction
{
	None,
	Up,
	Down,
	Left,
	Right,
	Submit,
	Cancel,
	AltAction,
	PageLeft,
	PageRight
}
