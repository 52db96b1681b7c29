/*
 * Builds a map of the continent grid as prefab tiles under this object, one grid row per coroutine
 * step, and lets the player drag the map's parent with the left mouse button. Each tile is tinted
 * with the overworld's colour for the biome at its cell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Minimap : MonoBehaviour
{
    public SkyRogueContinentGenerator continent;
    public Overworld overworld;
    public Transform playerIcon;    
    public GameObject chunkPrefab;

    public float mapScale;
    private Vector3 lastmouse = Vector3.zero;

    Vector3 originalPos;
    Vector3 originalScale;
    void Start()
    {
        // Arguments are start x, start y, width and height in grid cells; here the whole
        // continent.
        StartCoroutine("drawGrid", new int[] { 0, 0, continent.width, continent.height });
    }

    void Update()
    {
        Transform mapTran = transform.parent;
        float zoomSpeed = 0f;
        mapTran.localScale += Vector3.one * zoomSpeed * Time.deltaTime;
        if (Input.GetMouseButton(0))
        {
            // lastmouse is updated every frame, so the delta is the mouse movement since the
            // previous frame, scaled by 0.1 and deltaTime.
            Vector3 mousedelta = Input.mousePosition - lastmouse;
            mapTran.Translate(mousedelta * 0.1f * Time.deltaTime);
        }
        lastmouse = Input.mousePosition;
    }

    IEnumerator drawGrid(int[] args)
    {
        // Waits one frame if the grid isn't built yet, then carries on.
        if (continent.grid == null) {
            yield return null;
        }
        int startx = args[0];
        int starty = args[1];
        int sizex = args[2];
        int sizey = args[3];

        for (int y = starty; y < (starty + sizey); y++)
        {
            for (int x = startx; x < (startx + sizex); x++)
            {
                if (x < 0 || y < 0 || x >= continent.grid.GetLength(0) || y >= continent.grid.GetLength(1))
                {
                    continue;
                }

                if (continent.grid[x, y] > 0.05f)
                {
                    Vector3 pos = new Vector3(x * mapScale * overworld.chunkSize.x, y * mapScale * overworld.chunkSize.y, 0);

                    // Even rows are shifted right by half a chunk: with mapScale 0.1 and
                    // chunkSize.x 10, cell (3,2) lands at x 3.5 instead of 3.
                    if (y % 2 == 0)
                    {
                        pos.x += mapScale * overworld.chunkSize.x / 2f;
                    }

                    GameObject cell = Instantiate(chunkPrefab, Vector3.zero, Quaternion.identity);
                    cell.name = string.Format("({0},{1})", x, y);
                    cell.layer = LayerMask.NameToLayer("GUI");
                    cell.transform.parent = this.transform;
                    cell.transform.localPosition = pos;
                    cell.transform.localScale = Vector3.one * mapScale;
                    cell.transform.Rotate(90, 0, 0);

                    string biome = overworld.GetBiomeAt(x, y);

                    PaletteTexture.Instance.SetUVsToColor(cell, overworld.blockTypeColorMap[biome]);
                }
            }
            // One row per step, spreading tile creation over frames.
            yield return new WaitForSeconds(1f / 60f);
        }
    }
}
