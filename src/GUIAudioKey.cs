/*
 * Keys for nine interface sound cues, Move through Unlock, numbered zero to eight.
 */
using UnityEngine;

public enum GUIAudioKey
{
	Move,
	Select,
	Back,
	Error,
	Open,
	StartGame,
	TickUp,
	LevelUp,
	Unlock
}
