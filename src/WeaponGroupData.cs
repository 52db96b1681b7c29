using UnityEngine;

/// <summary>
/// One weapon group of an aircraft: the transform its weapons are mounted under.
/// </summary>
[System.Serializable]
public class WeaponGroupData
{
	public Transform root;
}
