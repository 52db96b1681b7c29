/*
 * Keeps the player progress that outlasts a death: unlocked tech names, held item names, cash,
 * tech points, death and casualty counts and tutorial state. It is read and written as one save
 * file through the inherited BaseData helpers. After a load, Init prunes techNames and rebuilds
 * the private techs list from it. The tech level, the unlocked aero and item lists and
 * ShouldLevelUp all read techs, so a name added by AddTech counts only once Init runs again. Cash,
 * tech points and casualties grow only while GameSettings.CanMakeProgress holds.
 */
using System;
using System.Collections.Generic;
using SerializedData;
using UnityEngine;

using TinyJSON;

[Serializable]
public class PlayerPermanentProgress : BaseData
{
    private const string defaultFilename = "PlayerPermanentProgress.sav";

    public bool tutorialComplete;
    public int tutorialCurrentTaskIndex;
    public bool flightAssistChosen;
    public List<string> techNames;
	public List<string> schemas;

	public SortedDictionary<string, int> itemNames; //Name, count. "count" is deprecated, only 1 item kept per name
	public List<string> aeropediaNames; //preserved for loading null aeropedia
    public bool gameBeaten;

    private List<Tech> techs;

    public int version = 28;

    /// <summary>
    /// Starts every collection, and the Aeropedia, empty rather than null, so a fresh profile is
    /// ready before anything is loaded.
    /// </summary>
    public PlayerPermanentProgress()
    {
        techNames = new List<string>();
        techs = new List<Tech>();
        schemas = new List<string>();
        itemNames = new SortedDictionary<string, int>();
        aeropedia = new Aeropedia();
    }

    public static string GetDefaultFilename()
    {
        return defaultFilename;
    }

    //Instance methods
    public bool Save()
    {
        return SaveToFile(defaultFilename);
    }

    public static T Load<T>()
    {
        return LoadFromFile<T>(defaultFilename);
    }

    public void DestroySave()
    {
        Delete(defaultFilename);
    }

    public Aeropedia aeropedia { get; private set; }

    public int cash { get; private set; }

    public int techPoints { get; private set; }

    public int deaths { get; private set; }

    public int casualties { get; private set; }

    public int lastLifeTechPoints { get; private set; }

    public List<Tech> GetTechs()
    {
        return techs;
    }

    public int GetTechLevel()
    {
        return techs.Count;
    }

    /// <summary>
    /// Skip keeps this computed list out of TinyJSON output. It is rebuilt from techs on every read
    /// and holds the prefab names of techs whose prefab has an Airfoil.
    /// </summary>
    [Skip]
    public List<string> unlockedAeroNames
    {
        get
        {
            List<string> ret = new List<string>();

            foreach (Tech t in techs)
            {
                Airfoil a = t.prefab.GetComponent<Airfoil>();

                if (a != null)
                {
					ret.Add (t.prefab.name);
                }
            }

            return ret;
        }
    }

    /// <summary>
    /// Built the same way as unlockedAeroNames, but it keeps prefabs that carry an AircraftItem.
    /// </summary>
    [Skip]
    public List<string> unlockedItemNames
    {
        get
        {
            List<string> ret = new List<string>();

            foreach (Tech t in techs)
            {
                AircraftItem item = t.prefab.GetComponent<AircraftItem>();

                if (item != null)
                {
                    ret.Add(t.prefab.name);
                }
            }
            return ret;
        }
    }

    public void Init()
    {
        // Pruning first means the loop below looks up only names that Tech.GetAllTechs knows, each
        // one once.
        ClearInactiveTechs();

        techs = new List<Tech>();
        for (int i = 0; i < techNames.Count; i++)
        {
            string tName = techNames[i];
            // Names that GetTech can't resolve, and disabled techs, stay in techNames but are left
            // out of techs.
            Tech t = Tech.GetTech(tName);
            if (t != null)
            {
                if (t.enabled == true)
                {
                    techs.Add(t);
                }
            }
        }

        techs.Sort(Tech.TechSortComparer);

        // This only ever copies true across, so a false profile flag leaves a true local flag as
        // it is.
        if (GameSettings.profile.tutorialComplete)
        {
            tutorialComplete = true;
        }
    }

