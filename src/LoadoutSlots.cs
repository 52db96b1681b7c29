/*
 * Seven loadout slots: primary, three numbered weapons, special, skin and aeromod.
 */
using UnityEngine;

public enum LoadoutSlots {
	Primary,
	Weapon2,
	Weapon3,
	Weapon4,
	Special,
	Skin,
	Aeromod
}
