/*
 * Four resource kinds: scrap and three schema types for aero, weapon, system.
 */
using UnityEngine;

public enum ResourceType {
	Scrap,
	SchemaAero,
	SchemaWeapon,
	SchemaSystem
}
