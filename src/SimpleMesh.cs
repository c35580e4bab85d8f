/*
 * Builds a new mesh from the inspector arrays on Awake and on every inspector change, also in edit
 * mode. It skips the build while vertices or triangles are null.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class SimpleMesh : MonoBehaviour {
    public Vector3[] vertices;
    public Vector2[] uv;
    public int[] triangles;

    public void Awake() {
        UpdateMeshFilter();
    }

    private void UpdateMeshFilter() {
        if (vertices == null || triangles == null) {
            return;
        }

        var mesh = new Mesh {
            vertices = vertices,
            uv = uv,
            triangles = triangles
        };

        GetComponent<MeshFilter>().mesh = mesh;
    }

    private void OnValidate() {
        UpdateMeshFilter();
    }
}
