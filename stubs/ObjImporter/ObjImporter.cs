// Stand-in for the ObjImporter utility: reads the v/vt/vn/f lines of a Wavefront OBJ file into a Mesh, fanning polygons into triangles.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class ObjImporter {
	public Mesh ImportFile(string filePath) {
		List<Vector3> v = new List<Vector3>(), vn = new List<Vector3>();
		List<Vector2> vt = new List<Vector2>();
		List<Vector3> verts = new List<Vector3>(), norms = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> tris = new List<int>();
		Dictionary<string, int> corners = new Dictionary<string, int>();
		foreach (string raw in File.ReadLines(filePath)) {
			string[] p = raw.Trim().Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
			if (p.Length == 0) continue;
			switch (p[0]) {
				case "v": v.Add(new Vector3(F(p[1]), F(p[2]), F(p[3]))); break;
				case "vn": vn.Add(new Vector3(F(p[1]), F(p[2]), F(p[3]))); break;
				case "vt": vt.Add(new Vector2(F(p[1]), p.Length > 2 ? F(p[2]) : 0f)); break;
				case "f":
					int[] face = new int[p.Length - 1];
					for (int i = 1; i < p.Length; i++) {
						string[] idx = p[i].Split('/');
						int a = Index(idx[0], v.Count), b = idx.Length > 1 ? Index(idx[1], vt.Count) : -1, c = idx.Length > 2 ? Index(idx[2], vn.Count) : -1;
						// Each distinct v/vt/vn corner becomes one mesh vertex.
						string key = a + "/" + b + "/" + c;
						if (!corners.TryGetValue(key, out face[i - 1])) {
							face[i - 1] = corners[key] = verts.Count;
							verts.Add(v[a]);
							uvs.Add(b >= 0 ? vt[b] : Vector2.zero);
							norms.Add(c >= 0 ? vn[c] : Vector3.zero);
						}
					}
					for (int i = 2; i < face.Length; i++) tris.AddRange(new[] { face[0], face[i - 1], face[i] });
					break;
			}
		}
		Mesh mesh = new Mesh();
		mesh.vertices = verts.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.normals = norms.ToArray();
		mesh.triangles = tris.ToArray();
		if (vn.Count == 0) mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		return mesh;
	}

	static float F(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>OBJ indices count from 1; negative ones count back from the last element read.</summary>
	static int Index(string s, int count) {
		if (s == "") return -1;
		int i = int.Parse(s, CultureInfo.InvariantCulture);
		return i < 0 ? count + i : i - 1;
	}
}
