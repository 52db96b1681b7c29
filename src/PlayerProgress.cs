using UnityEngine;
using SerializedData;
using System;
using System.Collections.Generic;

public class PlayerProgress : BaseData
{
    const string defaultFilename = "PlayerProgress.sav";
    /// <summary>
    /// Always returns the file for player 1, never the unused defaultFilename.
    /// </summary>
    public string GetDefaultFilename() { return GetFilenameForPlayer(1); }
    public static string GetFilenameForPlayer(int playerNumber) { return string.Format("PlayerProgress_{0}.sav", playerNumber); }

    // ——— Methods ————
    public bool Save(int playerNumber=1)
    {
        return this.SaveToFile(GetFilenameForPlayer(playerNumber));
    }

    public static T Load<T>(int playerNumber = 1) 
    { 
        return BaseData.LoadFromFile<T>(GetFilenameForPlayer(playerNumber));
        
    }

    public static void DestroySave(int playerNumber=1)
    {
        BaseData.Delete(GetFilenameForPlayer(playerNumber));
    }

    // Data fields
    public int bankCash { get; private set; }
    /// <summary>
    /// Setters are private, so cash changes only through Buy, AddCash, OnResetMission and
    /// OnEndIsland.
    /// </summary>
    public int cash { get; private set; }
    public int alltimeCash { get; private set; }
    public int casualties { get; private set; }

    public string islandName;
    public string operationName;
    public Dictionary<string,int> killList;             // A dictionary to keep track of what we've killed.
    public int airKills;                                // Total number of airkills
    public int missionAirKills;                         // Current Mission air kills
    public int groundKills;                             // Total number of groundkills
    public int missionGroundKills;                      // Current Mission ground kills
    public double inGameTime;                           // Amount of time actively playing in game (does not account System.now)
    public double gameStartTime;                       // Game time we started at, used for end statistics
    public int playerWarScore;                          // Score we've saved.

    public List<GameObject> unlockedWeapons;
    public List<string> unlockedWeaponNames;

    public Dictionary<string,int> missionKillList = new Dictionary<string,int>();      // Keep track of what we've killed this mission so far.
    public MissionDescription currentMission;            // We'll load a new blank mission when we want.

    public GameMode currentGameMode;                    // what gamemode we were last playing
    public Dictionary<string, int> upgrades = new Dictionary<string, int>();          // A dictionary to keep track of our purchased upgrades. (Key, Level)

    /// <summary>
    /// Islands count from 1; island 13 or higher reads as the end of the campaign outside Endless
    /// mode.
    /// </summary>
    public int islandNum = 1;                      // What island number we're on in the campaign.
    public int GetIslandNum() { return islandNum; }

    public PlayerProgress()
    {
        bankCash            = 0;
        alltimeCash         = 0;
        casualties          = 0;

        inGameTime          = 0;

        killList            = new Dictionary<string,int>();

        unlockedWeapons     = new List<GameObject>();
        unlockedWeaponNames = new List<string>();

        upgrades            = new Dictionary<string, int>();

        // Runs after islandNum has its default of 1, and it needs GameSettings.Instance to exist
        // while the object is built.
        islandName          = GenerateIslandName();
        operationName       = GenerateOperationName();
    }

    public static void ResetAllPlayers()
    {
        // Resets every player; PlayerDatas is indexed from zero, so slot i-1 holds player i.
        for(int i = 1; i <= GameSettings.maxPlayers; ++i)
        {
            PlayerProgress.DestroySave(i);
            GameSettings.Instance.PlayerDatas[i-1] = new PlayerProgress();
        }
    }

    public void ResetMission()
    {
        currentMission      = null;

        missionAirKills     = 0;
        missionGroundKills  = 0;
        // Replaces the dictionary, while OnEndIsland clears the existing one, so outside
        // references stop seeing updates here.
        missionKillList     = new Dictionary<string,int>();
    }

    public float GetCampaignProgress()
    {
        // Reaches 1.0 at island 13 and goes above 1 after that in Endless mode.
        return (float)islandNum / GameSettings.maxIsland;
    }

    public string GenerateIslandName()
    {
        if (GameSettings.gameMode != GameMode.Endless && islandNum >= GameSettings.maxIsland) {
            // Past the last island outside Endless mode the name is shown as "???" in place of a
            // random pick.
            return string.Format(Localization.Get("x_island"), "???");
        }

        string levelName = GameSettings.GetLevelForIslandNum(islandNum);
        string[] names = GameSettings.Instance.GetIslandNamesForLevel(levelName);

        // Throws when a level has no island names, since Range(0, 0) gives index 0.
        string randomIslandName = names[UnityEngine.Random.Range(0, names.Length)];

        return string.Format(Localization.Get("x_island"), randomIslandName);
    }

    public string GenerateOperationName()
    {
        string[] operationAdjs = GameSettings.Instance.operationAdjectives;
        string adj = operationAdjs[UnityEngine.Random.Range(0, operationAdjs.Length)];

        string[] operationNouns = GameSettings.Instance.operationNouns;
        string noun = operationNouns[UnityEngine.Random.Range(0, operationNouns.Length)];

        string adjNoun = string.Format("{0} {1}", adj, noun);

        return string.Format(Localization.Get("operation_x"), adjNoun);
    }


    public void AddKill(Destroyable victim, string key)
    {
        // Each kill is counted both in the all-time list and in the mission list.
        if (!killList.ContainsKey(key))
            killList.Add(key, 1);
        else
            killList[key] ++;

        if (!missionKillList.ContainsKey(key))
            missionKillList.Add(key, 1);
        else
            missionKillList[key] ++;

        // Anything that is not an air target counts as a ground kill.
        if (victim.isAirTarget) {
            airKills++;
            missionAirKills++;
        }
        else {
            groundKills++;
            missionGroundKills++;
        }
        Debug.Log("kill count: " + killList[key] + " x " + key);
    }

    public bool Buy(int cost, bool updateBank=false)
    {
        // Spending exactly the cash on hand is allowed. Negative costs are not rejected and add
        // cash instead.
        if (cost <= cash)
        {
            cash -= cost;
            // Only when updateBank is true does the purchase survive a mission reset.
            if(updateBank) bankCash = cash;
            return true;
        }
        return false;
    }

    public bool AddCash(int dollabillz)
    {
        // Can't make progress, don't do it.
        if(!GameSettings.CanMakeProgress) return false;

        cash += dollabillz;
        alltimeCash += dollabillz;
        return true;
    }

    public bool AddCasualties(int casualties)
    {
        // Can't make progress, don't do it.
        if (!GameSettings.CanMakeProgress) return false;

        this.casualties += casualties;
        return true;
    }

    public bool AddWarScore(int amount)
    {
        playerWarScore += amount;
        return true;
    }

    public void OnEndIsland()
    {
        // Banks cash before moving on, so a later OnResetMission restores this new amount.
        bankCash = cash; // update our bank
        islandNum++;
        islandName = GenerateIslandName();

        currentMission = null;

        missionAirKills = 0;
        missionGroundKills = 0;
        missionKillList.Clear();
    }

    public void OnResetMission()
    {
        // Drops everything earned or spent since the last bank; kill counters are kept.
        cash = bankCash;
    }
}
