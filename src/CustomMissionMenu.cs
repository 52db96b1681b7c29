/*
 * Lists the mod missions from GameSettings in a GUI list at Awake. Every frame it shows the name
 * and description of the mission under the menu controller's cursor. Controller index 0 stands for
 * no mission, so index n maps to modMissions[n-1]. Starting a mission stores it as GameSettings'
 * custom mission and asks the title menu to begin a CustomMission game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CustomMissionMenu : MonoBehaviour
{
	public GUITemplate template;
	public MenuController controller;
	public GUITemplateList missionList;
	public TitleMenu titleMenu;
	
	public void UpdateWidgets()
	{
	}

	void Awake()
	{
		UpdateWidgets();

		// Update mission list
		List<MissionData> modMissions = GameSettings.Instance.modMissions;
		
		// One table per mission, keyed "Text", in list order.
		List<Hashtable> modMissionGuiData = new List<Hashtable>();
		for(int i = 0; i < modMissions.Count; i++)
		{
			Hashtable missionGuiData = new Hashtable();
			missionGuiData.Add("Text", modMissions[i].name);
			modMissionGuiData.Add(missionGuiData);
		}
		
		missionList.OnUpdateGUI(modMissionGuiData);
	}

	void Update()
	{
		UpdateCurrentMission();
	}

	void UpdateCurrentMission()
	{
		MissionData mission = GetCurrentMission();
		Hashtable guiData;
		// On entry 0 the fields are cleared with empty strings.
		if (mission == null)
		{
			guiData = new Hashtable();
			guiData.Add("Name", string.Empty);
			guiData.Add("Description", string.Empty);
		}
		else
		{
			guiData = new Hashtable();
			guiData.Add("Name", mission.name);
			guiData.Add("Description", mission.description);
		}

		template.OnUpdateGUI(guiData);
	}
	
	MissionData GetCurrentMission()
	{
		int index = controller.CurrentIndex-1;
		if (index >= 0)
		{
			return GameSettings.Instance.modMissions[index];
		}
		return null;
	}
	
	public void OnButtonClicked(MenuButtonEvent buttonEvent)
	{
		// Button numbers index modMissions directly, without the one-entry offset used by
		// GetCurrentMission.
		GameSettings.Instance.customMission = GameSettings.Instance.modMissions[buttonEvent.buttonNumber];
		titleMenu.BeginGame(GameMode.CustomMission.ToString());
	}

	public void OnLoadCurrentMission()
	{
		// On entry 0 this stores null as the custom mission.
		GameSettings.Instance.customMission = GetCurrentMission();
		titleMenu.BeginGame(GameMode.CustomMission.ToString());
	}
}
