using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awards achievements (each once per session, logged, set on Steam when its client runs): the
/// tutorial, research, kills and islands. Sits on the Director, which reports players, kills and debriefings.
/// </summary>
public class AchievementTracker : MonoBehaviour
{
	static readonly HashSet<string> unlocked = new HashSet<string>();

	readonly List<GameObject> players = new List<GameObject>();
	int kills;

	public static void SetAchievement(string id)
	{
		if (unlocked.Add(id)) {
			Debug.Log("Achievement unlocked: " + id);
			if (SteamManager.Initialized) {
				Steamworks.SteamUserStats.SetAchievement(id);
				Steamworks.SteamUserStats.StoreStats();
			}
		}
	}

	/// <summary>
	/// Research achievements: the first tech, and every tech.
	/// </summary>
	public static void OnTechChosen()
	{
		PlayerPermanentProgress progress = GameSettings.Instance != null ? GameSettings.Instance.PlayerPermanentData : null;
		if (progress == null || progress.GetTechLevel() == 0) {
			return;
		}
		SetAchievement("tech_first");
		if (Tech.GetResearchableTechs(progress).Count == 0) {
			SetAchievement("tech_all");
		}
	}

	/// <summary>
	/// Follows a launched player aircraft until the island's debriefing.
	/// </summary>
	public void AddPlayer(GameObject fighter)
	{
		players.Add(fighter);
	}

	public void OnPlayerKill(Fighter killer, DamageEvent e)
	{
		kills++;
		if (kills == 1) {
			SetAchievement("first_kill");
		}
	}

	/// <summary>
	/// An island survived; flawless when none of the aircraft launched on it was lost.
	/// </summary>
	public void OnDebriefingBegin()
	{
		SetAchievement("island_" + GameSettings.Instance.PlayerDatas[0].GetIslandNum());
		if (players.Count > 0 && players.TrueForAll(p => p != null)) {
			SetAchievement("island_flawless");
		}
		players.Clear();
	}
}
