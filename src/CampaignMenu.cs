using System;
using UnityEngine;

/// <summary>
/// The campaign hub: a main panel, the loadout (hangar) and the aerolab (workshop), one open at a
/// time. Buttons open a panel with OnOpenMenu("Loadout"); the sub-menus come back with
/// OnLoadoutEnd and OnAerolabEnd.
/// </summary>
public class CampaignMenu : MonoBehaviour
{
	public int playerNumber = 1;
	public CampaignMenuState state;
	public Transform mainMenu;
	public Transform loadoutMenu;
	public Transform aerolabMenu;
	/// <summary>
	/// Shows the shared campaign funds (player 1's cash).
	/// </summary>
	public TextMesh label_cash;
	/// <summary>
	/// The hub's aircraft model, painted with the chosen skin.
	/// </summary>
	public Transform skinPreview;
	/// <summary>
	/// The mission briefing: bindings "island", "operation" and "objective".
	/// </summary>
	public GUITemplate missionInfo;

	/// <summary>
	/// A finished island leaves no mission (PlayerProgress.OnEndIsland): the next one is rolled
	/// here, before the island is generated from it.
	/// </summary>
	void Awake()
	{
		PlayerProgress progress = GameSettings.GetProgress(1);
		if (progress.currentMission == null && GameSettings.Instance.ShouldLoadGeneratedMission()) {
			progress.currentMission = MissionDescription.Generate(progress.GetIslandNum() + 2);
			progress.Save(1);
		}
	}

	void Start()
	{
		SetState(state);
	}

	public void OnOpenMenu(string stateName)
	{
		SetState((CampaignMenuState)Enum.Parse(typeof(CampaignMenuState), stateName));
	}

	public void OnLoadoutEnd()
	{
		SetState(CampaignMenuState.Main);
		GUIAudio.Play(GUIAudioKey.Back);
	}

	public void OnAerolabEnd()
	{
		SetState(CampaignMenuState.Main);
		GUIAudio.Play(GUIAudioKey.Back);
	}

	void SetState(CampaignMenuState newState)
	{
		Transform old = Panel(state);
		if (old != null && newState != state) {
			old.SendMessage("OnGUILoseFocus", SendMessageOptions.DontRequireReceiver);
		}
		state = newState;
		Transform open = Panel(newState);
		foreach (Transform panel in new[] { mainMenu, loadoutMenu, aerolabMenu }) {
			if (panel != null) {
				panel.gameObject.SetActive(panel == open);
			}
		}
		if (open != null) {
			open.SendMessage("OnGUIFocus", SendMessageOptions.DontRequireReceiver);
		}
		UpdateGUI();
	}

	Transform Panel(CampaignMenuState s)
	{
		return s == CampaignMenuState.Loadout ? loadoutMenu : s == CampaignMenuState.Aerolab ? aerolabMenu : mainMenu;
	}

	public void UpdateGUI()
	{
		if (label_cash != null) {
			label_cash.text = Localization.Get("current") + ": " + GameSettings.Instance.PlayerDatas[0].cash;
		}
		PlayerProgress progress = GameSettings.GetProgress(1);
		if (missionInfo != null && progress.currentMission != null) {
			missionInfo.OnUpdateGUI("island", progress.islandName);
			missionInfo.OnUpdateGUI("operation", progress.operationName);
			missionInfo.OnUpdateGUI("objective", progress.currentMission.GetTargetList());
		}
	}

	public void SetCampaignSkin(GameObject skinPrefab)
	{
		if (skinPreview == null || skinPrefab == null) {
			return;
		}
		Transform decals = skinPrefab.transform.Find("graphics/decals");
		Material decal = decals != null ? decals.GetComponent<Renderer>().sharedMaterial : null;
		TeamSettings.Instance.SetSkin(skinPreview.gameObject, PrefabUtils.GetSkinMaterial(skinPrefab), decal);
	}
}
