using UnityEngine;
using System.Collections.Generic;

public class MissionDescription {

    public string targetDescriptionName;
    /// <summary>
    /// Every new mission starts at difficulty 1, not 0.
    /// </summary>
    public int difficulty = 1; // Slight bit to avoid div/0
    public int targetCount = 1; // final count of targets
    /// <summary>
    /// The island's seed: SkyRogueContinentGenerator rolls the continent from it.
    /// </summary>
    public int seed;


	public MissionDescription() {

    }

    public EnemyDescription GetTargetDescription() {     
       
       return EnemyDescription.GetEnemyDescription(targetDescriptionName);
    }

    public string GetTargetList() {

        int spawnerCount = 1;

        EnemyDescription target = GetTargetDescription();
        if (target != null)
        {
            // If our enemy is a spawner, figure out how many are being spawned, and show the info as such
            WingmanSpawner spawner = target.prefab.GetComponent<WingmanSpawner>();

            if (spawner != null)
            {
                // Each spawned unit counts as a target, so a spawner with 3 descriptions and
                // targetCount 2 shows "6x".
                spawnerCount = spawner.descriptions.Length;
            }
           
            return string.Format("{0}x {1}", targetCount * spawnerCount, GetTargetDescription().GetShortName());
        }
        // Shown when the name does not match any known enemy.
        return "???";

    }

    /// <summary>
    /// Enemies are filtered by CanSpawn and by the air/ground flags. Setting both flags means no
    /// enemy passes.
    /// </summary>
    public static MissionDescription Generate(int difficulty, bool airOnly = false, bool groundOnly = false) {

        // Generates a random mission for the given difficulty...
        Debug.Log("Generating mission: difficulty " + difficulty.ToString());
        
        MissionDescription mission = new MissionDescription();
        mission.difficulty = difficulty;
        mission.seed = Random.Range(1, int.MaxValue);

        // Pick an enemy appropriate for the difficulty
        
        // Build a list of enemies with appropriate scores
        List<EnemyDescription> enemies = new List<EnemyDescription>();

        string enemyString = string.Empty;

        foreach (EnemyDescription ef in GameSettings.Instance.missionTargetDescriptions)
        {
            if (ef.CanSpawn(difficulty))
            {
                // Are we asking for air only 
                if (airOnly && !ef.isAirTarget)
                {
                    continue;
                }
                else if (groundOnly && ef.isAirTarget)
                {
                    continue;     
                }
                
                enemies.Add(ef);
                enemyString += ef.prefab.name + ", ";
            }
        }

        Debug.Log("Possible mission targets: " + enemyString);

        // If we found none, pick from all of them:
        if (enemies.Count == 0)
        {
            Debug.LogWarning("No spawnable mission targets! :( Picking something random.");
           
            
            // The fallback ignores the air/ground filter and uses the shared settings list
            // directly, which is not copied.
            enemies = GameSettings.Instance.missionTargetDescriptions;
        }
       
        // Pick one out!
        EnemyDescription chosen = enemies[Random.Range(0, enemies.Count)];
        mission.targetDescriptionName = chosen.name;
        // Harder targets come in smaller numbers. Difficulty 5 against target difficulty 2 gives
        // 2. A target harder than the mission still gives 1, and a target difficulty of 0 divides
        // by zero.
        mission.targetCount = Mathf.Max(1, Mathf.FloorToInt((float)difficulty / chosen.difficulty));
        
        
        // Return our well crafted mission data
        return mission;
    }

}
