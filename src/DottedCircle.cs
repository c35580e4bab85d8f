/*
 * Builds a flat ring mesh around the local origin whose width stays constant on screen as the
 * camera zooms. Awake subscribes to the zoom controller and sizes the vertex and index arrays
 * once. UpdateVertices refills those arrays and reassigns the mesh on every zoom or radius change.
 * Each segment is its own quad, made from the previous and the current outer and inner points.
 */
using UnityEngine;


[RequireComponent(typeof(MeshFilter))]
public class DottedCircle : MonoBehaviour
{
   public Color color;
   public CameraControl zoomController;

   public float initialThickness = 0.05f;

   private float radius = 0.5f;

   private Mesh mesh;
   private Vector3[] positions;
   private int[] triangles;

   /// <summary>
   /// Number of ring subdivisions; 90 gives 4 degrees per segment.
   /// </summary>
   private int segments;

   protected void Awake()
   {
      zoomController.ZoomChanged += OnZoomChanged;
      segments = 90;
      // The loop makes one quad per pass, with i running from 0 to segments inclusive. That is 91
      // quads, so 364 vertices and 546 triangle indices.
      positions = new Vector3[segments * 4 + 4];
      triangles = new int[segments * 6 + 6];
      UpdateVertices();
   }

   protected void OnDestroy()
   {
      zoomController.ZoomChanged -= OnZoomChanged;
   }

   private void OnZoomChanged()
   {
      UpdateVertices();
   }

   public void UpdateVertices()
   {
      // Similar vertex to draw quad
      if (positions == null)
      {
         return;
      }
      Vector2 ePrev = Vector2.zero;
      Vector2 iPrev = Vector2.zero;
      float outerRadius = radius;
      // Dividing by zoom keeps the apparent width fixed. Thickness 0.05 at zoom 2 gives 0.025, so
      // with radius 0.5 the inner radius is 0.475.
      float thickness = initialThickness / zoomController.GetZoom();
      float innerRadius = radius - thickness;
      float degreePerSegment = 360f / segments;
      for (int i = 0; i <= segments; ++i)
      {
         float rad = Mathf.Deg2Rad * (i * degreePerSegment);
         float cos = Mathf.Cos(rad);
         float sin = Mathf.Sin(rad);
         // Each quad joins the previous angle's outer and inner points to the current ones. On the
         // first pass the previous points are still Vector2.zero.
         Vector2 ePrev2 = ePrev;
         Vector2 ePos = new Vector2(outerRadius * cos, outerRadius * sin);
         Vector2 iPos = new Vector2(innerRadius * cos, innerRadius * sin);
         Vector2 iPrev2 = iPrev;
         ePrev = ePos;
         iPrev = iPos;
         int index = i * 4;
         positions[index + 0] = ePrev2;
         positions[index + 1] = ePos;
         positions[index + 2] = iPos;
         positions[index + 3] = iPrev2;

         index = i * 6;
         triangles[index + 0] = i * 4 + 0;
         triangles[index + 1] = i * 4 + 2;
         triangles[index + 2] = i * 4 + 1;
         triangles[index + 3] = i * 4 + 0;
         triangles[index + 4] = i * 4 + 3;
         triangles[index + 5] = i * 4 + 2;
      }
      // The mesh is created and attached once; later calls clear it and refill it with the same
      // arrays.
      if (mesh == null)
      {
         mesh = new Mesh();
         GetComponent<MeshFilter>().mesh = mesh;
      }
      else
      {
         mesh.Clear();
      }
      mesh.vertices = positions;
      mesh.triangles = triangles;
   }

   /// <summary>
   /// Rebuilds immediately. The outer edge sits at the new radius, and the thickness is taken
   /// inward from it.
   /// </summary>
   public void SetRadius(float radius)
   {
      this.radius = radius;
      UpdateVertices();
   }

}
