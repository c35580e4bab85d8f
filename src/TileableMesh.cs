/*
 * Builds a two-triangle quad from -1 to 1 with UVs 0 to 1, and lets callers tint it or stretch its
 * UV range so a texture set to repeat tiles across it.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class TileableMesh : MonoBehaviour
{
	private MeshFilter meshFilter;

	public Color color = Color.white;
	private readonly Vector2[] uv = new Vector2[4];

	private Vector2 currentUvDimensions;

	// Initial mesh has original texture bounds (uv range 0..1)
	void Awake()
	{
		Vector3[] vertices = new Vector3[4] 
		{
			new Vector3(1, 1, 0),  // right top
			new Vector3(1, -1, 0),  // right bottom
			new Vector3(-1, 1, 0), // left top
			new Vector3(-1, -1, 0)  // left bottom
		};

		uv[0] = new Vector2(1, 1);
		uv[1] = new Vector2(1, 0);
		uv[2] = new Vector2(0, 1);
		uv[3] = new Vector2(0, 0);

		// Triangles 0,1,2 and 2,1,3 split the quad along the diagonal between right bottom and
		// left top.
		int[] triangles = new int[6] { 0, 1, 2, 2, 1, 3 };

		Color[] colors = new Color[4] { color, color, color, color };

		var mesh = new Mesh()
		{
			vertices = vertices,
			uv = uv,
			colors = colors,
			triangles = triangles
		};

		meshFilter = GetComponent<MeshFilter>();
		meshFilter.mesh = mesh;
	}

	public void UpdateColor(Color color)
	{
		this.color = color;
		var colors = meshFilter.mesh.colors;
		for (int i = 0, n = colors.Length; i < n; i++)
		{
			colors[i] = color;
		}
		meshFilter.mesh.colors = colors;
	}

	public void UpdateUv(Vector2 newUV)
	{
		currentUvDimensions = newUV;
		UpdateUv();
	}

	/// <summary>
	/// Reapplies the stored dimensions, which stay zero until UpdateUv(Vector2) is called; (3, 1)
	/// repeats the texture three times across.
	/// </summary>
	public void UpdateUv()
	{
		uv[0] = new Vector2(currentUvDimensions.x, currentUvDimensions.y);
		uv[1] = new Vector2(currentUvDimensions.x, 0);
		uv[2] = new Vector2(0, currentUvDimensions.y);
		uv[3] = new Vector2(0, 0);

		meshFilter.mesh.uv = uv;
	}


}
