/*
 * Builds the non-hex overworld terrain progressively around a focus point. A delayed startup takes
 * the continent grid, creates an empty terrain mesh object and allocates a discovered map. Each
 * frame, Update turns the focus into grid coordinates. When that cell changes and the square
 * window around it still holds undrawn land, Update starts a coroutine that places one chunk
 * prefab per undrawn land cell, coloured by biome. discovered is the shared state that keeps cells
 * from being drawn twice. When the overworld uses the hex grid, the component disables itself
 * instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OverworldRenderer : MonoBehaviour {
    public Overworld overworld;
    public Transform focus;

    public float[,] grid;
    public bool[,] discovered;
    public Dictionary<string, int> blockTypeColorMap;
    public Texture2D mapTexture;

    /// <summary>
    /// Used as a rate: drawGrid waits 1/chunksPerFrame seconds after each chunk, so 60 gives at
    /// most about sixty chunks per second.
    /// </summary>
    public float chunksPerFrame = 60;

    //how much terrain to build
    public int focusRadius = 32;

    private bool heightmapLoaded = false;
    private Vector2 worldSize;
    private Transform terrain;
    private Mesh terrainMesh;

    private int[] bounds;
    private Vector3 currentPos = Vector3.zero;
    private float focusRadiusToCameraDistanceRatio = 2;

    private Vector2 currentSector;
    private Vector2 sectorSize = new Vector2(64, 64);


    void Start() {
        bounds = new int[4];
        StartCoroutine("StartUp");
    }

    IEnumerator StartUp() {
        // The first yield returns control to Start; the rest of the setup runs in a later frame,
        // after the current frame's Start calls.
        yield return new WaitForSeconds(0.001f);

        if (overworld == null) {
            overworld = GameObject.FindObjectOfType<Overworld>();
        }

        // Hex-grid worlds are drawn elsewhere, so this renderer stops before allocating anything
        // and Update never sees heightmapLoaded set.
        if (overworld.UseHexGrid) {
            this.enabled = false;
            yield break;
        }

        // Array assignment shares the generator's grid by reference rather than copying it.
        grid = overworld.continentGen.grid;

        terrainMesh = new Mesh();
        terrainMesh.MarkDynamic();
        terrainMesh.name = "OverworldRenderer_TerrainMesh";
        GameObject tmp = new GameObject("Terrain");
        terrain = tmp.transform;
        terrain.gameObject.isStatic = true;
        MeshFilter mesher = terrain.gameObject.AddComponent<MeshFilter>();
        mesher.sharedMesh = terrainMesh;
        MeshRenderer render = terrain.gameObject.AddComponent<MeshRenderer>();
        render.material = overworld.chunkMaterial;
        MeshCollider collider = terrain.gameObject.AddComponent<MeshCollider>();
        collider.sharedMesh = terrainMesh;

        mapTexture = Utils.DrawGridOnTexture( grid );
        worldSize = new Vector2(grid.GetLength(0), grid.GetLength(1));

        discovered = new bool[grid.GetLength(0), grid.GetLength(1)];
        for (int x = 0; x < discovered.GetLength(0); x++) {
            for (int y = 0; y < discovered.GetLength(1); y++) {
                discovered[x, y] = false;
            }
        }

        // Update returns early until this is set, so grid and discovered exist before any window
        // is checked.
        heightmapLoaded = true;
    }

    void Update() {
        if (!heightmapLoaded) return;

        Vector3 pos = transform.position;
        if (focus != null) {
            pos = focus.position;
        }

        //transform to the scenery's local position, where the grid lies
        Vector3 pos2 = overworld.scenery.InverseTransformPoint(pos);
        // Flooring means the window is recomputed only when the focus crosses a whole unit.
        pos2.x = Mathf.Floor(pos2.x);
        pos2.y = 0;
        pos2.z = Mathf.Floor(pos2.z);

        if (pos2 != currentPos) {
            // Integer division of the floored local coordinate by the chunk size gives the centre
            // cell; for example, local x 37 with chunkSize.x 4 gives cell 9.
            bounds[0] = (int)pos2.x / (int)overworld.chunkSize.x;
            bounds[1] = (int)pos2.z / (int)overworld.chunkSize.y;
            bounds[2] = focusRadius;
            bounds[3] = focusRadius;

            if (NeedToDraw(bounds)) {
                // Several drawGrid coroutines can run at the same time; the discovered flags they
                // share keep each cell to a single chunk.
                StartCoroutine("drawGrid", bounds);
            }

            this.currentPos = pos2;
        }

    }

    /// <summary>
    /// Scans the same window as drawGrid and returns true at the first cell that is inside the
    /// grid, undiscovered and above 0.01. Update therefore starts no coroutine when everything
    /// nearby is already drawn or is sea.
    /// </summary>
    public bool NeedToDraw(int[] args) {
        if (grid == null) return false;

        int centerx = args[0];
        int centery = args[1];
        int sizex = args[2];
        int sizey = args[3];

        int gridWidth = grid.GetLength(0);
        int gridHeight = grid.GetLength(1);

        // With a size of 32 centred on row 10, this visits rows -6 through 25; indices outside the
        // grid are skipped.
        for (int y = centery - sizey / 2; y < centery + sizey / 2; y++) {
            for (int x = centerx - sizex / 2; x < centerx + sizex / 2; x++) {
                //check neighbors to see if some are missing
                if (x < 0 || y < 0 || x >= gridWidth || y >= gridHeight)
                    continue;

                if ( !discovered[x,y] && grid[x,y] > 0.01f) {
                    return true;
                }

            }
        }

        return false;
    }


    //add terrain around the central grid
    IEnumerator drawGrid(int[] args) {
        if (grid == null) yield return null;

        int centerx = args[0];
        int centery = args[1];
        int sizex = args[2];
        int sizey = args[3];

        int gridWidth = grid.GetLength(0);
        int gridHeight = grid.GetLength(1);

        List<GameObject> chunksCreated = new List<GameObject>();

        //generate portion of the grid
        for (int y = centery - sizey / 2; y < centery + sizey / 2; y++) {
            for (int x = centerx - sizex / 2; x < centerx + sizex / 2; x++) {
                //check neighbors to see if some are missing
                if (x < 0 || y < 0 || x >= gridWidth || y >= gridHeight)
                    continue;

                if (!discovered[x, y] && grid[x, y] > 0.01f) {
                    // Marked before the first yield, so a coroutine that reaches this cell later
                    // skips it.
                    discovered[x, y] = true;
                    
                    // Grid values from 0 to 1 map to heights from 1 up to maxElevation; for
                    // example, 0.5 with maxElevation 10 gives 5.5.
                    float realElevation = Mathf.Lerp(1, overworld.maxElevation, grid[x, y]);
                    // The grid's y index goes into z because HexToWorldPosition reads x and z.
                    Vector3 pos = overworld.HexToWorldPosition(new Vector3(x, realElevation, y));
                    GameObject chunk = Instantiate(overworld.chunkPrefab, Vector3.zero, Quaternion.identity);

                    chunk.name = string.Format("({0},{1})",x,y);
                    chunk.transform.parent = overworld.scenery;
                    chunk.transform.localPosition = pos;
                    // The integer overload of Random.Range excludes its maximum, so the turn is 0,
                    // 60, 120, 180 or 240 degrees.
                    chunk.transform.Rotate(0, UnityEngine.Random.Range(0, 5) * 60, 0);
                    chunk.isStatic = true;

                    string blockType = "grass";

                    blockType = overworld.GetBiomeAt(x, y);

                    for(int g = 0; g < chunk.transform.childCount; ++g){
                        Transform child = chunk.transform.GetChild(g);
                        // Every child of the chunk receives the palette index of the cell's biome,
                        // taken from the overworld map.
                        PaletteTexture.Instance.SetUVsToColor( child.gameObject, overworld.GetBiomeColorIndex(blockType) );

                        //fix base material after they may have been changed
						if (overworld.chunkMaterial != null) {
							Renderer rend = child.GetComponent<Renderer>();
							if (rend != null) {
								rend.sharedMaterial = overworld.chunkMaterial;
							}
						}
                    }

                    //hack to keep framerate at a mininum
                    yield return new WaitForSeconds( 1f/chunksPerFrame );
                }

            }
        }
    }

    //combine all the hex pieces into one big mesh
    void AddMeshesToTerrain(MeshFilter[] meshfilters) {
        CombineInstance[] combine = new CombineInstance[meshfilters.Length + 1];

        for (int i = 0; i < meshfilters.Length; i++) {
            combine[i].mesh = meshfilters[i].sharedMesh;
            combine[i].transform = meshfilters[i].transform.localToWorldMatrix;
            // Source objects are deactivated once their mesh is listed, so they do not render on
            // top of the combined mesh.
            meshfilters[i].gameObject.SetActive(false);
        }

        //add old mesh too
        combine[meshfilters.Length].mesh = terrainMesh;
        combine[meshfilters.Length].transform = terrain.localToWorldMatrix;

        // The combination is built in a copy; the old mesh is then destroyed and both the filter
        // and the collider are pointed at the new one.
        Mesh newMesh = Instantiate(terrainMesh);
        newMesh.CombineMeshes(combine);
        DestroyImmediate(terrainMesh);
        terrainMesh = newMesh;

        terrain.GetComponent<MeshFilter>().sharedMesh = terrainMesh;
        terrain.GetComponent<MeshCollider>().sharedMesh = terrainMesh;
    }

    //find edges against higher neighbors and slope those edges
    void AdjustSlopes(Transform chunk, float[,] grid, int x, int y) {

        float elevation = 0f;
        float currentHeight = grid[x, y];
        int c = 1;
        for (int i = 0; i < Overworld.hexOffsets.Length; i++) {
            Vector2 offset = Overworld.hexOffsets[i];
            float neighborHeight = grid[x + (int)offset.x, y + (int)offset.y];

            //if theres a cliff
            if (neighborHeight < currentHeight - elevation) {
                //set the sloped mesh
                Transform hexSlope = chunk.Find("hex_piece_"+c);
                hexSlope.GetComponent<MeshFilter>().sharedMesh = overworld.slopedMesh;
                hexSlope.GetComponent<MeshCollider>().sharedMesh = overworld.slopedMesh;
            }
            c++;
        }
    }

    /// <summary>
    /// Floors the hex coordinates over 64x64 sectors, so cells 0 to 63 fall in sector 0 and cell -1
    /// falls in sector -1.
    /// </summary>
    Vector2 GetCurrentSectorPosition() {
        Vector2 globalPos = overworld.WorldToHexPosition(transform.position);

        int x = Mathf.FloorToInt(globalPos.x / sectorSize.x);
        int y = Mathf.FloorToInt(globalPos.y / sectorSize.y);

        return new Vector2(x, y);
    }

}
