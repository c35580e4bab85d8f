// Stand-in for the Delaunay/Voronoi library's Voronoi class (the library is not available here):
// each site's cell is the bounds rectangle clipped by the half-planes nearer to it than to every
// other site. Pure arithmetic, safe on a worker thread.
using System.Collections.Generic;
using Delaunay.Geo;
using UnityEngine;

namespace Delaunay {
    public sealed class Voronoi {
        private readonly List<Vector2> sites;
        private readonly List<Vector2>[] regions;
        private readonly List<LineSegment>[] boundaries;
        private readonly List<LineSegment> edges = new List<LineSegment>();

        public Voronoi(List<Vector2> points, List<uint> colors, Rect plotBounds) {
            sites = new List<Vector2>(points);
            int n = sites.Count;
            regions = new List<Vector2>[n];
            boundaries = new List<LineSegment>[n];
            // neighbours[i][k]: the site whose bisector bounds the edge from vertex k to k + 1 (-1: the rectangle).
            var neighbours = new List<int>[n];
            for (int i = 0; i < n; i++) {
                var cell = new List<Vector2> {
                    new Vector2(plotBounds.xMin, plotBounds.yMin), new Vector2(plotBounds.xMax, plotBounds.yMin),
                    new Vector2(plotBounds.xMax, plotBounds.yMax), new Vector2(plotBounds.xMin, plotBounds.yMax)
                };
                var labels = new List<int> { -1, -1, -1, -1 };
                for (int j = 0; j < n && cell.Count > 0; j++) {
                    if (j != i && sites[j] != sites[i])
                        Clip(cell, labels, sites[i], sites[j], j);
                }
                for (int k = cell.Count - 1; k >= 0 && cell.Count > 1; k--) {
                    if (Vector2.Distance(cell[k], cell[(k + 1) % cell.Count]) < 1e-6f) {
                        cell.RemoveAt(k);
                        labels.RemoveAt(k);
                    }
                }
                regions[i] = cell;
                neighbours[i] = labels;
                boundaries[i] = new List<LineSegment>();
            }
            // Each shared edge is made once, from the lower-indexed cell, and handed to both cells.
            for (int i = 0; i < n; i++) {
                var cell = regions[i];
                for (int k = 0; k < cell.Count; k++) {
                    int j = neighbours[i][k];
                    if (j <= i) continue;
                    var edge = new LineSegment(cell[k], cell[(k + 1) % cell.Count]);
                    edges.Add(edge);
                    boundaries[i].Add(edge);
                    boundaries[j].Add(edge);
                }
            }
        }

        /// <summary>Keeps the part of the convex cell nearer to site than to other (counterclockwise order is kept).</summary>
        private static void Clip(List<Vector2> cell, List<int> labels, Vector2 site, Vector2 other, int otherIndex) {
            var mid = (site + other) * 0.5f;
            var normal = other - site;
            var outCell = new List<Vector2>(cell.Count + 1);
            var outLabels = new List<int>(cell.Count + 1);
            for (int k = 0; k < cell.Count; k++) {
                var a = cell[k];
                var b = cell[(k + 1) % cell.Count];
                float da = Vector2.Dot(a - mid, normal), db = Vector2.Dot(b - mid, normal);
                if (da <= 0) {
                    outCell.Add(a);
                    outLabels.Add(labels[k]);
                    if (db > 0) {
                        outCell.Add(a + (b - a) * (da / (da - db)));
                        outLabels.Add(otherIndex);
                    }
                } else if (db <= 0) {
                    outCell.Add(a + (b - a) * (da / (da - db)));
                    outLabels.Add(labels[k]);
                }
            }
            cell.Clear();
            cell.AddRange(outCell);
            labels.Clear();
            labels.AddRange(outLabels);
        }

        /// <summary>Every edge shared by two cells.</summary>
        public List<LineSegment> VoronoiDiagram() {
            return new List<LineSegment>(edges);
        }

        /// <summary>The site's edges shared with other cells (the bounds' own sides are not edges).</summary>
        public List<LineSegment> VoronoiBoundaryForSite(Vector2 coord) {
            int i = sites.IndexOf(coord);
            return i < 0 ? new List<LineSegment>() : new List<LineSegment>(boundaries[i]);
        }

        /// <summary>The site's cell clipped to the bounds, as its vertices in order.</summary>
        public List<Vector2> Region(Vector2 p) {
            int i = sites.IndexOf(p);
            return i < 0 ? new List<Vector2>() : new List<Vector2>(regions[i]);
        }
    }
}
