// Stand-in for the mesh-combining helper that the children-combining script calls: it really merges the given
// meshes' vertices, normals, uvs and the chosen sub-mesh triangles into one mesh, each placed by its matrix.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		var vertices = new List<Vector3>();
		var normals = new List<Vector3>();
		var uv = new List<Vector2>();
		var triangles = new List<int>();
		foreach (var c in combines)
		{
			if (c.mesh == null) continue;
			int offset = vertices.Count;
			foreach (var v in c.mesh.vertices) vertices.Add(c.transform.MultiplyPoint(v));
			foreach (var n in c.mesh.normals) normals.Add(c.transform.MultiplyVector(n).normalized);
			uv.AddRange(c.mesh.uv);
			foreach (var t in c.mesh.GetTriangles(c.subMeshIndex)) triangles.Add(t + offset);
		}
		return new Mesh { name = "Combined Mesh", vertices = vertices.ToArray(), normals = normals.ToArray(), uv = uv.ToArray(), triangles = triangles.ToArray() };
	}
}
