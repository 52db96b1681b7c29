using System.Collections.Generic;

/// <summary>
/// The player's record of enemies met: how often each kind was shot down by the player and how
/// often it shot the player down. Kept in the permanent progress save.
/// </summary>
public class Aeropedia
{
	public Dictionary<string, int> kills = new Dictionary<string, int>();
	public Dictionary<string, int> killedBy = new Dictionary<string, int>();

	public void OnPlayerKill(Fighter killer, DamageEvent e)
	{
		if (e.victim != null) {
			Count(kills, EntryName(e.victim.GetComponent<Description>(), e.victim.name));
		}
	}

	public void OnPlayerDeath(DamageEvent e)
	{
		if (e.owner != null) {
			Count(killedBy, EntryName(e.owner.GetComponent<Description>(), e.owner.name));
		}
	}

	static string EntryName(Description d, string objectName)
	{
		return d != null && !string.IsNullOrEmpty(d.shortName) ? d.shortName : objectName.Replace("(Clone)", string.Empty).Trim();
	}

	static void Count(Dictionary<string, int> table, string name)
	{
		int n;
		table.TryGetValue(name, out n);
		table[name] = n + 1;
	}
}
