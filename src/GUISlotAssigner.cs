/*
 * Builds and edits a per-player loadout for the fighter currently picked in a FighterChooser. When
 * the panel gets focus it waits until the end of the frame, then loads the saved loadout for that
 * player and fighter name, or builds one from the default. It then redraws the slot icons, the
 * fighter model and the avionics and payload readouts. Opening a slot fills a second chooser with
 * the weapons that fit that slot type. The chosen item is tried on a copy of the loadout and kept
 * and saved only if it fits the chassis limits. AssignItemToSlot relies on currentSlot, which
 * ActivateSlotChooser sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GUISlotAssigner: MonoBehaviour 
{
	public MenuController controller;
	public FighterChooser fighterChooser;
	public Chooser selectedSlotChooser;
	public GUITemplate loadoutInfo;
	public GameObject emptyItem;
	public GameObject defaultAeroMod;
	public GameObject defaultSkin;
	public AudioClip openChooserSound;
	public AudioClip addComponentSound;
	public AudioClip removeComponentSound;
	public AudioClip errorSound;
	public Transform fighterGraphics;

	public Loadout loadout;
	/// <summary>
	/// Zero-based index into loadout.slotPrefabs and staticSlotTypes, set when a slot chooser
	/// opens.
	/// </summary>
	private int currentSlot;
	/// <summary>
	/// Fighter the current loadout belongs to; OnFighterChanged compares against it so the same
	/// selection is not rebuilt.
	/// </summary>
	private GameObject fighterPrefab;

	private Chooser chooser;
	private Mesh currentFighterMesh;

	/// <summary>
	/// Player number used when saving; it defaults to 1 and is replaced in Start.
	/// </summary>
	private int playerNumber = 1;

	void Start() 
	{
		if(fighterChooser.controls != null) {
			playerNumber = fighterChooser.controls.playerNumber;
		} else {
			playerNumber = HackMenuPlayer.GetPlayerNumber(transform);
		}
	}
	void OnGUIFocus() 
	{
		StartCoroutine(Focus());
	}

	public IEnumerator Focus() {
		// Runs the refresh at the end of the frame rather than inside the focus message itself.
		yield return new WaitForEndOfFrame();
		OnFighterChanged(fighterChooser.currentSelectedPrefab);
	}

	public void RefreshSlotVisuals() {
		for(int i = 0; i < loadout.slotPrefabs.Count; i++) {
			GameObject prefab = loadout.slotPrefabs[i];
			// Slot transforms are numbered from one, so slotPrefabs[0] is drawn in
			// controls/slot_1; a slot with no matching transform is skipped.
			Transform slot = transform.Find("controls/slot_" + (i + 1));
			// An empty skin slot shows the default skin, as in SetupVisuals.
			if(i == (int)LoadoutSlots.Skin && prefab == null) {
				prefab = defaultSkin;
			}
			if(slot != null) {
				SetupVisuals(slot, prefab);
			}
		}
	}
	
	void OnFighterChanged(GameObject currentSelectedPrefab) {		
		// Re-focusing the same fighter keeps the in-memory loadout as it is.
		if(fighterPrefab != currentSelectedPrefab) {
			fighterPrefab = currentSelectedPrefab;
			//When build in editor mode, the player number is not define, so use default one 
			int pNumber = 1;
			CampaignMenu campagneMenu;
			if(fighterChooser.controls != null) {
				pNumber = fighterChooser.controls.playerNumber;
			} else if(fighterChooser.parentMenu != null){
				campagneMenu = fighterChooser.parentMenu.GetComponent<CampaignMenu>();
				if(campagneMenu != null) {
					pNumber = campagneMenu.playerNumber;
				}
			}
			// A null result means nothing has been saved for this player and fighter name.
			loadout = Loadout.Load(pNumber, fighterPrefab.name);
			
			if(loadout == null) {
				loadout = new Loadout(GameSettings.Instance.defaultLoadout);
				loadout.aeroPrefab = Loadout.GetAeroPrefab(fighterPrefab.name);

				LoadoutChassis chassis = fighterPrefab.GetComponent<LoadoutChassis>();
				if(!string.IsNullOrEmpty(chassis.defaultSkinName)) {
					GameObject newSkin = ModLoader.GetPrefab(chassis.defaultSkinName);
					if(newSkin != null) {
						loadout.slotPrefabs[(int)LoadoutSlots.Skin] = newSkin;
					}
				}
				// Clears slots from the last one backwards until the loadout fits basePayload and
				// baseAvionics. With four slots that do not fit, slot 3 is nulled and the check
				// runs again, then slot 2, and so on; the loop stops as soon as the loadout fits
				// or all slots are empty.
				for(int i = loadout.slotPrefabs.Count - 1; !loadout.isValid(chassis.basePayload, chassis.baseAvionics) && i >= 0; i--) {
					loadout.slotPrefabs[i] = null;
				}
			}
			FighterChooser.CreateAeroPrefabVisual(fighterPrefab, fighterGraphics);
			SetupVisuals();
			UpdateChassisInfo();
			Debug.Log("Updated GUISlotAssigner fighter: " + fighterPrefab.name);
		}
	}
	/// <summary>
	/// Takes the chassis from the chooser's current selection and sends name, used/limit and free
	/// values to loadoutInfo by key.
	/// </summary>
	void UpdateChassisInfo() {
		GameObject chassisPrefab = fighterChooser.currentSelectedPrefab;
		LoadoutChassis chassis = chassisPrefab.GetComponent<LoadoutChassis>();
		Description description = chassisPrefab.GetComponent<Description>();

		var data = new Hashtable {
			{ "chassis", String.Format ("{0}\n{1}", description.shortName, description.fullName) },
			{ "avionics_max", String.Format ("{0} / {1}", loadout.TotalAvionics, chassis.baseAvionics) },
			{ "avionics_free", String.Format ("free : {0}", chassis.baseAvionics - loadout.TotalAvionics) },
			{ "payload_max", String.Format ("{0} / {1}", loadout.TotalPayload, chassis.basePayload) },
			{ "payload_free", String.Format ("free : {0}", chassis.basePayload - loadout.TotalPayload) },
			{ "chassis_stats", string.Empty }
		};

		loadoutInfo.SendMessage("OnUpdateGUI", data);

		Transform avionicsBar = loadoutInfo.transform.Find("bar_avionics");
		Transform payloadBar = loadoutInfo.transform.Find("bar_payload");

		// For example, 3 used of 4 avionics fills the bar to 0.75 and shows "free : 1". A base of
		// 0 makes the float division give Infinity or NaN instead of throwing.
		float relativeAvionicsLevel = (float)loadout.TotalAvionics / (float)chassis.baseAvionics;
		float relativePayloadLevel = (float)loadout.TotalPayload / (float)chassis.basePayload;

		Telemetry.UpdateBar(avionicsBar, relativeAvionicsLevel);
		Telemetry.UpdateBar(payloadBar, relativePayloadLevel);
	}

	void ActivateSlotChooser(string slotName) {
		Debug.Log("slot chooser activated! " + slotName);

		// slotName must parse as an integer, or int.Parse throws; the value is then used as a
		// zero-based index.
		int slotIndex = int.Parse(slotName);
		currentSlot = slotIndex;

		WeaponSpawner weaponSpawner = fighterPrefab.GetComponent<WeaponSpawner>();

		AircraftSlot slotType = weaponSpawner.staticSlotTypes[slotIndex];
		
		PopulateChooser(selectedSlotChooser, slotType);

		controller.GetComponent<AudioSource>().PlayOneShot(openChooserSound);

		selectedSlotChooser.gameObject.SetActive(true);
		selectedSlotChooser.SendMessage("OnGUIFocus");
		// The menu controller gives up focus while the chooser is open; CloseSlotChooser hands it
		// back.
		controller.OnGUILoseFocus();
	}

	/**
	 * return true if item has been assigned
	 */
	bool AssignItemToSlot() {
		// Returns true only when the choice was applied; on a rejection the chooser stays open and
		// shakes so another item can be picked.
		bool ok = true;
		Debug.Log("assign item to slot: " + selectedSlotChooser.currentSelectedPrefab.name);

		GameObject itemPrefab = selectedSlotChooser.currentSelectedPrefab;

		// The change is tried on a copy so that a rejected item leaves the live loadout untouched.
		Loadout test = new Loadout(loadout);
		// Picking the empty entry clears the slot.
		if(itemPrefab == emptyItem) {
			itemPrefab = null;
		}
		test.slotPrefabs[currentSlot] = itemPrefab;

		LoadoutChassis chassis = fighterPrefab.GetComponent<LoadoutChassis>();
		// Clearing a slot is always accepted, and a fighter with no LoadoutChassis skips the limit
		// check.
		if(chassis != null && itemPrefab != null && !test.isValid(chassis.basePayload, chassis.baseAvionics)) {
			ok = false;
			controller.GetComponent<AudioSource>().PlayOneShot(errorSound);

			iTween.ShakePosition(selectedSlotChooser.currentSelectedVisual.gameObject, Vector3.one * 0.1f, 0.3f);

		} else {
			//validate
			loadout = test;
			loadout.Save(playerNumber, fighterPrefab.name);
			OnItemEquipped(itemPrefab);
		}
		if(ok) {
			CloseSlotChooser();
		}
	
		return ok;
	}

	void OnGUICancel() {
		// Checks the component's enabled flag, not whether its GameObject is active.
		if(selectedSlotChooser != null && selectedSlotChooser.enabled == true) {
			controller.GetComponent<AudioSource>().PlayOneShot(openChooserSound);

			CloseSlotChooser();
		}
	}

	void CloseSlotChooser() {
		if(selectedSlotChooser != null && selectedSlotChooser.enabled == true) {
			selectedSlotChooser.SendMessage("OnGUILoseFocus", SendMessageOptions.DontRequireReceiver);
			selectedSlotChooser.gameObject.SetActive(false);
		}
		
		controller.OnGUIFocus();
	}


	void PopulateChooser(Chooser chooser, AircraftSlot slotType) {
		//Caution ! be sure to clone GameSettings.availablePayloadPrefabs, not handling it directly
		List<GameObject> items = GameSettings.Instance.GetAvailableWeaponPrefabs();
		// Keeps only items whose AircraftItem slot fits slotType; null entries are dropped.
		List<GameObject> prefabs = items.Where(item => item != null && Loadout.isValidForSlot(item.GetComponent<AircraftItem>().slot, slotType)).ToList();
		prefabs.Insert(0,emptyItem); // we want the empty choice in the choice list

		chooser.choicePrefabs = prefabs;
		
		// manualy refresh chooser menu
		chooser.SetupVisuals();
	}
	
	public void SetupVisuals() {
		int i = 0;
		// Pairs each child of "controls", in hierarchy order, with slotPrefabs at the same index,
		// so there must be no more children than slots.
		foreach(Transform slot in transform.Find("controls")) {
	
			GameObject prefab = null;					
		
			prefab = loadout.slotPrefabs[i];
			if(i == (int)LoadoutSlots.Skin && prefab == null) {
				prefab = defaultSkin;
			}

			SetupVisuals(slot, prefab);
			i++;
		}
	}

	/// <summary>
	/// Shows the prefab's mesh, name and Mk label in a slot; a null prefab hides the slot's
	/// graphics.
	/// </summary>
	public void SetupVisuals(Transform slot, GameObject prefab) {
		Transform graphics = slot.transform.Find("graphics");
		Transform mesh = slot.transform.Find("graphics/mesh");

		if(prefab != null) {
			AircraftItem item = prefab.GetComponent<AircraftItem>();
			Description desc = prefab.GetComponent<Description>();
			string upgrade = string.Empty;

			//there is a root prefab (usefull for weapons)
			Transform prefabRoot = prefab.transform.Find("graphics");
			//otherwise, load payload/weapon
			Weapon pl = prefab.GetComponent<Weapon>();
			// A weapon with no "graphics" child of its own shows its bullet's mesh instead.
			if(pl != null && prefabRoot == null) {
				prefab = pl.bulletPrefab;
				prefabRoot = prefab.transform.Find("graphics");
			}

			if(pl != null) {
				Upgrader upgrader = pl.GetComponent<Upgrader>();
				// The level comes from an Upgrader component or, failing that, from the name. Only
				// levels above 1 get a label, so level 3 gives "Mk 3" and level 1 gives none.
				int level = upgrader != null ? upgrader.GetUpgradeLevel() : Upgrader.GetUpgradeLevel(pl.gameObject.name);
				if(level > 1) {
					upgrade = "Mk " + level;
				}
			}

			mesh.gameObject.SetActive(true);

			Mesh pMesh = prefabRoot.GetComponent<MeshFilter>().sharedMesh;
			mesh.GetComponent<MeshFilter>().sharedMesh = pMesh;

			// A skin sets its material on the slot icon, the large fighter model, the fighter
			// chooser and any campaign menu; every other item gets the team material.
			if(item.slot == AircraftSlot.Skin) {
				Material skin = prefab.transform.Find("graphics").GetComponent<Renderer>().sharedMaterial;
				Material decals = null;
				Transform decalsTransform = prefab.transform.Find("graphics/decals");
				if(decalsTransform != null) {
					decals = decalsTransform.GetComponent<Renderer>().sharedMaterial;
				}
				TeamSettings.Instance.SetSkin(mesh.gameObject, skin, decals);
				TeamSettings.Instance.SetSkin(fighterGraphics.gameObject, skin, decals);
				fighterChooser.UpdateCurrentFighterSkin(skin, decals);
				// A chooser that launches by itself has no parentMenu, and no hub skin to show.
				CampaignMenu campagneMenu = fighterChooser.parentMenu != null ? fighterChooser.parentMenu.GetComponent<CampaignMenu>() : null;
				if(campagneMenu != null) {
					campagneMenu.SetCampaignSkin(prefab);
				}
			} else {
				TeamSettings.Instance.SetTeamMaterial(mesh.gameObject);
			}

			graphics.gameObject.SetActive(true);

			var data = new Hashtable {
				{ "shortName", desc.shortName },
				{ "upgradeLevel", upgrade }
			};

			slot.SendMessage("OnUpdateGUI", data);
		} else {
			graphics.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// After a change, redraws all slots and the chassis readout, then plays the add sound or, for
	/// a cleared slot, the remove sound.
	/// </summary>
	void OnItemEquipped(GameObject itemPrefab) {
		RefreshSlotVisuals();
		UpdateChassisInfo();
		if(itemPrefab != null) {
			controller.GetComponent<AudioSource>().PlayOneShot(addComponentSound);
		} else {
			controller.GetComponent<AudioSource>().PlayOneShot(removeComponentSound);
		}
	}

}
