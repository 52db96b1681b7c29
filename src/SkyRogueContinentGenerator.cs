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
	/// <summary>
	/// The biome's climate: mean temperature and moisture of the land (0 cold/dry, 1 hot/wet).
	/// </summary>
	public float temperature = 0.5f;
	public float moisture = 0.5f;
	/// <summary>
	/// Heights under this are sea (0); the rest is rescaled to 0..1.
	/// </summary>
	public float seaLevel = 0.35f;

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
	/// Rolls the grids from data.seed, which is the current mission's seed when there is a mission:
	/// midpoint-displacement heights lifted in the middle and sunk at the edges (an island in the
	/// sea), then temperature falling and moisture varying around the biome's climate.
	/// </summary>
	void Generate() {
		PlayerProgress progress = GameSettings.Instance.PlayerDatas[0];
		if (progress != null && progress.currentMission != null) {
			data.seed = progress.currentMission.seed;
		}
		Random.seed = data.seed;
		grid = Noise();
		float[,] heat = Noise();
		float[,] wet = Noise();
		temperatureGrid = new float[width, height];
		moistureGrid = new float[width, height];
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				float dx = (x - (width - 1) * 0.5f) / (width * 0.5f);
				float dy = (y - (height - 1) * 0.5f) / (height * 0.5f);
				float h = grid[x, y] * 0.6f + (1f - Mathf.Sqrt(dx * dx + dy * dy)) * 0.7f;
				grid[x, y] = h < seaLevel ? 0f : Mathf.Clamp01((h - seaLevel) / (1f - seaLevel));
				temperatureGrid[x, y] = Mathf.Clamp01(temperature + (heat[x, y] - 0.5f) * 0.3f - grid[x, y] * 0.3f);
				moistureGrid[x, y] = Mathf.Clamp01(moisture + (wet[x, y] - 0.5f) * 0.4f);
			}
		}
		Debug.Log("Continent generated: seed " + data.seed + ", " + width + "x" + height);
	}

	/// <summary>
	/// A width x height field of 0..1 from RMDMap, read at the cells its points fall on.
	/// </summary>
	float[,] Noise() {
		int size = Mathf.NextPowerOfTwo(Mathf.Max(width, height, 2));
		float[,] field = new float[width, height];
		float min = float.MaxValue, max = float.MinValue;
		foreach (Vector3 p in new RMDMap(size, 1f / size, false).generateMap()) {
			int x = (int)p.x, y = (int)p.z;
			if (x < width && y < height) {
				field[x, y] = p.y;
				min = Mathf.Min(min, p.y);
				max = Mathf.Max(max, p.y);
			}
		}
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				field[x, y] = max > min ? (field[x, y] - min) / (max - min) : 0f;
			}
		}
		return field;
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
		Debug.Log("Continent loaded: " + dir + ", seed " + data.seed + ", " + width + "x" + height);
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
