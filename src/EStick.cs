/*
 * Names four input groups: Left, Right, Triggers and Bumpers, zero to three.
 */
using UnityEngine;

public enum EStick {
	Left,
	Right,
	Triggers,
	Bumpers
}
