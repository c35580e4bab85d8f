/*
 * Describes one map region as a polygon outline holding star systems. The constructor stores the
 * outline, fans it into triangles, then derives a display center from those triangles, so
 * Triangulate must run before CalculateCenter. GenerateSpanningTree separately links the sector's
 * systems with a minimum spanning tree; AddStarSystem does not update it. Opt-in serialization
 * means only members marked [SerializeField] are saved.
 */
using System;
using System.Collections.Generic;
using Delaunay;
using Delaunay.Geo;
using FullSerializer;
using JetBrains.Annotations;
using UnityEngine;

[fsObject(MemberSerialization = fsMemberSerialization.OptIn)]
public class Sector
{
    /// <summary>
    /// Filled and replaced by GenerateSpanningTree.
    /// </summary>
    [NotNull]
    [SerializeField]
    public List<VectorLineSegment> spanningTreeEdges = new List<VectorLineSegment>();
    [NotNull]
    [SerializeField]
    public List<StarSystem> starSystems = new List<StarSystem>();
    [NotNull]
    [SerializeField]
    public List<SimpleTriangle> triangles = new List<SimpleTriangle>();
    [SerializeField]
    public List<VectorLineSegment> edges;
    /// <summary>
    /// Outline points, in the order the fan triangulation walks them.
    /// </summary>
    [SerializeField]
    public List<Vector2> vertices;
    [SerializeField]
    public SectorName name;
    [SerializeField]
    public Race race;
    [SerializeField]
    public Vector2 center;
    [SerializeField]
    public List<VectorLineSegment> boundarySegments;

    public Sector()
    {
    }
    public Sector(List<VectorLineSegment> edges, List<Vector2> vertices, List<VectorLineSegment> boundarySegments)
    {
        this.edges = edges;
        this.vertices = vertices;
        this.boundarySegments = boundarySegments;
        Triangulate();
        CalculateCenter();
    }

    [SerializeField]
    public bool IsVisible { get; set; }

    private void CalculateCenter()
    {
        Vector2 approximateCenter = CalculateApproximateCenter();
        Vector2 centroid = CalculateCentroid();
        // Moves 70% of the way from the bounding-box middle toward the centroid. For example,
        // (0,0) and (10,0) give (7,0).
        center = Vector2.Lerp(approximateCenter, centroid, 0.7f);
    }

    /// <summary>
    /// Midpoint of the bounding box. For example, vertices (0,0), (4,0), (4,2), (1,6) span x 0 to 4
    /// and y 0 to 6, giving (2,3).
    /// </summary>
    private Vector2 CalculateApproximateCenter()
    {
        float left = float.MaxValue;
        float right = float.MinValue;
        float bottom = float.MaxValue;
        float top = float.MinValue;

        foreach (var vertex in vertices)
        {
            float x = vertex.x;
            float y = vertex.y;

            if (x > right)
            {
                right = x;
            }

            if (x < left)
            {
                left = x;
            }

            if (y > top)
            {
                top = y;
            }

            if (y < bottom)
            {
                bottom = y;
            }
        }

        return new Vector2(0.5f * (left + right), 0.5f * (bottom + top));
    }

    /// <summary>
    /// Averages the triangle centroids, each weighted equally regardless of triangle area.
    /// </summary>
    private Vector2 CalculateCentroid()
    {
        var newCentroid = new Vector2();
        foreach (var triangle in triangles)
        {
            Vector2 localCentroid = (triangle.first + triangle.second + triangle.third) / 3;
            newCentroid += localCentroid;
        }

        return newCentroid / triangles.Count;
    }

    /// <summary>
    /// Builds a segment for every pair of systems: n(n−1)/2 of them, so 4 systems give 6. Kruskal
    /// with MINIMUM then keeps the shortest set connecting them all.
    /// </summary>
    public void GenerateSpanningTree()
    {
        var allLineSegments = new List<LineSegment>();
        for (int outer = 0; outer < starSystems.Count - 1; outer++)
        {
            for (int inner = outer + 1; inner < starSystems.Count; inner++)
            {
                allLineSegments.Add(new LineSegment(starSystems[outer].position, starSystems[inner].position));
            }
        }

        // Clearing first makes repeated calls replace the tree rather than append to it.
        spanningTreeEdges.Clear();
        var edges = DelaunayHelpers.Kruskal(allLineSegments, KruskalType.MINIMUM);
        for (int index = 0; index < edges.Count; index++)
        {
            LineSegment line = edges[index];
            // The endpoints are nullable and are unwrapped with Value into plain Vector2s.
            var lineSegment = new VectorLineSegment(line.p0.Value, line.p1.Value);
            spanningTreeEdges.Add(lineSegment);
        }
    }

    /// <summary>
    /// Fans from vertex 0, so n vertices give n−2 triangles. For example, 5 vertices give
    /// (v0,v1,v2), (v0,v2,v3), (v0,v3,v4). Fewer than 3 vertices give none.
    /// </summary>
    private void Triangulate()
    {
        triangles.Clear();
        for (int vertexIndex = 0; vertexIndex < vertices.Count - 2; vertexIndex++)
        {
            Vector2 first = vertices[0];
            Vector2 second = vertices[vertexIndex + 1];
            Vector2 third = vertices[vertexIndex + 2];
            triangles.Add(new SimpleTriangle(first, second, third));
        }
    }

    [NotNull]
    public List<VectorLineSegment> GetEdges()
    {
        return edges;
    }

    public void AddStarSystem([NotNull] StarSystem starSystem)
    {
        starSystems.Add(starSystem);
    }

    [NotNull]
    public List<VectorLineSegment> GetSpanningTreeEdges()
    {
        return spanningTreeEdges;
    }

    [NotNull]
    public List<StarSystem> GetStarSystems()
    {
        return starSystems;
    }

    [NotNull]
    public List<SimpleTriangle> GetTriangles()
    {
        return triangles;
    }
}

/// <summary>
/// Plain triangle corners, read by CalculateCentroid.
/// </summary>
[System.Serializable]
[fsObject]
public struct SimpleTriangle
{
    public Vector2 first;
    public Vector2 second;
    public Vector2 third;

    public SimpleTriangle(Vector2 first, Vector2 second, Vector2 third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }
}
