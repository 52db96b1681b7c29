/*
 * Stores per-player options: the last fighter choice, named loadouts kept as JSON strings, the
 * current loadout name and camera mode. Each player number gets its own save file.
 * GetCurrentLoadout turns the stored JSON into a Loadout, or builds one from the game's default
 * loadout when no saved one matches.
 */
using System.Collections.Generic;
using SerializedData;
using UnityEngine;

public class PlayerSettings : BaseData
{
    private const string defaultFilename = "PlayerOptions.sav";

    public int lastFighterChoice = 0;

    /// <summary>
    /// Maps a loadout name to its JSON. GetCurrentLoadout parses a new Loadout on each call, so
    /// edits to that object change nothing here unless they are written back.
    /// </summary>
    public Dictionary<string,string> loadouts = new Dictionary<string, string>();

    public string currentLoadoutName;

    public EFlightCameraMode preferredCameraMode;

    public PlayerSettings() { }

    public string GetDefaultFilename()
    {
        return GetFilenameForPlayer(1);
    }

    public static string GetFilenameForPlayer(int playerNumber)
    {
        // Player 2 gives "PlayerOptions_2.sav", and GetDefaultFilename uses player 1's name rather
        // than the defaultFilename constant.
        return string.Format("PlayerOptions_{0}.sav", playerNumber);
    }

    //Instance methods
    public bool Save(int playerNumber = 1)
    {
        return SaveToFile(GetFilenameForPlayer(playerNumber));
    }

    /// <summary>
    /// PLAYER_STATS saves to this player's own file, the slot it holds in GameSettings.
    /// </summary>
    public enum SaveMode { PLAYER_STATS }

    public bool Save(SaveMode mode)
    {
        // The slot index is zero-based, hence the +1. If this instance is not in the array,
        // IndexOf gives -1 and the name becomes "PlayerOptions_0.sav".
        return Save(System.Array.IndexOf(GameSettings.Instance.PlayerSettingsDatas, this) + 1);
    }

    public static T Load<T>(int playerNumber = 1)
    {
        return LoadFromFile<T>(GetFilenameForPlayer(playerNumber));
    }

    public void DestroySave(int playerNumber = 1)
    {
        Delete(GetFilenameForPlayer(playerNumber));
    }

    public GameObject GetAeroPrefab()
    {
        // Returns a prefab only for a name that has a stored loadout, unlike GetCurrentLoadout's
        // fallback. The as cast gives null when the resource is missing or is not a GameObject.
        if (!string.IsNullOrEmpty(currentLoadoutName) && loadouts.ContainsKey(currentLoadoutName))
        {
            //This uses the "friendly name" of the loadout, which always corresponds to an AirFoil.
            return Resources.Load("Aeroplane/" + currentLoadoutName) as GameObject;
        }
        return null;
    }

    public GameObject GetSkinPrefab()
    {
        Loadout lo = GetCurrentLoadout();
        // Checks the length so a loadout with fewer slots than the Skin index yields null instead
        // of an out-of-range read.
        if (lo != null && lo.slotPrefabs.Count > (int)LoadoutSlots.Skin)
            return lo.slotPrefabs[(int)LoadoutSlots.Skin];
        return null;
    }

    public Loadout GetCurrentLoadout()
    {
        if (!string.IsNullOrEmpty(currentLoadoutName) && loadouts.ContainsKey(currentLoadoutName))
        {
            return Loadout.FromJson(loadouts[currentLoadoutName]);
        }
        else
        {
            // Side effect: an empty name is set to the first starting aero, so later calls use
            // that name. A non-empty name with no stored loadout is kept as it is.
            if (string.IsNullOrEmpty(currentLoadoutName))
                currentLoadoutName = (GameSettings.Instance.startingAeros[0]).name;

            return new Loadout(GameSettings.Instance.defaultLoadout)
            {
                aeroPrefab = Loadout.GetAeroPrefab(currentLoadoutName)
            };
        }
    }
}
