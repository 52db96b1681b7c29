/*
 * Pathing movement categories: ground, sea and airship, valued zero to two.
 */
using UnityEngine;

public enum PathingType
{
	Ground,
	Sea,
	Airship
}
