/*
 * Mecha boss stages in declared order, Begin through Win, valued zero to four.
 */
using UnityEngine;

public enum MechaBossStage {
	Begin,
	Shroud,
	Arms,
	Jumpjet,
	Win
}
