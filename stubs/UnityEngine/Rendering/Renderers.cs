// Stand-in for UnityEngine's Renderer, SpriteRenderer, MeshRenderer, MeshFilter and Mesh (Unity is
// not available here): they hold their values; nothing is drawn.
using System;

namespace UnityEngine {
    public class Renderer : Component {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshFilter : Component {
        public Mesh mesh { get; set; }
    }

    /// <summary>The array getters return copies, as Unity's do.</summary>
    public class Mesh : Object {
        Vector3[] v = new Vector3[0];
        Vector2[] u = new Vector2[0];
        Color[] c = new Color[0];
        int[] t = new int[0];
        public Vector3[] vertices { get => (Vector3[])v.Clone(); set => v = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])u.Clone(); set => u = (Vector2[])value.Clone(); }
        public Color[] colors { get => (Color[])c.Clone(); set => c = (Color[])value.Clone(); }
        public int[] triangles { get => (int[])t.Clone(); set => t = (int[])value.Clone(); }
        public void Clear() { v = new Vector3[0]; u = new Vector2[0]; c = new Color[0]; t = new int[0]; }
    }
}
