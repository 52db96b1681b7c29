using System.IO;
using SerializedData;
using UnityEngine;

/// <summary>
/// The island's continent: height, temperature and moisture grids of normalised values, [x, y] by cell.
/// A world is either generated from a new seed or loaded from a world folder (world.json and the
/// three grey maps named in WorldData).
/// </summary>
public class SkyRogueContinentGenerator : MonoBehaviour {
	public int width;
	public int height;
	public bool generateNew = true;
	/// <summary>
	/// The world folder (or its world.json) to load when generateNew is false.
	/// </summary>
	public string worldfile;
	public WorldData data = new WorldData();

	public float[,] grid;
	public float[,] temperatureGrid;
	public float[,] moistureGrid;

	/// <summary>
	/// Builds the grids here unless someone (CustomMissionSetup) already called Init.
	/// </summary>
	void Start() {
		if (grid == null) Init();
	}

	public void Init() {
		if (generateNew) {
			Generate();
		}
		else {
			Load(worldfile);
		}
	}

	/// <summary>
	/// The generation rules belong to the island generator.
	/// </summary>
	void Generate() {
		throw new System.NotImplementedException();
	}

	void Load(string path) {
		string dir = Path.GetDirectoryName(path);
		string json = Path.Combine(dir, "world.json");
		data = File.Exists(json) ? TinyJSON.JSON.Load(File.ReadAllText(json)).Make<WorldData>() : new WorldData();
		grid = LoadGrid(Path.Combine(dir, WorldData.heightMapFilename));
		temperatureGrid = LoadGrid(Path.Combine(dir, WorldData.temperatureMapFilename));
		moistureGrid = LoadGrid(Path.Combine(dir, WorldData.moistureMapFilename));
		width = grid.GetLength(0);
		height = grid.GetLength(1);
	}

	/// <summary>
	/// Writes world.json at the path (inside the save folder) and the three maps beside it.
	/// </summary>
	public void SaveToFile(string path) {
		BaseData.SaveTextToFile(BaseData.GetSavePath() + path, TinyJSON.JSON.Dump(data));
		string dir = Path.GetDirectoryName(path) + "/";
		BaseData.SaveTextureToFile(GridToTexture(grid), dir + WorldData.heightMapFilename);
		BaseData.SaveTextureToFile(GridToTexture(temperatureGrid), dir + WorldData.temperatureMapFilename);
		BaseData.SaveTextureToFile(GridToTexture(moistureGrid), dir + WorldData.moistureMapFilename);
	}

	static float[,] LoadGrid(string file) {
		Texture2D tex = new Texture2D(2, 2);
		tex.LoadImage(File.ReadAllBytes(file));
		float[,] g = new float[tex.width, tex.height];
		for (int x = 0; x < tex.width; x++) {
			for (int y = 0; y < tex.height; y++) {
				g[x, y] = tex.GetPixel(x, y).r;
			}
		}
		return g;
	}

	/// <summary>
	/// Each value becomes a grey level, as RMDTexture draws heights.
	/// </summary>
	static Texture2D GridToTexture(float[,] g) {
		Texture2D tex = new Texture2D(g.GetLength(0), g.GetLength(1));
		for (int x = 0; x < g.GetLength(0); x++) {
			for (int y = 0; y < g.GetLength(1); y++) {
				float v = g[x, y];
				tex.SetPixel(x, y, new Color(v, v, v, 1));
			}
		}
		return tex;
	}
}
