/*
 * Upgrade marks MkII through MkV in the global namespace, valued zero to three.
 */
using UnityEngine;

public enum UpgradeLevels {
	MkII,
	MkIII,
	MkIV,
	MkV,
}
