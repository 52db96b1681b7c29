/*
 * Holds an aircraft prefab and seven item slots of prefabs, and turns them into JSON made of
 * prefab names through LoadoutData and back. The JSON is stored per player and per aircraft name
 * in PlayerSettings. Loading resolves names back to prefabs, first from Resources and then, for
 * aircraft, from the mod list. The payload and avionics sums are checked against caller limits.
 */
using TinyJSON;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Loadout
{
    public GameObject aeroPrefab;

    /// <summary>
    /// Index i holds the item for slot i; empty slots stay as null entries so positions keep their
    /// meaning.
    /// </summary>
    [EnumList(typeof(LoadoutSlots))]
    public List<GameObject> slotPrefabs;

    private const int slotCount = 7;

    public Loadout()
    {
        slotPrefabs = new List<GameObject>(slotCount);
        for (int i = 0; i < slotCount; i++)
        {
            // initialize with null items
            slotPrefabs.Add(null);
        }
    }

    public Loadout(LoadoutData data)
    {
        aeroPrefab = GetAeroPrefab(data.aeroName);
        slotPrefabs = AircraftItem.GetItemPrefabs(data.slotPrefabNames);
        // Short lists are padded with nulls to seven; a longer list is kept as is, and isValid()
        // then reports false.
        while (slotPrefabs.Count < slotCount)
        {
            slotPrefabs.Add(null);
        }
    }

    public Loadout(Loadout other)
    {
        aeroPrefab = other.aeroPrefab;
        slotPrefabs = Utils.CopyList(other.slotPrefabs);
        while (slotPrefabs.Count < slotCount)
        {
            slotPrefabs.Add(null);
        }
    }

    public bool isValid()
    {
        // True only for exactly seven entries, counting empty ones.
        return slotPrefabs.Count == slotCount;
    }

    public static bool isValidForSlot(AircraftSlot itemSlot, AircraftSlot loadoutSlot)
    {
        // An Any slot accepts every item; other slots need the item's slot to match exactly.
        return (loadoutSlot == AircraftSlot.Any || loadoutSlot == itemSlot);
    }

    public bool isValid(int targetPayload, int targetAvionics)
    {
        // Reaching the limit is allowed: payload 4 against a target of 4 passes, 5 fails.
        if (TotalPayload > targetPayload)
        {
            return false;
        }
        if (TotalAvionics > targetAvionics)
        {
            return false;
        }
        return true;
    }
    
    
    public int TotalPayload
    {
        get
        {
            int totalPayload = 0;
            foreach (GameObject prefab in slotPrefabs)
            {
                if (prefab != null)
                {
                    // Every non-null prefab must carry an AircraftItem, or this throws.
                    AircraftItem item = prefab.GetComponent<AircraftItem>();
                    totalPayload += item.payload;
                }
            }
            return totalPayload;
        }
    }

    public int TotalAvionics
    {
        get
        {
            int totalAvionics = 0;
            foreach (GameObject prefab in slotPrefabs)
            {
                if (prefab != null)
                {
                    AircraftItem item = prefab.GetComponent<AircraftItem>();
                    totalAvionics += item.avionics;
                }
            }
            return totalAvionics;
        }
    }

    public static Loadout Load(int playerNumber, string aeroName)
    {
        PlayerSettings playerSettings = GameSettings.GetSettings(playerNumber);
        if (playerSettings.loadouts.ContainsKey(aeroName))
        {
            return FromJson(playerSettings.loadouts[aeroName]);
        }
        // Null means nothing is saved for this aircraft; FromJson also returns null for empty
        // JSON.
        return null;
    }

    public void Save(int playerNumber, string aeroName)
    {
        if (!isValid())
        {
            // Only logged; the loadout is still saved.
            Debug.LogError("Saving a corrupted loadout!");
        }

        string json = ToJson();

        PlayerSettings settings = GameSettings.GetSettings(playerNumber);
        settings.loadouts[aeroName] = json;
        // Written to storage right away, not just kept in memory.
        settings.Save(PlayerSettings.SaveMode.PLAYER_STATS);
    }

    public string ToJson()
    {
        LoadoutData data = new LoadoutData();

        // aeroPrefab must be set; only its name is stored.
        data.aeroName = aeroPrefab.name;

        data.slotPrefabNames = new List<string>();

        foreach (GameObject prefab in slotPrefabs)
        {
            if (prefab != null)
            {
                data.slotPrefabNames.Add(prefab.name);
            }
            else
            {
                // A null entry keeps the empty slot's position in the saved list.
                data.slotPrefabNames.Add(null);
            }
        }

        return JSON.Dump(data);
    }

    public static Loadout FromJson(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        LoadoutData data = JSON.Load(json).Make<LoadoutData>();

        Loadout loadout = new Loadout(data);
        return loadout;
    }

    public static GameObject GetAeroPrefab(string aeroName)
    {
        if (string.IsNullOrEmpty(aeroName))
        {
            return null;
        }

        // The Resources folder is searched first, then mod aircraft by exact name; the result is
        // null if neither has it.
        GameObject aeroPrefab = Resources.Load("Aeroplane/" + aeroName) as GameObject;
        if (aeroPrefab == null)
        {
            aeroPrefab = GameSettings.Instance.modAeros.Find((GameObject x) =>
            {
                return x != null && x.name == aeroName;
            });
        }

        return aeroPrefab;
    }
}

public class LoadoutData
{
    public string loadoutName;
    public string aeroName;
    public List<string> slotPrefabNames;

    public LoadoutData()
    {
    }
}
