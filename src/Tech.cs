using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A research item: researching it unlocks its prefab (an aircraft or an item). The techs are
/// the Tech assets under Resources/Techs.
/// </summary>
public class Tech : ScriptableObject
{
	const string resourcePath = "Techs";

	public bool enabled = true;
	public GameObject prefab;

	public static List<Tech> GetAllTechs()
	{
		List<Tech> techs = new List<Tech>(Resources.LoadAll<Tech>(resourcePath));
		techs.Sort(TechSortComparer);
		return techs;
	}

	/// <summary>
	/// Enabled techs the player has not researched yet, in research order.
	/// </summary>
	public static List<Tech> GetResearchableTechs(PlayerPermanentProgress p)
	{
		List<Tech> owned = p.GetTechs();
		return GetAllTechs().FindAll(t => t.enabled && !owned.Exists(o => o.name == t.name));
	}

	public static Tech GetTech(string name)
	{
		return GetAllTechs().Find(t => t.name == name);
	}

	/// <summary>
	/// Orders techs by name.
	/// </summary>
	public static int TechSortComparer(Tech a, Tech b)
	{
		return string.CompareOrdinal(a.name, b.name);
	}
}
