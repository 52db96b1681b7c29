using UnityEngine;

/// <summary>
/// Splits a MIRV bullet: it releases the sub-munitions of the Weapon on the same bullet.
/// </summary>
public class MIRVSpawner : MonoBehaviour
{
	void Start() {
		throw new System.NotImplementedException();
	}
}