    public void ClearInactiveTechs()
    {
        //Clear out null Techs from save file
        List<Tech> allTechs = Tech.GetAllTechs();
        List<string> allTechNames = new List<string>();
        for (int i = 0; i < allTechs.Count; i++)
        {
            allTechNames.Add(allTechs[i].name);
        }

		// Drops every saved name that matches no tech in the current tech set.
		int removedCount = techNames.RemoveAll(x => !allTechNames.Contains(x));
        if (removedCount > 0)
            Debug.Log("Inactive techs found in save file, removed " + removedCount);

        // Keeps the first copy of each name; for example, ["A","B","A","A"] becomes ["A","B"].
        for (int i = 0; i < techNames.Count; i++)
        {
            string name = techNames[i];
            for (int j = i + 1; j < techNames.Count; j++)
            {
                if (techNames[j] == name)
                {
                    Debug.Log("Duplicate tech found: " + name);
                    techNames.RemoveAt(j);
                    // Stepping j back rechecks the entry that shifted into slot j after the
                    // removal.
                    j--;
                }
            }
        }
    }

    /// <summary>
    /// Records the name only once and leaves techs unchanged, so GetTechLevel counts the tech after
    /// the next Init.
    /// </summary>
    public void AddTech(Tech t)
    {
        if (!techNames.Contains(t.name))
        {
            techNames.Add(t.name);
        }
    }

    public void AddTechPoints(int points)
    {
        // Gated like AddCash but returns no result; SetTechPoints below ignores the gate.
        if (!GameSettings.CanMakeProgress)
            return;

        techPoints += points;
    }

    public void SetTechPoints(int points)
    {
        techPoints = points;
    }

    public bool AddCash(int dollabillz)
    {
        if (!GameSettings.CanMakeProgress)
            return false;

        cash += dollabillz;
        return true;
    }

    /// <summary>
    /// Not gated by CanMakeProgress. With cash 100, Buy(100) succeeds and leaves 0, while Buy(101)
    /// fails and changes nothing.
    /// </summary>
    public bool Buy(int cost)
    {
        if (cost <= cash)
        {
            cash -= cost;
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool AddCasualties(int casualties)
    {
        if (!GameSettings.CanMakeProgress)
            return false;

        this.casualties += casualties;
        return true;
    }

    public List<string> GetItemNames()
    {
        List<string> ret = new List<string>();
        foreach (string s in itemNames.Keys)
        {
            ret.Add(s);
        }
        return ret;
    }

    public bool AddItem(AircraftItem item)
    {
        if (!itemNames.ContainsKey(item.name))
        {
            itemNames[item.name] = 0;
        }
        // Every name ends at count 1, so adding an item that is already held keeps a single entry.
        itemNames[item.name] = 1;
        return true;
    }

    public bool RemoveItemName(string itemName)
    {
        if (itemNames.ContainsKey(itemName))
        {
            // A count of 1 drops to 0 and the key is removed; a larger count from older saves only
            // goes down by one.
            itemNames[itemName]--;
            if (itemNames[itemName] <= 0)
                itemNames.Remove(itemName);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Removes one held item name for each filled slot, matched by the slot prefab's name.
    /// </summary>
    public void DestroyAeroItems(Loadout loadout)
    {
        foreach (GameObject o in loadout.slotPrefabs)
        {
            if (o == null)
                continue;
            RemoveItemName(o.name);
        }
    }

    public bool ShouldLevelUp(SkyRoguePlayer player)
    {
        // Asks for the cost of the level after the current tech count; with 3 techs it asks for
        // level 4's points.
        int needed = player.GetTechPointsForLevel(GetTechLevel() + 1);
        if (techPoints >= needed)
        {
            return true;
        }
        return false;
    }

    public void OnPlayerDeath()
    {
        // Copied before the save so the last life's points are stored together with the new death
        // count.
        lastLifeTechPoints = techPoints;
        deaths++;
        Save();
    }

    public void SetTutorialComplete()
    {
        tutorialComplete = true;
        Save();
    }

    public void ResetTutorial()
    {
        tutorialComplete = false;
        tutorialCurrentTaskIndex = 0;
        flightAssistChosen = false;
        Save();
    }

    public void OnGameBeaten()
    {
        // Unlike the tutorial and death changes, this does not save.
        gameBeaten = true;
    }

    //Alpha 28.1 migration only
    public static void MigrateFromAlpha28()
    {
        //Make a backup
        string path = GetSavePath() + GetDefaultFilename();
		// File.Copy without overwrite throws when the target exists, so an old backup is removed
		// first.
		if (System.IO.File.Exists (path + ".backup"))
		{
			System.IO.File.Delete (path + ".backup");
		}
        // Throws if there is no save at path, before any change is made.
        System.IO.File.Copy(path, path + ".backup");

        //Remove
        string json = LoadTextFile(path);
        // Lazily matches from the "aeropedia" key up to the first "}}," and deletes that span,
        // trailing comma included.
        json = System.Text.RegularExpressions.Regex.Replace(json, "\"aeropedia\".+?\\}\\},", string.Empty);

        //Save
        SaveTextToFile(path, json);

        Debug.LogError("Fixed 28->28.1 save data. Trying to reload.");
    }
}
