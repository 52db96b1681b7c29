/*
 * MultiplayerMethod picks none, splitscreen or network; MultiplayerMode picks single, co-op or
 * versus.
 */
using UnityEngine;

public enum MultiplayerMethod
{
	None,
	Splitscreen,
	Network
}

public enum MultiplayerMode
{
	Singleplayer,
	Coop_Splitscreen,
	PvP_Splitscreen
}
