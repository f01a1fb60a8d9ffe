// Stand-in for Unity's standard-asset script MeshCombineUtility, which can't be had here: it
// really merges the instances' meshes into one new mesh.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MeshCombineUtility
{
    public struct MeshInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    /// <summary>Each instance's submesh triangles, offset, with its vertices (and normals and uv where
    /// every instance has them) moved by the instance's matrix. Triangles stay a list.</summary>
    public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
    {
        List<Vector3> vertices = new List<Vector3>(), normals = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> triangles = new List<int>();
        foreach (MeshInstance c in combines)
        {
            if (c.mesh == null) continue;
            int offset = vertices.Count;
            vertices.AddRange(c.mesh.vertices.Select(v => c.transform.MultiplyPoint3x4(v)));
            normals.AddRange(c.mesh.normals.Select(n => c.transform.MultiplyVector(n).normalized));
            uv.AddRange(c.mesh.uv);
            triangles.AddRange(c.mesh.GetTriangles(c.subMeshIndex).Select(i => i + offset));
        }
        Mesh mesh = new Mesh { name = "Combined Mesh", vertices = vertices.ToArray() };
        if (normals.Count == vertices.Count) mesh.normals = normals.ToArray();
        if (uv.Count == vertices.Count) mesh.uv = uv.ToArray();
        mesh.triangles = triangles.ToArray();
        return mesh;
    }
}
