/*
 * Holds the overworld map parameters and the conversions between grid cells and world positions.
 * Awake builds a map from biome name to palette index, which the renderer uses to colour chunks.
 * Start derives a bounds box from the continent generator's dimensions. GetBiomeAt reads the
 * generator's elevation, temperature and moisture grids and classifies them through GetBiome. The
 * static hex helpers let other classes place cells without an instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Overworld : MonoBehaviour {
    public SkyRogueContinentGenerator continentGen;
    public DayNightCycle daynight;
    public HexGrid hexGrid;

    public Transform scenery;
    public bool[,] discovered;

    public Vector2 chunkSize = Vector2.one;
    public float maxElevation = 10;


    public GameObject chunkPrefab;
    public Material chunkMaterial;
    public Mesh slopedMesh;
    public float seaLevel;

    private Vector3 currentPos = Vector3.zero;
    private float focusRadiusToCameraDistanceRatio = 2;

    public Dictionary<string, int> blockTypeColorMap;
    private bool heightmapLoaded = false;
    private Vector2 worldSize;
    public Bounds terrainBounds;

    /// <summary>
    /// True only when a HexGrid is assigned and its GameObject is active; OverworldRenderer
    /// disables itself in that case.
    /// </summary>
    public bool UseHexGrid {
        get {
            return hexGrid != null && hexGrid.gameObject.activeSelf;
        }
    }

    void Awake() {
        // The array order fixes each biome's index: grass is 0 and ocean is 11. Reordering it
        // changes which palette colour every biome receives.
        string[] biomeKeys = new string[]{ "grass", "forest", "jungle", "desert", "mountain", "snow", "shrubland", "savannah", "tundra", "taiga", "swamp", "ocean" };

        blockTypeColorMap = new Dictionary<string, int>();

        int cindex = 0;
        foreach (string key in biomeKeys) {
            blockTypeColorMap[key] = cindex;
            cindex++;
        }
    }

    //bounds for terrain of this continent
	void Start () {
        float continentWidth = continentGen.width * chunkSize.x;
        float continentHeight = continentGen.height * chunkSize.y;

        //size of a bounds around the whole continent
        float boundSize = 3000f;
        //the center of the bounds
        Vector3 boundsCenter = new Vector3(continentWidth * 0.75f, 0, continentHeight * 0.75f);

        // The box is twice the continent's footprint in x and z, centred at three quarters of each
        // extent, so it spans from -0.25 to 1.75 of the width. Example: a 100x80 grid with unit
        // chunks gives centre (75, 0, 60) and size 200x3000x160.
        terrainBounds = new Bounds(boundsCenter, new Vector3(continentWidth * 2, boundSize, continentHeight * 2));
	}

    void OnDrawGizmos() {
        Gizmos.color = Color.magenta;

        Gizmos.DrawWireCube(terrainBounds.center, terrainBounds.size);
    }

    void Update() {
        if (Application.isEditor && Input.GetKeyDown(KeyCode.F1)) {
            //save a new file
            string filename = "/world_"+UnityEngine.Random.seed+"/world.json";
            continentGen.SaveToFile(filename);
        }
    }

    public int GetBiomeColorIndex(string blockType) {
        // Throws KeyNotFoundException for a name missing from the Awake map; every name GetBiome
        // can return is in that map.
        return blockTypeColorMap[blockType];
    }

    public string GetBiomeAt(int x, int y) {
        float elevation = 0;
        float temperature = 0;
        float moisture = 0;

        //when created by continent generator
        elevation = continentGen.grid[x,y];
        temperature = continentGen.temperatureGrid[x,y];
        moisture = continentGen.moistureGrid[x, y];

        return GetBiome(elevation, temperature, moisture);
    }

    /// <summary>
    /// Ocean and mountain/snow return early. Otherwise the temperature blocks run in sequence, and
    /// each one that matches overwrites the key. Example: elevation 0.5, temperature 0.6, moisture
    /// 0.4 becomes shrubland in the 0.25 block, then grass in the 0.5 block.
    /// </summary>
    public static string GetBiome(float elevation, float temperature, float moisture) {
        string key = "grass";

        //ocean
        if (elevation <= 0) {
            return "ocean";
        }

        //mountain
        if (elevation >= 0.8f) {
            key = "mountain";
            //snow? especially if temperature is low
            if (temperature < 0.25f) {
                key = "snow";
            }
            return key;
        }

        //tundra
        //taiga
        if (temperature < 0.25f) {
            if (moisture > 0.5f) key = "taiga"; //trees
            if (moisture <= 0.5f) key = "tundra";
        }

        //tundra
        //taiga
        //shrubland
        if (temperature >= 0.25f) {
            if (moisture < 0.3f) key = "tundra"; //barren
            if (moisture >= 0.3f) key = "shrubland"; //shrub dryness
            if (moisture > 0.6f) key = "taiga";
        }

        //savanah
        //jungle
        //forest
        //grass
        if (temperature >= 0.5f) {
            if (moisture < 0.25f) key = "savannah"; //warm, dry
            if (moisture >= 0.25f) key = "grass"; //warm, more moisture
            if (moisture > 0.5f) key = "forest";
            if (moisture > 0.75f)  key = "swamp";
        }

        return key;
    }

    //default use Overworld::chunkSize as the scaling proportions
    public Vector3 HexToWorldPosition(Vector3 input) {
        return Overworld.HexToWorldPosition(input, this.chunkSize);
    }

    public Vector2 WorldToHexPosition(Vector3 input) {
        return Overworld.WorldToHexPosition(input, this.chunkSize);
    }

    /// <summary>
    /// Rounds x and z to integer cells and lays rows 15 units apart and columns about 17.32 apart,
    /// then scales both by padding; y passes through unscaled. y * 0.5f - y / 2 mixes float and
    /// integer division: it is 0.5 on odd rows and 0 on even rows, so odd rows shift half a column.
    /// Example: cell (3, h, 2) with chunkSize.y 1 gives x = 3 * 17.320507 * 0.06666 ≈ 3.46 and z =
    /// 30 * 0.06666 ≈ 2.0.
    /// </summary>
    public static Vector3 HexToWorldPosition(Vector3 input, Vector2 chunkSize) {
        //add some padding between chunks, otherwise they flicker/Z-fight
        float padding = chunkSize.y * 0.6666f * 0.1f;

        int x = Mathf.RoundToInt(input.x), y = Mathf.RoundToInt(input.z);

        Vector3 outp;
        outp.x = (x + y * 0.5f - y / 2) * 17.320507f;
        outp.y = input.y;
        outp.z = y * 15f;
        outp.x *= (padding);
        outp.z *= (padding);

        return outp;
    }

    /// <summary>
    /// Divides x and z by chunkSize and rounds each to the nearest cell; for example, (7.4, 0, 2.6)
    /// with unit chunks gives (7, 3).
    /// </summary>
    public static Vector2 WorldToHexPosition(Vector3 input, Vector2 chunkSize) {
        Vector2 pos = new Vector2(Mathf.Round(input.x / chunkSize.x), Mathf.Round(input.z / chunkSize.y));

        return pos;
    }


    //offsets applied to jump to neighbors, in x,z arrangement
    //starting at bottom and moving clockwise
    public static readonly Vector2[] hexOffsets = new Vector2[] { 
        new Vector2(0,1), 
        new Vector2(1,0), 
        new Vector2(0,-1), 
        new Vector2(-1,-1), 
        new Vector2(-1,0), 
        new Vector2(-1,1) 
    };
}
