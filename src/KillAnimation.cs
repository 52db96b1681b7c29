/*
 * Ways a kill can be shown: none, destroy, sink or pop up.
 */
using UnityEngine;

public enum KillAnimation
{
	None,
	Destroy,
	Sink,
	PopUp
}
