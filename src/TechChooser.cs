/*
 * Lists the techs the player can research and unlocks the chosen one. Focusing rebuilds
 * choicePrefabs from the researchable techs, so each prefab sits at the same index as its Tech.
 * Submit uses that index to add the tech, and any item it carries, to the permanent progress, then
 * saves it and notifies the Director. SelectChoice fills the stats labels for the highlighted
 * prefab.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Chooser for tech advancements in the TechMenu. TechChooser differs from the standard Chooser in that it looks at
/// what tech updates are available (and shows one), and also to do other updates when one is chosen.
/// </summary>
public class TechChooser : Chooser {
    public TextMesh label_techlevel;
    public TextMesh label_stats;
    public AudioClip unlockSound;

    List<Tech> choiceTechs;

    public override void OnGUIFocus() {
        enabled = true;
        UpdateUnlockVisuals();

        base.OnGUIFocus();
    }

    public override void Submit() {
        PlayerPermanentProgress progress = GameSettings.Instance.PlayerPermanentData;

        PlayerProgress progressA = GameSettings.GetProgress(1);
        // currentIndex addresses both lists, which stay aligned only while UpdateUnlockVisuals has
        // built them together.
        GameObject prefab = choicePrefabs[currentIndex];
        Tech tech = choiceTechs[currentIndex];
        Debug.Log("submitting tech choice: " + tech.name);
        progress.AddTech(tech);
        progress.Init();

        AircraftItem item = prefab.GetComponent<AircraftItem>();
        if(item != null) {
            progress.AddItem(item);
            // The prefab name is also added to the unlocked weapon names of progress slot 1.
            progressA.unlockedWeaponNames.Add(prefab.name);
        }

        GUIAudio.Play(GUIAudioKey.Unlock);

        progress.Save();
        // SendMessage calls OnTechChosen on every script attached to the Director's GameObject.
        Director.Instance.SendMessage("OnTechChosen");
    }

    public override void SelectChoice(int index) {
        // The base selection runs before the null check, so a null prefab still becomes the
        // current choice but leaves the labels unchanged.
        base.SelectChoice(index);
        GameObject prefab = choicePrefabs[index];
        if(prefab == null) {
            Debug.LogError("Null prefab in the workshop.");
            return;
        }

        Weapon weapon = prefab.GetComponent<Weapon>();
        if(weapon != null) {
            // For a weapon, its bullet prefab replaces it for the Bullet, GuidedMissile and
            // Fighter lookups, while the AircraftItem is still taken from the weapon itself.
            prefab = weapon.bulletPrefab;
        }
        Bullet b = prefab.GetComponent<Bullet>();
        GuidedMissile g = prefab.GetComponent<GuidedMissile>();
        Fighter playerShip = prefab.GetComponent<Fighter>();
        AircraftItem item = null;
        if(weapon != null) {
            item = weapon.GetComponent<AircraftItem>();
        }
        else {
            item = prefab.GetComponent<AircraftItem>();
        }

        string loadoutText = string.Empty;
        if(item != null) {
            loadoutText = item.GetStats();
        }
        else if(playerShip == null) {
            Debug.LogError(prefab.name + " is in the workshop, but has no AircraftItem component");
        }

        label_loadoutStats.text = loadoutText;
        if(weapon != null && b != null) {
            label_stats.text = weapon.GetStats(-1);
            label_loadoutStats.text += "\n" + weapon.GetGuidanceStats();
        }
        else if(playerShip != null) {
            label_stats.text = playerShip.GetStats(true);
            // This replaces the item stats with the chassis stats, so each ship prefab shown here
            // needs a LoadoutChassis component.
            label_loadoutStats.text = playerShip.GetComponent<LoadoutChassis>().GetStats();
        }
        else {
            label_stats.text = string.Empty;
        }
    }

    void UpdateUnlockVisuals() {
        List<Tech> all = Tech.GetAllTechs();
        choiceTechs = Tech.GetResearchableTechs(GameSettings.Instance.PlayerPermanentData);

        choicePrefabs = new List<GameObject>();
        foreach(Tech t in choiceTechs) {
            choicePrefabs.Add(t.prefab);
        }

        SetupVisuals();
    }

    void UpdateWeaponChoices(Chooser primaryChooser, Chooser[] secondaryWeaponChoosers, Chooser aeromodChooser) {
        List<GameObject> prefabs = GameSettings.Instance.GetAvailableWeaponPrefabs();
        // Each available prefab must carry an AircraftItem, or reading its slot throws. The three
        // lists split the prefabs by slot, and all secondary choosers are given the same list
        // instance.
        List<GameObject> primaries = prefabs.Where(item => item.GetComponent<AircraftItem>().slot == AircraftSlot.PrimaryWeapon).ToList();
        List<GameObject> secondaries = prefabs.Where(item => item.GetComponent<AircraftItem>().slot == AircraftSlot.SecondaryWeapon).ToList();
        List<GameObject> aeromods = prefabs.Where(item => item.GetComponent<AircraftItem>().slot == AircraftSlot.AeroMod).ToList();

        primaryChooser.choicePrefabs = primaries;
        primaryChooser.SetupVisuals();

        foreach(Chooser c in secondaryWeaponChoosers) {
            c.choicePrefabs = secondaries;
            c.SetupVisuals();
        }

        aeromodChooser.choicePrefabs = aeromods;
        aeromodChooser.SetupVisuals();
    }
}
