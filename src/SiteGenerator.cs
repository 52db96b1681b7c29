using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds spots on the continent grid for SiteRenderer. A spot is (x, height, y): the cell in x and z,
/// its normalised height in y.
/// </summary>
public class SiteGenerator : MonoBehaviour {
	public delegate bool SpotFitness(int x, int y, float[,] grid);

	/// <summary>
	/// Every free cell that passes the fitness test, row by row.
	/// </summary>
	public List<Vector3> generateValidSpots(float[,] grid, bool[,] occupied, SpotFitness fitness) {
		List<Vector3> spots = new List<Vector3>();
		for (int y = 0; y < grid.GetLength(1); y++) {
			for (int x = 0; x < grid.GetLength(0); x++) {
				if (!occupied[x, y] && fitness(x, y, grid)) {
					spots.Add(new Vector3(x, grid[x, y], y));
				}
			}
		}
		return spots;
	}

	/// <summary>
	/// Picks up to count spots spread at least spacing apart; how the origin ranks them is the island generator's.
	/// </summary>
	public List<Vector3> ChooseRegularSpots(List<Vector3> spots, int count, float spacing, Vector3 origin = default(Vector3)) {
		throw new System.NotImplementedException();
	}
}
