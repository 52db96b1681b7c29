/*
 * Shows one player's mission results on a GUI template once, at Start. When player 0's menu action
 * is Submit, it sends OnDebriefingEnd to the Director. Total kills add air and ground kills, and
 * the per-type kill list is split across three text columns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DebriefingMenu : MonoBehaviour 
{
	public GUITemplate statsTemplate;

	public int killTypesPerColumn = 6;

	/// <summary>
	/// 1-based; UpdateGUI reads PlayerDatas[playerNumber - 1].
	/// </summary>
	int playerNumber = 1;
	
	void Start()
	{
		UpdateGUI();
	}
	
	void Update()
	{
		if (ControlInput.GetMenuAction(0) == MenuAction.Submit)
		{
			Director.Instance.SendMessage("OnDebriefingEnd");
		}
	}

	void UpdateGUI()
	{
		PlayerProgress pd = GameSettings.Instance.PlayerDatas[playerNumber-1];
		int kills = pd.missionAirKills + pd.missionGroundKills;
		Dictionary<string, int> killList = pd.missionKillList;
		string killListLines1 = string.Empty;
		string killListLines2 = string.Empty;
		string killListLines3 = string.Empty;
		int lineIndex = 0;
		
		foreach (KeyValuePair<string, int> entry in killList)
		{
			string line = string.Format("x{0} {1}\n", entry.Value.ToString(), entry.Key);
			lineIndex++;
			
			// With 6 per column, entries 1–6 fill column one, 7–12 fill column two, and every
			// later entry goes to column three, in dictionary enumeration order.
			if (lineIndex <= killTypesPerColumn)
			{
				killListLines1 += line;
			}
			else if (lineIndex > killTypesPerColumn && lineIndex <= killTypesPerColumn*2)
			{
				killListLines2 += line;
			}
			else
			{
				killListLines3 += line;
			}
		}
		
		Hashtable guiData = new Hashtable();
		guiData.Add("Kills", kills.ToString());
		guiData.Add("AirKills", pd.missionAirKills.ToString());
		guiData.Add("GroundKills", pd.missionGroundKills.ToString());
		// The localized day_x format takes the island number, and the island name is appended
		// after a colon.
		guiData.Add("IslandNum", string.Format(Localization.Get("day_x"), pd.GetIslandNum().ToString()) + " : " +pd.islandName);
		guiData.Add("Progress", pd.GetCampaignProgress());
		guiData.Add("KillList", killListLines1);
		guiData.Add("KillList_2", killListLines2);
		guiData.Add("KillList_3", killListLines3);
		
		statsTemplate.OnUpdateGUI(guiData);
	}
}
