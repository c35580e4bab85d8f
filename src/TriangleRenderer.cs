/*
 * Rebuilds its mesh on each call from a list of 2D triangles. Each corner passes through the given
 * mapping, and every triangle gets its own three vertices with z of 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriangleRenderer : MonoBehaviour
{

	public MeshFilter meshFilter;

	private Mesh mesh;

	public void DrawTriangles(List<SimpleTriangle> triangles, System.Func<Vector2, Vector2> translationFunc)
	{
		int count = triangles.Count;
		Vector3[] vertices = new Vector3[count*3];
		int[] indices = new int[count*3];
		for (int i = 0; i < count; i++)
		{
			var triangle = triangles[i];
			var v1 = translationFunc(triangle.first);
			var v2 = translationFunc(triangle.second);
			var v3 = translationFunc(triangle.third);
			
			vertices[i*3] = v1;
			vertices[i*3+1] = v2;
			vertices[i*3+2] = v3;
			// Indices are written first, third, second, so triangle 0 becomes 0, 2, 1, which
			// reverses the input winding.
			indices[i*3] = i*3;
			indices[i*3+1] = i*3+2;
			indices[i*3+2] = i*3+1;
		}
		// The mesh made by the call before is destroyed; Unity does not free runtime meshes.
		if (mesh != null)
		{
			Destroy(mesh);
		}
		mesh = new Mesh()
		{
			vertices = vertices,
			triangles = indices
		};


		meshFilter.mesh = mesh;
	}

}
