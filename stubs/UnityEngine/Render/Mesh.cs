// Stand-in for UnityEngine.Mesh, MeshFilter, CombineInstance and BoneWeight: mesh data in arrays, no GPU side.
using System;

namespace UnityEngine {
	public sealed class Mesh : Object {
		// Arrays are replaced, never written in place, so a field-copied clone shares nothing mutable.
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector4[] m_Tangents = new Vector4[0];
		Vector2[] m_Uv = new Vector2[0], m_Uv2 = new Vector2[0];
		BoneWeight[] m_BoneWeights = new BoneWeight[0];
		Matrix4x4[] m_Bindposes = new Matrix4x4[0];
		int[][] m_SubMeshes = { new int[0] };
		internal Component owner;

		public Bounds bounds { get; set; }
		public int vertexCount { get { return m_Vertices.Length; } }
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
		public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
		public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = Copy(value); } }
		public BoneWeight[] boneWeights { get { return (BoneWeight[])m_BoneWeights.Clone(); } set { m_BoneWeights = Copy(value); } }
		public Matrix4x4[] bindposes { get { return (Matrix4x4[])m_Bindposes.Clone(); } set { m_Bindposes = Copy(value); } }

		/// <summary>All sub-meshes' triangles in order; setting it leaves one sub-mesh.</summary>
		public int[] triangles {
			get {
				int n = 0, at = 0;
				foreach (int[] s in m_SubMeshes) n += s.Length;
				int[] all = new int[n];
				foreach (int[] s in m_SubMeshes) { s.CopyTo(all, at); at += s.Length; }
				return all;
			}
			set {
				if (!CheckIndices(value)) return;
				m_SubMeshes = new[] { Copy(value) };
				RecalculateBounds();
			}
		}

		public int subMeshCount {
			get { return m_SubMeshes.Length; }
			set {
				int[][] s = new int[Math.Max(value, 0)][];
				for (int i = 0; i < s.Length; i++) s[i] = i < m_SubMeshes.Length ? m_SubMeshes[i] : new int[0];
				m_SubMeshes = s;
			}
		}

		public int[] GetTriangles(int submesh) {
			if (submesh < 0 || submesh >= m_SubMeshes.Length) throw new IndexOutOfRangeException("Failed getting triangles. Submesh index is out of bounds.");
			return Copy(m_SubMeshes[submesh]);
		}

		public void SetTriangles(int[] triangles, int submesh) {
			if (submesh < 0 || submesh >= m_SubMeshes.Length) throw new IndexOutOfRangeException("Failed setting triangles. Submesh index is out of bounds.");
			if (!CheckIndices(triangles)) return;
			int[][] s = (int[][])m_SubMeshes.Clone();
			s[submesh] = Copy(triangles);
			m_SubMeshes = s;
			RecalculateBounds();
		}

		public void Clear() {
			m_Vertices = m_Normals = new Vector3[0];
			m_Tangents = new Vector4[0];
			m_Uv = m_Uv2 = new Vector2[0];
			m_BoneWeights = new BoneWeight[0];
			m_SubMeshes = new[] { new int[0] };
			bounds = new Bounds();
		}

		/// <summary>A hint for the GPU buffers; the data is the same either way.</summary>
		public void MarkDynamic() { }

		public void RecalculateBounds() {
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}

		/// <summary>Each vertex gets the normalized sum of its triangles' face normals.</summary>
		public void RecalculateNormals() {
			Vector3[] n = new Vector3[m_Vertices.Length];
			foreach (int[] s in m_SubMeshes)
				for (int i = 0; i + 2 < s.Length; i += 3) {
					Vector3 f = Vector3.Cross(m_Vertices[s[i + 1]] - m_Vertices[s[i]], m_Vertices[s[i + 2]] - m_Vertices[s[i]]);
					n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
				}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		/// <summary>Replaces this mesh with the given meshes' chosen sub-meshes, transformed and merged into one sub-mesh.</summary>
		public void CombineMeshes(CombineInstance[] combine) {
			int count = 0;
			foreach (CombineInstance c in combine) if (c.mesh != null) count += c.mesh.vertexCount;
			Vector3[] v = new Vector3[count], n = new Vector3[count];
			Vector2[] uv = new Vector2[count], uv2 = new Vector2[count];
			bool hasN = false, hasUv = false, hasUv2 = false;
			var tris = new System.Collections.Generic.List<int>();
			int at = 0;
			foreach (CombineInstance c in combine) {
				Mesh m = c.mesh;
				if (m == null) continue;
				for (int i = 0; i < m.vertexCount; i++) {
					// Tangents of the source meshes are not carried into the combined mesh in this
					// stub, unlike Unity, which merges them along with the normals and UVs.
					v[at + i] = c.transform.MultiplyPoint3x4(m.m_Vertices[i]);
					if (i < m.m_Normals.Length) { n[at + i] = c.transform.MultiplyVector(m.m_Normals[i]).normalized; hasN = true; }
					if (i < m.m_Uv.Length) { uv[at + i] = m.m_Uv[i]; hasUv = true; }
					if (i < m.m_Uv2.Length) { uv2[at + i] = m.m_Uv2[i]; hasUv2 = true; }
				}
				if (c.subMeshIndex < m.m_SubMeshes.Length)
					foreach (int t in m.m_SubMeshes[c.subMeshIndex]) tris.Add(t + at);
				at += m.vertexCount;
			}
			Clear();
			m_Vertices = v;
			if (hasN) m_Normals = n;
			if (hasUv) m_Uv = uv;
			if (hasUv2) m_Uv2 = uv2;
			m_SubMeshes = new[] { tris.ToArray() };
			RecalculateBounds();
		}

		/// <summary>Unity logs bad triangle lists and keeps the old ones.</summary>
		bool CheckIndices(int[] t) {
			string err = t == null ? "triangles is null" : t.Length % 3 != 0 ? "The number of supplied triangle indices must be a multiple of 3." : null;
			if (err == null) foreach (int i in t) if (i < 0 || i >= m_Vertices.Length) err = "Some indices are referencing out of bounds vertices.";
			if (err != null) Debug.LogError("Failed setting triangles. " + err);
			return err == null;
		}

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
	}

	public struct CombineInstance {
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public struct BoneWeight {
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}

	public sealed class MeshFilter : Component {
		public Mesh sharedMesh { get; set; }

		/// <summary>Reading it gives this filter its own copy of the shared mesh, as Unity does.</summary>
		public Mesh mesh {
			get {
				Mesh m = sharedMesh;
				if (m == null || ReferenceEquals(m.owner, this)) return m;
				Mesh copy = Instantiate(m);
				copy.name = m.name + " Instance";
				copy.owner = this;
				return sharedMesh = copy;
			}
			set { sharedMesh = value; if (value != null) value.owner = this; }
		}
	}
}
