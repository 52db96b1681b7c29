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
	/// Picks up to count spots spread at least spacing apart (in cells, over x and z): first the one
	/// farthest from the origin, then each time the one farthest from the origin and the spots
	/// already picked, so the picks spread evenly away from the start.
	/// </summary>
	public List<Vector3> ChooseRegularSpots(List<Vector3> spots, int count, float spacing, Vector3 origin = default(Vector3)) {
		List<Vector3> chosen = new List<Vector3>();
		List<Vector3> left = new List<Vector3>(spots);
		while (chosen.Count < count && left.Count > 0) {
			int best = -1;
			float bestDistance = -1f;
			for (int i = 0; i < left.Count; i++) {
				float nearestChosen = float.MaxValue;
				foreach (Vector3 c in chosen) {
					nearestChosen = Mathf.Min(nearestChosen, Flat(left[i], c));
				}
				if (nearestChosen < spacing) {
					continue;
				}
				float distance = Mathf.Min(nearestChosen, Flat(left[i], origin));
				if (distance > bestDistance) {
					bestDistance = distance;
					best = i;
				}
			}
			if (best < 0) {
				break;
			}
			chosen.Add(left[best]);
			left.RemoveAt(best);
		}
		return chosen;
	}

	static float Flat(Vector3 a, Vector3 b) {
		return Vector2.Distance(new Vector2(a.x, a.z), new Vector2(b.x, b.z));
	}
}
