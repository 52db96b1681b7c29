/*
 * Builds a level's enemy sites, patrols and scenery on the continent height grid, either by
 * placing each entry of a serialized site or by procedural generation. Generation seeds Unity's
 * random generator from the continent data. It then places groups in a fixed order: command
 * targets, land sites, sea sites, airbases, patrols, airships and bonfires. Candidate cells come
 * from SiteGenerator through a fitness predicate, most groups drop cells already listed in
 * usedSpots, and the spawn helpers mark placed cells in the shared occupied grid. SurroundSpot and
 * SurroundSite ring a cell with defenses or extra buildings using six neighbour offsets, and
 * reward totals are logged after Start's generation and after Render.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Expects a SiteGenerator and a SkyRogueContinentGenerator on the same GameObject; both are
/// fetched with GetComponent at the start of every generation or render path.
/// </summary>
public class SiteRenderer : MonoBehaviour
{
    public TextAsset missionDataFile;
    /// <summary>
    /// LoadMission overwrites this with the mission's target count before the command spots are
    /// chosen.
    /// </summary>
    public int commandCenters = 1;
    /// <summary>
    /// Spacing handed to ChooseRegularSpots when narrowing the command candidates around the player
    /// start.
    /// </summary>
    public float commandSpacing = 20.00f;
    public int landSites = 100;
    public int seaSites = 10;
    /// <summary>
    /// GrowSitesWithDefenses draws the total building count with Random.Range(minSiteSize,
    /// maxSiteSize) on ints, so the upper bound is exclusive: min 2 and max 4 give 2 or 3
    /// buildings, one of which is the site itself.
    /// </summary>
    public int minSiteSize = 1;
    public int maxSiteSize = 1;
    public int defenseCount = 1;
    /// <summary>
    /// Clamped to 0..10 before use, so 15 places at most 10 airbases or carriers.
    /// </summary>
    public int airbaseCount = 5;
    public int airShipCount = 5;
    public float airbaseSpacing = 5.0f;
    public float airpatrolSpacing = 5.0f;
    public int airPatrolCount = 5;
    /// <summary>
    /// Fixed world height for land and sea site patrols; command patrols fly at half of it, 550
    /// with the default.
    /// </summary>
    public float airPatrolElevation = 1100f;
    public float airshipElevation = 1200f;
    public int seaPatrolCount = 2;
    [Range(0,1)]
    public float bonfireChance = 0.5f;
    public int extraObjectiveDefenses = 2;
    [Range(0,1)]
    public float treeCoverage = 0.5f;
    public Transform sceneryRoot;
    public Overworld overworld;
    public GameObject[] commandPrefabs;
    public GameObject[] spotPrefabs;
    public GameObject[] seaPrefabs;
    public GameObject[] seaPatrolPrefabs;
    public GameObject[] airShipPrefabs;
    public GameObject[] airbasePrefabs;
    public GameObject[] carrierPrefabs;
    public GameObject[] airPatrolPrefabs;
    public GameObject[] defensePrefabs;
    /// <summary>
    /// Used by ChooseDefense in place of the first defense prefab on any cell that is not valid
    /// land.
    /// </summary>
    public GameObject seaDefensePrefab;
    /// <summary>
    /// Extra buildings that GrowSitesWithDefenses places next to land and sea sites; an empty list
    /// leaves each site as a single building.
    /// </summary>
    public List<GameObject> popcornLandPrefabs; 
    public List<GameObject> popcornSeaPrefabs;
    public GameObject[] bonfirePrefabs;
    public int bonfireCount = 0;
    [Header("Tree spawning")]
    public GameObject[] treePrefabs;
    /// <summary>
    /// Reference point for ChooseRegularSpots and for the 1000-unit patrol distance check;
    /// overrideStartPosition and Render move it.
    /// </summary>
    public Transform playerStartRoot;
    public bool overrideStartPosition;

    private SkyRogueContinentGenerator continentGenerator;
    private SiteGenerator generator;
    /// <summary>
    /// Six neighbour steps in (x, z) grid units that SurroundSpot walks cyclically from a random
    /// start index; the values match hexOffsets.
    /// </summary>
    private readonly Vector2[] offsets = new Vector2[] { new Vector2(0,1), new Vector2(1,0), new Vector2(0,-1),
                                                        new Vector2(-1,-1), new Vector2(-1,0), new Vector2(-1,1) };
    /// <summary>
    /// Static copy of the neighbour steps so static helpers such as GetHexSpots and isCoastSpot can
    /// use them.
    /// </summary>
    public static readonly Vector2[] hexOffsets = new Vector2[] { new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, -1),
                                                                  new Vector2(-1, -1), new Vector2(-1, 0), new Vector2(-1, 1) };
    /// <summary>
    /// One flag per grid cell, recreated at the start of each generation, set by the spawn helpers
    /// and read by isOccupied and by generateValidSpots.
    /// </summary>
    private bool[,] occupied;

    /// <summary>
    /// Set only by LoadMission; while null, SetupCommand gives command objects their CommandCenter
    /// and nothing else.
    /// </summary>
    private EnemyDescription commandDescription;
    private int enemyTeam = DamageSource.EnemyTeam;

    [HideInInspector]
    public List<EnemyDescription> currentEnemies;

    void Start()
    {
        // A custom mission's site is rendered from its file by CustomMissionSetup.
        if (GameSettings.Instance.customMission != null)
        {
            return;
        }

        Debug.Log("Beginning legacy site render");

        if (GameSettings.gameMode == GameMode.PvP_Splitscreen)
        {
            //no need to spawn mission content
            return;
        }

        // A mission file in the inspector takes precedence: the TinyJSON-parsed site is placed by
        // Render, and none of the seeded generation below runs.
        if (missionDataFile != null)
        {
            MissionData loadedMission = TinyJSON.JSON.Load(missionDataFile.text).Make<MissionData>();
            this.Render( loadedMission.site );
        }
        else
        {
            // Receives this renderer, so any counts it changes must be in place before the
            // generation below reads them.
            DifficultySettings.Instance.ApplyDifficulty(this);

            PlayerPermanentProgress permanentProgress = GameSettings.Instance.PlayerPermanentData;
            PlayerProgress progress = GameSettings.Instance.PlayerDatas[0];

            // A mission is only loaded outside the tutorial. Outside it, if the progress or mission
            // is null, an error is logged and generation goes on with the inspector prefabs.
            if (progress != null && progress.currentMission != null && TutorialDirector.Instance == null)
            {
                if (GameSettings.Instance.ShouldLoadGeneratedMission())
                {
                    // Must come before the navy-name check and the command spawn, since it
                    // replaces commandPrefabs and commandCenters.
                    LoadMission(progress.currentMission);
                }
            }
            else if (TutorialDirector.Instance == null)
            {
                Debug.LogError("Unable to load current mission because it's null!");
            }

            generator = GetComponent<SiteGenerator>();
            continentGenerator = GetComponent<SkyRogueContinentGenerator>();

            if (overrideStartPosition)
            {
                // The start is centred at 62.5 units per width cell and jittered by up to half
                // that span: width 8 gives a centre of 500 and an x between 250 and 750.
                Vector3 start = playerStartRoot.position;
                start.x = 62.5f * continentGenerator.width;
                // This draw happens before the seed is set, so the jitter is not governed by the
                // continent seed.
                start.x += (UnityEngine.Random.value - 0.5f) * (62.5f * continentGenerator.width);
                playerStartRoot.position = start;
            }

            // From here on every random pick draws from this one seeded sequence, so adding or
            // removing any Random call changes all later placements for the same seed.
            UnityEngine.Random.seed = continentGenerator.data.seed;
            List<Vector3> usedSpots = new List<Vector3>();
            // Sized to the continent grid so it can be indexed with the same (x, z) cell as grid.
            occupied = new bool[continentGenerator.grid.GetLength(0), continentGenerator.grid.GetLength(1)];

            List<Vector3> spots;
            List<Vector3> commandSpots;
            List<Vector3> airbaseSpots;
            List<Vector3> swarmSpots;

            //command spawns
            bool isSeaCommand = false;
            if (commandPrefabs.Length > 0)
            {
                // A first command prefab whose name contains "navy" switches command placement to
                // deep sea cells and turns on escorts in SetupCommand.
                isSeaCommand = commandPrefabs[0].name.Contains("navy");
            }

            SiteGenerator.SpotFitness commandFitness;
            if (isSeaCommand)
            {
                commandFitness = isValidSeaCommandSpot;
            }
            else
            {
                commandFitness = isValidCommandSpot;
            }

            spots = generator.generateValidSpots(continentGenerator.grid, occupied, commandFitness);
            spots.RemoveAll((Vector3 s) => usedSpots.Contains(s));
            // Narrows the candidates to commandCenters spots spaced by commandSpacing, measured
            // against the player start.
            spots = generator.ChooseRegularSpots(spots, commandCenters, commandSpacing, playerStartRoot.position);

            // May return fewer spots than requested when candidates run out; result.spots and
            // result.objectsSpawned stay index-aligned.
            SpawnResult result = SpawnAtSpotsRandomly(spots, commandPrefabs, commandCenters);
            commandSpots = result.spots;
            // Adds the defense cells it places around ground targets to usedSpots, so the later
            // groups skip them.
            SetupCommand(result, ref usedSpots, isSeaCommand);

            //surround command sites with patrols
            SpawnSelectiveAtSpots(commandSpots, airPatrolElevation / 2f, airPatrolPrefabs, airPatrolPrefabs);

            //land spawns
            spots = generator.generateValidSpots(continentGenerator.grid, occupied, isValidLandSpot);
            // Land candidates are not filtered against usedSpots; cells already taken rely on the
            // occupied grid passed to generateValidSpots.
            SpawnResult landSpawn = SpawnAtSpotsRandomly(spots, spotPrefabs, landSites);

            List<Vector3> validSpots = landSpawn.spots;
            // Each land site may grow extra buildings, and defenseCount defenses are spread around
            // the whole site.
            GrowSitesWithDefenses(validSpots, popcornLandPrefabs, isValidLandSpot);

            // Only the site centres go into usedSpots; grown buildings and defenses are tracked
            // through occupied alone.
            usedSpots.AddRange(validSpots);

            //land site patrols
            SpawnSelectiveAtSpots(validSpots, airPatrolElevation, airPatrolPrefabs, airPatrolPrefabs);
            
            //sea spawns
            spots = generator.generateValidSpots(continentGenerator.grid, occupied, isDeepSeaSpot);
            spots.RemoveAll((Vector3 s) => usedSpots.Contains(s));
            SpawnResult seaSpawn = SpawnAtSpotsRandomly(spots, seaPrefabs, seaSites);

            // From here validSpots holds the sea site cells, and the patrol copy below is built
            // from them.
            validSpots = seaSpawn.spots;
            GrowSitesWithDefenses(validSpots, popcornSeaPrefabs, isDeepSeaSpot);
            usedSpots.AddRange(validSpots);

            //airbases
            int numAirbases = Mathf.Clamp(airbaseCount, 0, 10);
            airbaseSpots = generator.generateValidSpots(continentGenerator.grid, occupied, isAirbaseSpot);
            airbaseSpots.RemoveAll((Vector3 s) => usedSpots.Contains(s));
            airbaseSpots = generator.ChooseRegularSpots(airbaseSpots, numAirbases, airbaseSpacing, playerStartRoot.position);
            // Surface placement: land cells get an airbase prefab, cells whose height is below
            // 0.01 get a carrier.
            SpawnSelectiveAtSpots(airbaseSpots, 0f, airbasePrefabs, carrierPrefabs);
            usedSpots.AddRange(airbaseSpots);

            // The copy lets patrols be shifted without moving the sea site entries already stored
            // in usedSpots.
            List<Vector3> patrolSpots = Utils.CopyList(validSpots);
            for (int i = 0; i < patrolSpots.Count; i++)
            {
                Vector3 world = Overworld.HexToWorldPosition(patrolSpots[i], overworld.chunkSize);
                Vector2 patrol = new Vector2(world.x, world.z);
                Vector2 playerStart = new Vector2(playerStartRoot.position.x, playerStartRoot.position.z);
                
                // Patrol zones within 1000 units of the start, measured on the horizontal plane,
                // are moved 5 rows along z, staying on the grid.
                if (Vector2.Distance(patrol, playerStart) <= 1000)
                {
                    Vector3 newLocation = patrolSpots[i];
                    // Example: on a grid 40 rows deep, a patrol at z 37 moves to 39 rather than
                    // 42.
                    newLocation.z = Mathf.Min(newLocation.z + 5f, continentGenerator.grid.GetLength(1) - 1);
                    Debug.Log("Moving patrol zone that's too close to the player: " + patrolSpots[i].ToString() + " --> " + newLocation.ToString());
                    patrolSpots[i] = newLocation;
                }
            }
            
            //close ground attack
            SpawnSelectiveAtSpots(patrolSpots, airPatrolElevation, airPatrolPrefabs, airPatrolPrefabs);

            //deep sea patrols
            spots = generator.generateValidSpots(continentGenerator.grid, occupied, isDeepSeaSpot);
            spots.RemoveAll((Vector3 s) => usedSpots.Contains(s));
            SpawnResult seaPatrolSpawn = SpawnAtSpotsRandomly(spots, seaPatrolPrefabs, seaPatrolCount);
            usedSpots.AddRange(seaPatrolSpawn.spots);

            //airships
            spots = generator.generateValidSpots(continentGenerator.grid, occupied, isAnySpot);
            spots.RemoveAll((Vector3 s) => usedSpots.Contains(s));
            // Airships reuse airbaseSpacing and may sit over any cell, land or sea.
            swarmSpots = generator.ChooseRegularSpots( spots, airShipCount, airbaseSpacing, playerStartRoot.position);
            SpawnSelectiveAtSpots(swarmSpots, airshipElevation, airShipPrefabs, airShipPrefabs);
            usedSpots.AddRange(swarmSpots);

            //smoke
            if (bonfireChance >= UnityEngine.Random.value)
            {
                spots = generator.generateValidSpots(continentGenerator.grid, occupied, isValidLandSpot);
                spots.RemoveAll((Vector3 s) => usedSpots.Contains(s));
                spots = generator.ChooseRegularSpots(spots, bonfireCount, airbaseSpacing);
                // The empty sea array makes SpawnSelectiveAtSpots skip any sea cell, so bonfires
                // only appear on land.
                SpawnSelectiveAtSpots(spots, 0f, bonfirePrefabs, new GameObject[] { } );
            }

            // Runs after every site group, so the occupied flags set above are in place when tree
            // candidates are gathered.
            SpawnTrees();
            Debug.Log("Legacy site render complete");

            CalculateBaseRewards();
        }
    }

    /// <summary>
    /// Configures the command objects that were just spawned. Each first child Destroyable becomes
    /// a CommandCenter, and a loaded mission target sets up a fighter or a short name. Air and sea
    /// targets without an airbase spawner get an escort patrol; the rest get a ring of defenses
    /// whose cells are added to usedSpots.
    /// </summary>
    void SetupCommand(SpawnResult result, ref List<Vector3> usedSpots, bool isSeaCommand)
    {
        foreach (GameObject spawned in result.objectsSpawned)
        {
            // Only the first Destroyable found in the hierarchy is tagged, so nested targets below
            // it do not count as command centres.
            Destroyable d = spawned.GetComponentInChildren<Destroyable>();

            if (d != null)
            {
                d.gameObject.AddComponent<CommandCenter>();
            }

            //Custom command entity
            if (commandDescription != null)
            {
                // Mission targets whose prefab carries a Fighter are set up as aircraft on the
                // enemy team; any other target only gets its short name applied.
                if (commandDescription.prefab.GetComponent<Fighter>() != null)
                {
                    AirbaseSpawner.SetupFighter(spawned, enemyTeam, commandDescription);
                }
                else
                {
                    commandDescription.SetShortName(spawned);
                }
            }
        }

        //If Mission is air based, station patrols near it, else station defence sites around it
        
        int numAirbases = 0;
        for (int i = 0; i < result.objectsSpawned.Count; i++)
        {
            GameObject spawned = result.objectsSpawned[i];
            // Counted per object, so one command with an airbase spawner does not change how the
            // next command is treated.
            numAirbases = spawned.GetComponentsInChildren<AirbaseSpawner>().Length;
            bool isAirTarget = Destroyable.IsAirTarget(spawned);

            if ((numAirbases == 0) && (isAirTarget || isSeaCommand))
            {
                Vector3 spawnSpot = spawned.transform.position;
                Vector3 dir = spawned.transform.right;
                // Sea command escorts start 500 units above the target and others 50 above it,
                // before the sideways steps.
                if (isSeaCommand) spawnSpot.y += 500;
                else spawnSpot.y += 50;

                EnemyDescription enemy = currentEnemies[UnityEngine.Random.Range(0, currentEnemies.Count)];
                int patrolSize = DifficultySettings.Instance.GetMaxPatrolSize(enemy);
                // The patrol size comes from DifficultySettings for the randomly chosen enemy
                // type.
                for (int k = 0; k < patrolSize; k++)
                {
                    int direction = k % 2 == 0 ? 1 : -1;

                    // The sign alternates, so the position moves out by 100 along the target's
                    // right and then back: fighters alternate between the start point and 100
                    // units to its side.
                    spawnSpot += 100f * dir * direction;
                    Fighter patrol = AirbaseSpawner.SpawnFighter(enemy, spawnSpot, spawned.transform.rotation, enemyTeam);
                    AIFlyer pilot = patrol.GetComponentInChildren<AIFlyer>();
                    // Each fighter's AIFlyer is told to escort the command transform, keeping the
                    // patrol tied to the target.
                    pilot.Escort(spawned.transform);
                }
            }
            else
            {
                List<Vector3> squads = new List<Vector3>() { result.spots[i] };
                // Objective defenses use the normal count plus the extra: defaults 1 + 2 give
                // three around each ground command.
                SpawnDefensesAroundSpots(squads, defenseCount + extraObjectiveDefenses);
                usedSpots.AddRange(squads);

            }
        }


    }

    /// <summary>
    /// Runs the same seeded placement as Start but spreads defenses with SpawnDefensesAroundSpots
    /// and skips trees and the reward log. The objects are spawned into the scene as a side effect,
    /// and the returned SiteData is filled with the player start position alone.
    /// </summary>
    public SiteData Generate()
    {
        SiteData data = new SiteData();

        PlayerPermanentProgress permanentProgress = GameSettings.Instance.PlayerPermanentData;
        PlayerProgress progress = GameSettings.Instance.PlayerDatas[0];

        // Unlike Start, the tutorial is not checked here, so a null mission is logged as an error
        // in every mode.
        if (progress != null && progress.currentMission != null)
        {
            if (GameSettings.Instance.ShouldLoadGeneratedMission())
            {
                LoadMission( progress.currentMission );
            }
        }
        else
        {
            Debug.LogError("Unable to load current mission because it's null!");
        }

        generator = GetComponent<SiteGenerator>();
        continentGenerator = GetComponent<SkyRogueContinentGenerator>();
        
        Vector3 start = playerStartRoot.position;
        // The start is stored at the map centre with no random jitter, x = 62.5 × width.
        start.x = 62.5f * continentGenerator.width;
        data.playerStartPosition = SerializedData.BaseData.DumpVector3(start);
        
        UnityEngine.Random.seed = continentGenerator.data.seed;
        List<Vector3> usedSpots = new List<Vector3>();
        occupied = new bool[continentGenerator.grid.GetLength(0), continentGenerator.grid.GetLength(1)];

        List<Vector3> spots;
        List<Vector3> commandSpots;
        List<Vector3> airbaseSpots;
        List<Vector3> swarmSpots;

        //command spawns
        bool isSeaCommand = false;
        if (commandPrefabs.Length > 0)
        {
            isSeaCommand = commandPrefabs[0].name.Contains("navy");
        }

        SiteGenerator.SpotFitness commandFitness;
        if (isSeaCommand)
        {
            commandFitness = isValidSeaCommandSpot;
        }
        else
        {
            commandFitness = isValidCommandSpot;
        }

        spots = generator.generateValidSpots(continentGenerator.grid, occupied, commandFitness);
        spots.RemoveAll((Vector3 s) => usedSpots.Contains(s));
        spots = generator.ChooseRegularSpots(spots, commandCenters, commandSpacing, playerStartRoot.position);

        SpawnResult result = SpawnAtSpotsRandomly(spots, commandPrefabs, commandCenters);
        commandSpots = result.spots;
        SetupCommand(result, ref usedSpots, isSeaCommand);

        //surround command sites with patrols
        SpawnSelectiveAtSpots(commandSpots, airPatrolElevation / 2f, airPatrolPrefabs, airPatrolPrefabs);

        //land spawns
        spots = generator.generateValidSpots(continentGenerator.grid, occupied, isValidLandSpot);
        // Land sites get defenseCount defenses each through SpawnDefensesAroundSpots, with no
        // grown buildings.
        List<Vector3> validSpots = SpawnAtSpotsRandomly(spots, spotPrefabs, landSites).spots;
        SpawnDefensesAroundSpots(validSpots, defenseCount);
        usedSpots.AddRange(validSpots);

        //land site patrols
        SpawnSelectiveAtSpots(validSpots, airPatrolElevation, airPatrolPrefabs, airPatrolPrefabs);
        
        //sea spawns
        spots = generator.generateValidSpots(continentGenerator.grid, occupied, isDeepSeaSpot);
        spots.RemoveAll((Vector3 s) => usedSpots.Contains(s));
        validSpots = SpawnAtSpotsRandomly(spots, seaPrefabs, seaSites).spots;
        SpawnDefensesAroundSpots(validSpots, defenseCount);
        usedSpots.AddRange(validSpots);

        //airbases
        int numAirbases = Mathf.Clamp(airbaseCount, 0, 10);
        airbaseSpots = generator.generateValidSpots(continentGenerator.grid, occupied, isAirbaseSpot);
        airbaseSpots.RemoveAll((Vector3 s) => usedSpots.Contains(s));
        airbaseSpots = generator.ChooseRegularSpots(airbaseSpots, numAirbases, airbaseSpacing, playerStartRoot.position);
        SpawnSelectiveAtSpots(airbaseSpots, 0f, airbasePrefabs, carrierPrefabs);
        usedSpots.AddRange(airbaseSpots);

        List<Vector3> patrolSpots = Utils.CopyList(validSpots);
        for (int i = 0; i < patrolSpots.Count; i++)
        {
            Vector3 world = Overworld.HexToWorldPosition(patrolSpots[i], overworld.chunkSize);
            Vector2 patrol = new Vector2(world.x, world.z);
            Vector2 playerStart = new Vector2(playerStartRoot.position.x, playerStartRoot.position.z);
            
            if (Vector2.Distance(patrol, playerStart) <= 1000)
            {
                Vector3 newLocation = patrolSpots[i];
                newLocation.z = Mathf.Min(newLocation.z + 5f, continentGenerator.grid.GetLength(1) - 1);
                Debug.Log("Moving patrol zone that's too close to the player: " + patrolSpots[i].ToString() + " --> " + newLocation.ToString());
                patrolSpots[i] = newLocation;
            }
        }
        
        //close ground attack
        SpawnSelectiveAtSpots(patrolSpots, airPatrolElevation, airPatrolPrefabs, airPatrolPrefabs);

        //deep sea patrols
        spots = generator.generateValidSpots(continentGenerator.grid, occupied, isDeepSeaSpot);
        spots.RemoveAll((Vector3 s) => usedSpots.Contains(s));
        validSpots = SpawnAtSpotsRandomly(spots, seaPatrolPrefabs, seaPatrolCount).spots;
        usedSpots.AddRange(validSpots);

        //airships
        spots = generator.generateValidSpots(continentGenerator.grid, occupied, isAnySpot);
        spots.RemoveAll((Vector3 s) => usedSpots.Contains(s));
        swarmSpots = generator.ChooseRegularSpots(spots, airShipCount, airbaseSpacing, playerStartRoot.position);
        SpawnSelectiveAtSpots(swarmSpots, airshipElevation, airShipPrefabs, airShipPrefabs);
        usedSpots.AddRange(swarmSpots);

        //smoke
        if (bonfireChance >= UnityEngine.Random.value)
        {
            spots = generator.generateValidSpots(continentGenerator.grid, occupied, isValidLandSpot);
            spots.RemoveAll((Vector3 s) => usedSpots.Contains(s));
            spots = generator.ChooseRegularSpots(spots, bonfireCount, airbaseSpacing);
            SpawnSelectiveAtSpots(spots, 0f, bonfirePrefabs, new GameObject[]{ });
        }

        return data;
    }

    /// <summary>
    /// Places a serialized site: moves the player start from its stored hex position, copies the
    /// elevation scale, and spawns each SpawnData entry in order. Entries that fail to load return
    /// null and are skipped without stopping the loop.
    /// </summary>
    public void Render( SiteData data )
    {
        Debug.Log("Beginning site render");

        PlayerPermanentProgress permanentProgress = GameSettings.Instance.PlayerPermanentData;
        PlayerProgress progress = GameSettings.Instance.PlayerDatas[0];

        generator = GetComponent<SiteGenerator>();
        continentGenerator = GetComponent<SkyRogueContinentGenerator>();

        //deserialize data
        Vector3 hexStartPosition = SerializedData.BaseData.LoadVector3(data.playerStartPosition);
        // Stored positions are hex coordinates, so they go through HexToWorldPosition with the
        // overworld chunk size.
        playerStartRoot.position = Overworld.HexToWorldPosition(hexStartPosition, overworld.chunkSize);
        // Copied before any spawns, so helpers that scale grid heights by overworld.maxElevation
        // use this site's value.
        overworld.maxElevation = data.maxElevation;

        //spawn all
        for (int k=0; k<data.spawns.Count; k++)
        {
            GameObject spawned = Spawn(data, data.spawns[k]);
            if (spawned != null)
            {
                Debug.Log("Site spawned: " + spawned.name + " at " + SerializedData.BaseData.LoadVector3(data.spawns[k].position) + ", world " + spawned.transform.position);
            }
        }

        Debug.Log("Site render complete");
        CalculateBaseRewards();
    }

    /// <summary>
    /// Sums cash, tech points and war score over every KillReward that FindObjectsOfType returns,
    /// which covers active objects only. The totals are written to the log and not stored.
    /// </summary>
    void CalculateBaseRewards()
    {
        int totalCashReward = 0;
        int totalTechReward = 0;
        int totalWarScore = 0;

        KillReward[] rewards = FindObjectsOfType<KillReward>();
        foreach (KillReward reward in rewards)
        {
            totalCashReward += reward.cash;
            totalTechReward += reward.techPoints;
            totalWarScore += reward.warScore;
        }

        Debug.LogFormat("===> Site Reward Summary: {0}$, {1}T, {2}W", totalCashReward, totalTechReward, totalWarScore);
    }


    /// <summary>
    /// Does nothing without tree prefabs or with zero coverage. Otherwise it gathers every valid
    /// tree cell and randomly discards the share that coverage leaves out.
    /// </summary>
    void SpawnTrees()
    {
        if (treePrefabs.Length > 0 && treeCoverage > 0)
        {
            List<Vector3> treeSpots = generator.generateValidSpots(continentGenerator.grid, occupied, isValidTreeSpot);
            // Example: 100 candidate cells at coverage 0.5 remove 50; at 0.33 they remove
            // floor(67) = 67, leaving 33 trees.
            int totalToRemove = Mathf.FloorToInt(treeSpots.Count * (1f - treeCoverage));
            for (int i = 0; i < totalToRemove; ++i)
            {
                treeSpots.RemoveAt(UnityEngine.Random.Range(0, treeSpots.Count));
            }

            SpawnAtSpots(treeSpots, treePrefabs);
        }
    }

    /// <summary>
    /// Instantiates one serialized entry, either a mod prefab from Resources or an enemy squadron
    /// wrapped in a WingmanSpawner, then places it at its stored hex position and rotation. Returns
    /// null when an enemy description cannot be loaded or its squadron size is below 1.
    /// </summary>
    public GameObject Spawn(SiteData site, SpawnData data)
    {
        GameObject spawned = null;

        if (data.spawnType == SpawnType.ModPrefab)
        {
            GameObject prefab = Resources.Load("ModPrefabs/" + data.resourceName) as GameObject;

            // Created at a placeholder position; the real position and rotation are applied at the
            // end once the hex position is read.
            GameObject spawn = Instantiate(prefab, Vector3.one, Quaternion.identity);
            spawn.name = spawn.name.Replace("(Clone)", string.Empty);

            Destroyable destroyable = spawn.GetComponent<Destroyable>();

            if (destroyable == null)
                destroyable = spawn.GetComponentInChildren<Destroyable>();

            // The team comes from the data, looked up on the root first and then on children;
            // objects without a Destroyable keep their prefab team.
            if (destroyable != null)
                destroyable.team = data.team;

            if (data.isMissionObjective && destroyable != null)
            {
                destroyable.gameObject.AddComponent<CommandCenter>();
            }

            spawned = spawn;
        }
        else if (data.spawnType == SpawnType.EnemyDescription)
        {
            EnemyDescription prefab = Resources.Load("Enemies/" + data.resourceName) as EnemyDescription;

            // Names ending in .json that are not found in Resources get a copy of the base enemy
            // description with the prefab supplied by ModLoader.
            if (prefab == null && data.resourceName.EndsWith(".json"))
            {
                prefab = new EnemyDescription(GameSettings.Instance.baseEnemyDescription);
                prefab.prefab = ModLoader.GetPrefab(data.resourceName);
            }

            if (prefab == null || prefab.prefab == null)
            {
                Prompt.Print("Couldn't load enemy description '" + data.resourceName + "' in custom mission.", "ERROR");
                return null;
            }

            // Example: squadronSize 3 fills the spawner with three references to the same
            // description; a size of 0 creates nothing and the method returns null without an
            // error message.
            if (data.squadronSize >= 1)
            {
                spawned = new GameObject();
                spawned.name = "SiteData_Spawner_" + data.resourceName;

                WingmanSpawner squad = spawned.AddComponent<WingmanSpawner>();
                squad.descriptions = new EnemyDescription[data.squadronSize];
                for (int i=0; i<data.squadronSize; i++)
                {
                    squad.descriptions[i] = prefab;
                }
                squad.team = data.team;
                squad.isMissionObjective = data.isMissionObjective;
            }
        }

        //Update position in site and spawn
        if (spawned != null)
        {
            Vector3 hexPosition = SerializedData.BaseData.LoadVector3(data.position);
            Vector3 eulerAngles = SerializedData.BaseData.LoadVector3(data.rotation);

            // Building mod prefabs ignore the stored height: y becomes the grid value at the
            // truncated (x, z) cell times the site's maxElevation, so 0.4 with maxElevation 200
            // gives 80.
            if (data.spawnType == SpawnType.ModPrefab && data.resourceName.StartsWith("Buildings"))
            {
                hexPosition.y = continentGenerator.grid[(int)hexPosition.x, (int)hexPosition.z] * site.maxElevation;
            }

            spawned.transform.position = Overworld.HexToWorldPosition(hexPosition, overworld.chunkSize);
            spawned.transform.rotation = Quaternion.Euler(eulerAngles);
        }

        return spawned;
    }

    
    /// <summary>
    /// Rings each chosen spot with num defenses. isAnySpot is the fitness, so the centre always
    /// qualifies and neighbours only need to be on the grid and unoccupied.
    /// </summary>
    void SpawnDefensesAroundSpots(List<Vector3> chosenSpots, int num)
    {
        List<Vector3> resultSpots = new List<Vector3>();

        if (defensePrefabs.Length < 1)
        {
            Debug.Log("not spawning defenses because there are no defensePrefabs!");
            return;
        }

        foreach ( Vector3 spot in chosenSpots )
        {
            // A fresh copy per spot whose first entry is defensePrefabs[0], which makes
            // SurroundSpot pick land or sea defenses through ChooseDefense.
            List<GameObject> prefabs = new List<GameObject>(defensePrefabs);
            SurroundSpot(continentGenerator.grid, spot, prefabs, num, isAnySpot);
        }
    }
    
    /// <summary>
    /// Returns the first defense prefab on valid land and seaDefensePrefab on any other cell,
    /// including row or column 0, which IsOnGrid rejects.
    /// </summary>
    GameObject ChooseDefense(Vector3 spot, float[,] grid)
    {
        int x = (int)spot.x;
        int y = (int)spot.z;
        if ( isValidLandSpot( x, y, grid ) )
        {
            return defensePrefabs[0];
        }
        else
            return seaDefensePrefab;
    }

    /// <summary>
    /// Used for trees: each spot gets a random prefab at its height scaled by maxElevation,
    /// parented under sceneryRoot and marked occupied.
    /// </summary>
    void SpawnAtSpots(List<Vector3> spots, GameObject[] prefabs)
    {
        foreach (Vector3 spot in spots)
        {
            Vector3 position = Overworld.HexToWorldPosition(spot, overworld.chunkSize);
            position.y *= overworld.maxElevation;

            GameObject prefab = prefabs[UnityEngine.Random.Range(0, prefabs.Length)];
            GameObject go = Instantiate(prefab, position, Quaternion.identity);
            go.name = go.name.Replace("(Clone)", string.Empty);
            go.transform.parent = sceneryRoot;
            occupied[(int)spot.x, (int)spot.z] = true;
        }
    }

    /// <summary>
    /// Spawns one random prefab per spot, from landPrefabs or, for cells lower than 0.01, from
    /// seaPrefabs. An elevation of 0 or less scales the cell height to the ground; a positive
    /// elevation is used as the world height. Cells whose chosen array is empty are skipped.
    /// </summary>
    void SpawnSelectiveAtSpots(List<Vector3> spots, float elevation, GameObject[] landPrefabs, GameObject[] seaPrefabs)
    {
        foreach (Vector3 spot in spots)
        {
            bool isAtSurface = elevation <= 0f;
            Vector3 position = Overworld.HexToWorldPosition(spot, overworld.chunkSize);
            if (isAtSurface)
            {
                position.y *= overworld.maxElevation;
            }
            else
            {
                position.y = elevation;
            }

            GameObject[] prefabArray = landPrefabs;
            if (spot.y < 0.01f)
            {
                prefabArray = seaPrefabs;
            }

            if (prefabArray.Length < 1)
                continue;

            GameObject prefab = prefabArray[UnityEngine.Random.Range(0, prefabArray.Length)];
            // Prefabs with an Airfoil are lifted to airshipElevation in either mode, so an
            // aircraft in an airbase list spawns in the air.
            if (prefab.GetComponent<Airfoil>() != null || prefab.GetComponentInChildren<Airfoil>() != null)
            {
                position.y = airshipElevation;
            }

            //spawn
            if (isAtSurface)
            {
                GameObject go = Instantiate(prefab, position, Quaternion.identity);
                go.name = go.name.Replace("(Clone)", string.Empty);
                Debug.Log("Site spawned: " + go.name + " at " + spot);

                // Surface objects end up parented and marked occupied only below 100 units: a cell
                // at 0.6 with maxElevation 200 sits at 120 and is neither, and neither is an
                // Airfoil prefab lifted to 1200.
                if (position.y < 100)
                {
                    go.transform.parent = sceneryRoot;
                    occupied[(int)spot.x, (int)spot.z] = true;
                }
            }
            else
            {
                GameObject go = Instantiate(prefab, position, Quaternion.identity);
                go.name = go.name.Replace("(Clone)", string.Empty);
                Debug.Log("Site spawned: " + go.name + " at " + spot);
                // Elevated spawns are never parented under sceneryRoot but still block their
                // ground cell for later placements.
                occupied[(int)spot.x, (int)spot.z] = true;
            }
        }
    }

    /// <summary>
    /// Places up to numSites objects at random cells from spots, removing each used cell from the
    /// caller's list. It stops with an error when the list runs out, so 60 candidates for 100 sites
    /// give 60 objects. The returned lists hold each object and its cell at the same index.
    /// </summary>
    SpawnResult SpawnAtSpotsRandomly(List<Vector3> spots, GameObject[] prefabs, int numSites)
    {
        List<GameObject> objectsSpawned = new List<GameObject>();
        List<Vector3> spawnSpots = new List<Vector3>();
        SpawnResult result = new SpawnResult();
        result.objectsSpawned = objectsSpawned;
        result.spots = spawnSpots;

        if (prefabs.Length == 0)
        {
            Debug.LogWarning("Tried to spawn stuff without any prefabs chosen");
            return result;
        }

        for (int i = 0; i < numSites; i++)
        {
            //select spawn spot
            GameObject spawn = prefabs[UnityEngine.Random.Range(0, prefabs.Length)];
            // The prefab is drawn before this check, so an exhausted list still consumes one
            // random value.
            if (spots.Count == 0)
            {
                Debug.LogError("No remaining spots when trying to spawn! " + spawn.name);
                break;
            }
            int randomSpot = UnityEngine.Random.Range(0, spots.Count);
            Vector3 spot = spots[randomSpot];

            //instantiate, add to spawn list, and mark as occupied
            GameObject go = SpawnAtGrid(spot, spawn, true);
            objectsSpawned.Add(go);
            spawnSpots.Add(spot);
            // Removing the used cell prevents a second pick of it within this call, and the caller
            // sees the shortened list.
            spots.RemoveAt(randomSpot);
        }

        result.objectsSpawned = objectsSpawned;
        result.spots = spawnSpots;
        return result;
    }

    /// <summary>
    /// Spawns one prefab at a grid cell, scaling its height by maxElevation, then applies a random
    /// hex rotation and the enemy team and marks the cell occupied.
    /// </summary>
    GameObject SpawnAtGrid(Vector3 spot, GameObject prefab, bool snapToGround)
    {
        Vector3 position = Overworld.HexToWorldPosition(spot, overworld.chunkSize);
        position.y *= overworld.maxElevation;

        // Aircraft and wingman spawners are placed at airshipElevation instead of the ground
        // height.
        if (prefab.GetComponent<Airfoil>() != null || prefab.GetComponentInChildren<Airfoil>() != null || prefab.GetComponent<WingmanSpawner>() != null)
        {
            position.y = airshipElevation;
        }

        GameObject go = Instantiate(prefab, position, Quaternion.identity);
        go.name = go.name.Replace("(Clone)", string.Empty);
        Debug.Log("Site spawned: " + go.name + " at " + spot);
        go.transform.parent = sceneryRoot;
        occupied[(int)spot.x, (int)spot.z] = true;

        // The int overload excludes 5, so the turn is 0 to 4 steps of 60 degrees: 0, 60, 120, 180
        // or 240.
        HexRotation(go.transform, UnityEngine.Random.Range(0, 5));
        Destroyable d = go.GetComponent<Destroyable>();
        if (d == null)
        {
            d = go.GetComponentInChildren<Destroyable>();
        }

        if (d != null)
        {
            d.SetTeam(enemyTeam);
        }
        occupied[(int)spot.x, (int)spot.z] = true;

        return go;
    }

    /// <summary>
    /// For each site cell, grows extra buildings from buildingPrefabs around it and then spreads
    /// defenseCount defenses over the site cell and its new buildings together, all tested with the
    /// given fitness.
    /// </summary>
    void GrowSitesWithDefenses(List<Vector3> gridSpots, List<GameObject> buildingPrefabs, SiteGenerator.SpotFitness fitness)
    {
        for (int i = 0; i < gridSpots.Count; i++)
        {
            Vector3 spot = gridSpots[i];
            // Example: min 1 and max 1 give Random.Range 1 and no extra buildings; min 2 and max 5
            // give 1 to 3 extra.
            int extraBuildings = UnityEngine.Random.Range(minSiteSize, maxSiteSize) - 1;
            List<Vector3> siteSpots = new List<Vector3>() { spot };

            //grow the site with additional buildings
            if (buildingPrefabs.Count > 0 && extraBuildings > 0)
            {
                SpawnResult buildings = SurroundSpot(continentGenerator.grid, spot, buildingPrefabs, extraBuildings, fitness);
                siteSpots.AddRange(buildings.spots);
            }

            //then defend the whole site
            List<GameObject> defenses = new List<GameObject>(defensePrefabs);
            // Passes the whole site, so the defense budget is shared across the building cells
            // rather than repeated for each one.
            SurroundSite(continentGenerator.grid, siteSpots, defenses, defenseCount, fitness);
        }
    }

    /// <summary>
    /// Distributes numSecondaries objects over the cells in order: each cell gets the remaining
    /// budget and the spawned count is subtracted. Example: a budget of 3 where the first cell
    /// places 2 leaves 1 for the second cell. Does nothing for a budget of zero or less or an empty
    /// prefab list.
    /// </summary>
    void SurroundSite(float[,] grid, List<Vector3> gridSpots, List<GameObject> prefabs, int numSecondaries, SiteGenerator.SpotFitness fitness)
    {
        if (numSecondaries <= 0 || prefabs.Count == 0)
            return;

        int remaining = numSecondaries;
        for (int i = 0; i < gridSpots.Count; i++)
        {
            SpawnResult result = SurroundSpot(grid, gridSpots[i], prefabs, remaining, fitness);
            remaining -= result.objectsSpawned.Count;

            if (remaining < 0)
            {
                Debug.LogError("Spawned too many defenses when surrounding a site!");
            }

            // Stops at the first cell that uses up the budget, so later cells get nothing.
            if (remaining <= 0)
                return;
        }

        if (remaining > 0)
        {
            Debug.LogError("Couldn't spawn all requested defenses around a site, remaining: " + remaining.ToString());
        }
    }

    /// <summary>
    /// Tries to fill up to numSecondaries neighbours of gridSpot with prefabs, provided gridSpot
    /// itself passes the fitness test, walking the six offsets cyclically from a random start. Each
    /// iteration either advances i or lowers the budget, so the loop ends.
    /// </summary>
    SpawnResult SurroundSpot(float[,] grid, Vector3 gridSpot, List<GameObject> prefabs, int numSecondaries, SiteGenerator.SpotFitness fitness)
    {
        int x = (int)gridSpot.x;
        int y = (int)gridSpot.z;
        SpawnResult result = new SpawnResult();

        // When the centre fails the fitness test, nothing is spawned and the result is empty.
        if (fitness(x, y, grid))
        {
            // Capped at five, one fewer than the offsets: a request of 7 becomes 5 neighbours at
            // most.
            if (numSecondaries >= offsets.Length)
            {
                numSecondaries = offsets.Length - 1;
            }

            int offsetIndex = UnityEngine.Random.Range(0, offsets.Length);
            for (int i = 0; i < numSecondaries; i++)
            {
                int neighbourX = x + (int)offsets[offsetIndex].x;
                int neighbourY = y + (int)offsets[offsetIndex].y;

                Vector3 neighbour;
                // Neighbours outside the grid throw on indexing and are skipped. This does not
                // reduce the remaining count; the loop moves on to the next direction.
                try
                {
                    // The neighbour's y is its grid height, which SpawnAtGrid later scales by
                    // maxElevation.
                    neighbour = new Vector3(neighbourX, grid[neighbourX, neighbourY], neighbourY);
                }
                catch
                {
                    offsetIndex = (offsetIndex + 1) % offsets.Length;
                    continue;
                }

                if (fitness(Mathf.RoundToInt(neighbour.x), Mathf.RoundToInt(neighbour.z), grid) && !isOccupied(neighbour))
                {
                    GameObject prefab = prefabs[UnityEngine.Random.Range(0, prefabs.Count)];
                    // A list that begins with the first defense prefab is treated as a defense
                    // list, and the prefab then depends on land or sea rather than the random
                    // pick.
                    if (defensePrefabs.Length > 0 && prefabs[0] == defensePrefabs[0])
                    {
                        prefab = ChooseDefense(neighbour, grid);
                    }

                    GameObject go = SpawnAtGrid(neighbour, prefab, true);
                    result.objectsSpawned.Add(go);
                    result.spots.Add(neighbour);
                }
                else
                {
                    // A neighbour that fails the fitness test or is occupied lowers the budget
                    // instead of counting as a pass, so it costs one attempt. With five requested
                    // and two rejected, three attempts remain after those rejections.
                    numSecondaries--;
                    i--;
                }

                // Moves to the next direction after both a placement and a rejection, so the same
                // neighbour is not retried within one call.
                offsetIndex++;
                if (offsetIndex >= offsets.Length)
                {
                    offsetIndex = 0;
                }
            }
        }

        return result;
    }

    bool isOccupied(Vector3 spot)
    {
        return occupied[(int)spot.x, (int)spot.z];
    }

    public static bool isAnySpot(int x, int y, float[,] grid)
    {
        return true;
    }

    /// <summary>
    /// Accepts rows beyond the first tenth of the grid depth: with 50 rows, y must exceed 5; x is
    /// not checked.
    /// </summary>
    bool isAirbaseSpot(int x, int y, float[,] grid)
    {
        return y > grid.GetLength(1) * 0.1f;
    }

    /// <summary>
    /// Land is a height from 0.1 up to but not including 0.9; cells at 0.9 or above and cells off
    /// the grid fail.
    /// </summary>
    public static bool isValidLandSpot(int x, int y, float[,] grid)
    {
        if (!IsOnGrid(x, y, grid)) return false;

        float val = grid[x, y];
        return val >= 0.1f && val < 0.9f;
    }

    /// <summary>
    /// Trees use a lower ceiling than land, heights from 0.1 up to but not including 0.7, leaving
    /// the highest land bare.
    /// </summary>
    public static bool isValidTreeSpot(int x, int y, float[,] grid)
    {
        if (!IsOnGrid(x, y, grid)) return false;

        float val = grid[x, y];
        return val >= 0.1f && val < 0.7f;
    }

    /// <summary>
    /// Valid land from row 10 onward, which keeps command targets away from the first rows of the
    /// grid.
    /// </summary>
    public static bool isValidCommandSpot(int x, int y, float[,] grid)
    {
        float val = grid[x, y];
        return isValidLandSpot(x, y, grid) && y >= 10;
    }

    /// <summary>
    /// Deep sea cells from row 10 onward, used when the command prefab is a navy target.
    /// </summary>
    public static bool isValidSeaCommandSpot(int x, int y, float[,] grid)
    {
        float val = grid[x, y];
        return isDeepSeaSpot(x, y, grid) && y >= 10;
    }

    public static bool isValidSeaSpot(int x, int y, float[,] grid)
    {
        if (!IsOnGrid(x, y, grid)) return true; //very edge of the world, treat as sea due to hex offset issues

        float val = grid[x, y];
        return val < 0.01f;
    }

    /// <summary>
    /// Off-grid cells count as deep sea; on-grid cells must be lower than 0.01 and have no land
    /// neighbour according to isCoastSpot.
    /// </summary>
    public static bool isDeepSeaSpot(int x, int y, float[,] grid)
    {
        if (!IsOnGrid(x, y, grid)) return true; //very edge of the world, treat as sea due to hex offset issues

        float val = grid[x, y];
        bool isSea = val < 0.01f;

        return isSea && !isCoastSpot(x, y, grid);
    }

    /// <summary>
    /// True only for row 0 or negative rows; x and the grid are ignored.
    /// </summary>
    public static bool isPlayerStartSpot(int x, int y, float[,] grid)
    {
        return y <= 0;
    }

    /// <summary>
    /// A cell is coast when its height is below 0.01 and at least one of its six neighbours is
    /// above 0.01. Neighbours outside the array throw on indexing and are skipped, but the centre
    /// cell itself must be in bounds.
    /// </summary>
    public static bool isCoastSpot(int x, int y, float[,] grid)
    {
        float val = grid[x, y];
        bool isSea = val < 0.01f;

        if (isSea == false)
        {
            return false;
        }

        Vector2[] hexes = GetHexSpots(x, y);
        foreach (Vector2 hex in hexes)
        {
            float hexVal = 0f;
            try
            {
                hexVal = grid[(int)hex.x, (int)hex.y];
            }
            catch
            {
                continue;
            }

            if (hexVal > 0.01f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Row and column 0 are excluded along with anything past the array bounds, so (0, 5) is off
    /// the grid.
    /// </summary>
    public static bool IsOnGrid(int x, int y, float[,] grid)
    {
        return x > 0 && y > 0 && x < grid.GetLength(0) && y < grid.GetLength(1);
    }

    /// <summary>
    /// Returns the six neighbour cells in hexOffsets order; some may lie off the grid, so callers
    /// must guard their indexing.
    /// </summary>
    public static Vector2[] GetHexSpots(int x, int y)
    {
        Vector2[] adjacent = new Vector2[6];
        for (int i = 0; i < 6; ++i)
        {
            adjacent[i] = new Vector2(x, y) + SiteRenderer.hexOffsets[i];
        }

        return adjacent;
    }

    /// <summary>
    /// Rotates about the world up axis in 60-degree steps, one per hex side.
    /// </summary>
    private void HexRotation(Transform t, int numRotations)
    {
        t.Rotate(Vector3.up, 60f * numRotations);
    }

    /// <summary>
    /// Replaces the command prefabs with the mission target's prefab and takes the mission's target
    /// count. It keeps the description for SetupCommand, so it must run before the command spots
    /// are chosen.
    /// </summary>
    public void LoadMission(MissionDescription mission)
    {
        commandDescription = mission.GetTargetDescription();
        commandPrefabs = new GameObject[] { commandDescription.prefab };
        commandCenters = mission.targetCount;
    }
}
