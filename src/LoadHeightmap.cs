/*
 * Fills this object's terrain with small random noise at Start, replacing any existing heights.
 */
using UnityEngine;

public class LoadHeightmap : MonoBehaviour {

	// Use this for initialization
	void Start () {
		TerrainData terrainData = GetComponent<Terrain>().terrainData;
		float[,] heights = new float[terrainData.heightmapWidth, terrainData.heightmapHeight];
		for(int i = 0; i < terrainData.heightmapWidth; i++) {
			for(int j = 0; j < terrainData.heightmapHeight; j++) {
				// Random.value is in [0, 1], so each height is at most 1% of the terrain's height
				// range.
				heights[i, j] = Random.value * 0.01f;
			}
		}
		terrainData.SetHeights(0, 0, heights);
		Debug.Log("LoadHeightmap: " + terrainData.heightmapWidth + " x " + terrainData.heightmapHeight + " heights of noise");
	}
}
