using UnityEngine;

/// <summary>
/// How much an aircraft can carry: loadout items' payload and avionics must fit these limits.
/// </summary>
public class LoadoutChassis : MonoBehaviour
{
	public int basePayload;
	public int baseAvionics;
	/// <summary>
	/// Name of the skin prefab a new loadout for this aircraft starts with.
	/// </summary>
	public string defaultSkinName;

	public string GetStats()
	{
		return string.Format("Payload\t{0}\nAvionics\t{1}", basePayload, baseAvionics);
	}
}
