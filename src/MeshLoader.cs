/*
 * Serializes a Unity Mesh to a BinaryWriter as a sequence of int tags from EntryType, each
 * followed by its payload, and rebuilds a Mesh from that sequence with a BinaryReader. WriteMesh
 * emits a MeshStart header carrying the vertex and submesh counts, then vertex positions, then
 * whichever per-vertex channels match the vertex count, then bind poses, one triangle list per
 * submesh, and a closing MeshEnd. ReadMesh checks the header, then dispatches on each tag until
 * MeshEnd, using the header's vertex count to size every per-vertex block. Both methods must agree
 * on tag values, field order and which blocks carry their own length.
 */
using System.IO;
using UnityEngine;
using TinyJSON;

public class MeshLoader {

    // Keep track of what we've written, so we know where we can walk into at read time                
    public enum EntryType
    {
        /// <summary>
        /// These numeric values are what WriteMesh stores and ReadMesh compares against, so
        /// changing an existing number changes how data already written is read back.
        /// </summary>
        ChildTransformStart = 0, // start with name and local position; can contain sub-entities
        ChildTransformEnd = 1, // end child transform; back up to our parent

        Animation = 2, //Legacy per-object animation.
        MeshCollider = 3, //Contains multiple Collider Planes
        SphereCollider = 4, //Each collider should be in its own ColliderTransform
        CapsuleCollider = 5,
        BoxCollider = 6,
        MeshFilter = 7,
        MeshRenderer = 8, //Is there a point? all meshes are the same material.
        SkinnedMeshRenderer = 9,
        Materials = 10,
        Material = 11,
        Textures = 12,

        MeshStart = 13, // start with MeshStart, vert count, submesh count
        MeshVerts = 14, // list of verts
        MeshUV = 15, // list of vert UVs
        MeshUV2 = 16, // list of secondary vert UVs
        MeshNormals = 17, // list of normals
        MeshTangents = 18, // list of tangents
        MeshTriangles = 19, // list of indices (per submesh)
        MeshBoneWeights = 20, // list of 4 weights per vertex, each with an int & float
        MeshBindPoses = 21, // list of Matrix4x4 bindposes
        /// <summary>
        /// ReadMesh keeps reading tags until it meets this one, so every mesh block must end with
        /// it.
        /// </summary>
        MeshEnd = 22,
        Light = 23, // ambient, directional, point, spot
        TagAndLayer = 24,
        MeshCollider2 = 25,
        SphereCollider2 = 26,
        CapsuleCollider2 = 27,
        BoxCollider2 = 28,
        WheelCollider = 29,
        Camera = 30,
        ParticleEmitter = 31

    };

    public MeshLoader()
    {
    }

