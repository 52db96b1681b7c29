using UnityEngine;

public class RMDTexture : MonoBehaviour {
	private float mapSize = 64f;
	private float height = 1;
	// 5 iterations give 4^5 quads of 4 points: 4096, one a pixel.
	private int mapIterations = 5;

    // Use this for initialization
    void Start() {
		// Builds a 64-unit map with 5 splits instead of the constructor's 6, so the point count
		// matches a 64x64 texture. It writes each point's height as a grey pixel, in the order the
		// points come back, and puts the texture on this object's renderer.
		RMDMap map = new RMDMap(mapSize, height, false);
		map.totalIterations = mapIterations;
		Vector3[] list = map.generateMap();

		Color[] pixels = new Color[list.Length];
		for (int i = 0; i < list.Length; i++) {
			float x = list[i].y; //pixel value
			pixels[i] = new Color(x, x, x, 1);
		}

		Texture2D tex = new Texture2D((int)mapSize, (int)mapSize);
		// SetPixels needs exactly width times height colours; 4096 points fill the 64x64 texture.
		tex.SetPixels(pixels);
		tex.Apply();
		// Renderer.material makes a per-object copy of the material, so other objects using the
		// original are unaffected.
		GetComponent<Renderer>().material.mainTexture = tex;
		Debug.Log("RMDTexture: " + list.Length + " points on a " + tex.width + " x " + tex.height + " texture");
    }
}
