/*
 * Aircraft equipment slots: Any is zero, followed by six specific slots.
 */
using UnityEngine;

public enum AircraftSlot {
  Any, PrimaryWeapon, SecondaryWeapon, Special, Skin, AeroMod, Gun
}