    /// <summary>
    /// Floats are written with BinaryWriter's 4-byte single encoding, and counts and indices as
    /// 4-byte ints, all in the order ReadMesh reads them back.
    /// </summary>
    static void WriteMesh(BinaryWriter bw, Mesh mesh)
    {
        int vertCount = mesh.vertexCount;
        int subMeshCount = mesh.subMeshCount;

        // The header holds the counts ReadMesh needs before any block: per-vertex blocks carry no
        // length of their own and are read as vertCount entries.
        bw.Write((int)EntryType.MeshStart);
        bw.Write(vertCount);
        bw.Write(subMeshCount);

        Vector3[] verts = mesh.vertices;
        // Positions go first, so the reader assigns vertices before the UVs, normals and triangle
        // indices that must match them. Each vertex takes 12 bytes, so a 100-vertex mesh writes a
        // 4-byte tag plus 1200 bytes here.
        bw.Write((int)EntryType.MeshVerts);
        foreach (Vector3 p in verts)
        {
            bw.Write(p.x);
            bw.Write(p.y);
            bw.Write(p.z);
        }

        Vector2[] uv = mesh.uv;
        // A channel is written only when it has exactly one entry per vertex, because ReadMesh
        // reads exactly vertCount entries for it; a missing or mismatched channel is left out
        // along with its tag.
        if (uv != null && uv.Length == vertCount)
        {
            bw.Write((int)EntryType.MeshUV);
            foreach (Vector2 p in uv)
            {
                bw.Write(p.x);
                bw.Write(p.y);
            }
        }

        Vector2[] uv2 = mesh.uv2;
        if (uv2 != null && uv2.Length == vertCount)
        {
            bw.Write((int)EntryType.MeshUV2);
            foreach (Vector2 p in uv2)
            {
                bw.Write(p.x);
                bw.Write(p.y);
            }
        }

        Vector3[] normals = mesh.normals;
        if (normals != null && normals.Length == vertCount)
        {
            bw.Write((int)EntryType.MeshNormals);
            foreach (Vector3 p in normals)
            {
                bw.Write(p.x);
                bw.Write(p.y);
                bw.Write(p.z);
            }
        }

        Vector4[] tangents = mesh.tangents;
        if (tangents != null && tangents.Length == vertCount)
        {
            bw.Write((int)EntryType.MeshTangents);
            foreach (Vector4 p in tangents)
            {
                bw.Write(p.x);
                bw.Write(p.y);
                bw.Write(p.z);
                bw.Write(p.w);
            }
        }

        BoneWeight[] boneWeights = mesh.boneWeights;
        if (boneWeights != null && boneWeights.Length == vertCount)
        {
            // Each vertex writes four index/weight pairs, int then float, at 32 bytes per vertex.
            bw.Write((int)EntryType.MeshBoneWeights);
            foreach (BoneWeight boneWeight in boneWeights)
            {
                bw.Write(boneWeight.boneIndex0);
                bw.Write(boneWeight.weight0);
                bw.Write(boneWeight.boneIndex1);
                bw.Write(boneWeight.weight1);
                bw.Write(boneWeight.boneIndex2);
                bw.Write(boneWeight.weight2);
                bw.Write(boneWeight.boneIndex3);
                bw.Write(boneWeight.weight3);
            }
        }

        Matrix4x4[] bindPoses = mesh.bindposes;
        // Bind poses are length-prefixed because their count follows the bones rather than
        // vertCount; an empty array writes no block at all.
        if (bindPoses != null && bindPoses.Length > 0)
        {
            bw.Write((int)EntryType.MeshBindPoses);
            bw.Write(bindPoses.Length);
            foreach (Matrix4x4 p in bindPoses)
            {
                // Elements go out row by row, m00 to m33, 64 bytes per matrix; ReadMesh fills them
                // in the same order.
                bw.Write(p.m00);
                bw.Write(p.m01);
                bw.Write(p.m02);
                bw.Write(p.m03);
                bw.Write(p.m10);
                bw.Write(p.m11);
                bw.Write(p.m12);
                bw.Write(p.m13);
                bw.Write(p.m20);
                bw.Write(p.m21);
                bw.Write(p.m22);
                bw.Write(p.m23);
                bw.Write(p.m30);
                bw.Write(p.m31);
                bw.Write(p.m32);
                bw.Write(p.m33);
            }
        }

        // One MeshTriangles block per submesh, in submesh order and each prefixed with its index
        // count, since ReadMesh assigns blocks to submeshes by arrival order. A submesh of two
        // triangles writes the tag, 6, and six ints: 32 bytes.
        for (int n = 0; n < subMeshCount; n++)
        {
            int[] triangles = mesh.GetTriangles(n);
            bw.Write((int)EntryType.MeshTriangles);
            bw.Write(triangles.Length);
            foreach (int i in triangles)
            {
                bw.Write(i);
            }
        }

        bw.Write((int)EntryType.MeshEnd);
    }

