// Stand-in for UnityEngine.Terrain and TerrainData: a heightmap of normalized heights, nothing is drawn.
namespace UnityEngine {
	public class TerrainData : Object {
		float[,] heights = new float[33, 33];

		public int heightmapWidth { get { return heights.GetLength(1); } }
		public int heightmapHeight { get { return heights.GetLength(0); } }

		/// <summary>Writes heights (indexed [y, x], clamped to 0..1) with their corner at (xBase, yBase).</summary>
		public void SetHeights(int xBase, int yBase, float[,] values) {
			int rows = values.GetLength(0), cols = values.GetLength(1);
			if (xBase < 0 || yBase < 0 || xBase + cols > heightmapWidth || yBase + rows > heightmapHeight)
				throw new System.ArgumentException("X or Y base out of bounds. Setting up to " + (xBase + cols) + "x" + (yBase + rows) + " while map size is " + heightmapWidth + "x" + heightmapHeight);
			for (int y = 0; y < rows; y++)
				for (int x = 0; x < cols; x++) heights[yBase + y, xBase + x] = Mathf.Clamp01(values[y, x]);
		}
	}

	public class Terrain : Behaviour {
		public TerrainData terrainData { get; set; }
	}
}