    /// <summary>
    /// Returns null after logging when the stream does not start with MeshStart. Every tag that can
    /// appear between MeshStart and MeshEnd needs a case here, since the switch cannot skip a
    /// payload it has no case for. If the stream ends before MeshEnd, BinaryReader throws
    /// EndOfStreamException.
    /// </summary>
    static Mesh ReadMesh(BinaryReader br)
    {
        Mesh mesh = new Mesh();

        EntryType type = (EntryType)br.ReadInt32();
        if (type != EntryType.MeshStart)
        {
            Debug.LogError("Mesh Error");
            return null;
        }

        int vertCount = br.ReadInt32();
        int subMeshCount = br.ReadInt32();
        // Index of the submesh the next MeshTriangles block fills; blocks are matched to submeshes
        // purely by order.
        int lastSubmesh = 0;

        while ((type = (EntryType)br.ReadInt32()) != EntryType.MeshEnd)
        {
            switch (type)
            {
                case EntryType.MeshVerts:
                    {
                        // Sized from the header's vertCount, matching WriteMesh, which writes a
                        // per-vertex block only when its length equals that count.
                        Vector3[] verts = new Vector3[vertCount];
                        for (int n = 0; n < vertCount; n++)
                            verts[n] = new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());

                        mesh.vertices = verts;
                        break;
                    }
                case EntryType.MeshUV:
                    {
                        Vector2[] uv = new Vector2[vertCount];
                        for (int n = 0; n < vertCount; n++)
                            uv[n] = new Vector2(br.ReadSingle(), br.ReadSingle());

                        mesh.uv = uv;
                        break;
                    }
                case EntryType.MeshUV2:
                    {
                        Vector2[] uv2 = new Vector2[vertCount];
                        for (int n = 0; n < vertCount; n++)
                            uv2[n] = new Vector2(br.ReadSingle(), br.ReadSingle());

                        mesh.uv2 = uv2;
                        break;
                    }

                case EntryType.MeshNormals:
                    {
                        Vector3[] normals = new Vector3[vertCount];
                        for (int n = 0; n < vertCount; n++)
                            normals[n] = new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());

                        mesh.normals = normals;
                        break;
                    }

                case EntryType.MeshTangents:
                    {
                        Vector4[] tangents = new Vector4[vertCount];
                        for (int n = 0; n < vertCount; n++)
                        {
                            tangents[n] = new Vector4(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                        }

                        mesh.tangents = tangents;
                        break;
                    }

                case EntryType.MeshTriangles:
                    {
                        // Triangle blocks carry their own index count, so submeshes can differ in
                        // size.
                        int count = br.ReadInt32();
                        int[] triangles = new int[count];
                        for (int n = 0; n < count; n++)
                        {
                            triangles[n] = br.ReadInt32();
                        }

                        // The submesh count is raised only when the next index would be out of
                        // range: with subMeshCount at 1 and lastSubmesh at 1, it becomes 2 before
                        // SetTriangles fills submesh 1, while an index already in range is filled
                        // as is.
                        if (mesh.subMeshCount == lastSubmesh) mesh.subMeshCount++;
                        mesh.SetTriangles(triangles, lastSubmesh);

                        lastSubmesh++;
                        break;
                    }

                case EntryType.MeshBoneWeights:
                    {
                        BoneWeight[] boneWeights = new BoneWeight[vertCount];
                        for (int n = 0; n < vertCount; n++)
                        {
                            boneWeights[n] = new BoneWeight();

                            boneWeights[n].boneIndex0 = br.ReadInt32();
                            boneWeights[n].weight0 = br.ReadSingle();
                            boneWeights[n].boneIndex1 = br.ReadInt32();
                            boneWeights[n].weight1 = br.ReadSingle();
                            boneWeights[n].boneIndex2 = br.ReadInt32();
                            boneWeights[n].weight2 = br.ReadSingle();
                            boneWeights[n].boneIndex3 = br.ReadInt32();
                            boneWeights[n].weight3 = br.ReadSingle();
                        }

                        mesh.boneWeights = boneWeights;
                        break;
                    }
				case EntryType.MeshBindPoses:
                    {
                        // Bind poses use the block's own count, not vertCount, mirroring the
                        // length WriteMesh puts before them.
                        int numBindPoses = br.ReadInt32();
                        Matrix4x4[] bindPoses = new Matrix4x4[numBindPoses];
                        for (int n = 0; n < numBindPoses; n++)
                        {
                            bindPoses[n] = new Matrix4x4();

                            bindPoses[n].m00 = br.ReadSingle();
                            bindPoses[n].m01 = br.ReadSingle();
                            bindPoses[n].m02 = br.ReadSingle();
                            bindPoses[n].m03 = br.ReadSingle();
                            bindPoses[n].m10 = br.ReadSingle();
                            bindPoses[n].m11 = br.ReadSingle();
                            bindPoses[n].m12 = br.ReadSingle();
                            bindPoses[n].m13 = br.ReadSingle();
                            bindPoses[n].m20 = br.ReadSingle();
                            bindPoses[n].m21 = br.ReadSingle();
                            bindPoses[n].m22 = br.ReadSingle();
                            bindPoses[n].m23 = br.ReadSingle();
                            bindPoses[n].m30 = br.ReadSingle();
                            bindPoses[n].m31 = br.ReadSingle();
                            bindPoses[n].m32 = br.ReadSingle();
                            bindPoses[n].m33 = br.ReadSingle();
                        }

                        mesh.bindposes = bindPoses;
                        break;
                    }
            }
        }

        // Bounds are recomputed from the vertices read, since the stream stores none.
        mesh.RecalculateBounds();

        return mesh;
    }

}
