// Stand-in for the Delaunay library's DelaunayHelpers (the library is not available here):
// Kruskal's spanning tree over the segments' endpoints.
using System.Collections.Generic;
using Delaunay.Geo;
using UnityEngine;

namespace Delaunay {
    public static class DelaunayHelpers {
        /// <summary>The segments of a minimum (or maximum) spanning forest of the segments' endpoints.</summary>
        public static List<LineSegment> Kruskal(List<LineSegment> lineSegments, KruskalType type = KruskalType.MINIMUM) {
            var sorted = new List<LineSegment>(lineSegments);
            sorted.Sort((a, b) => {
                int c = Vector2.Distance(a.p0.Value, a.p1.Value).CompareTo(Vector2.Distance(b.p0.Value, b.p1.Value));
                return type == KruskalType.MAXIMUM ? -c : c;
            });
            var parent = new Dictionary<Vector2, Vector2>();
            var result = new List<LineSegment>();
            foreach (var segment in sorted) {
                var r0 = Find(parent, segment.p0.Value);
                var r1 = Find(parent, segment.p1.Value);
                if (r0.Equals(r1)) continue;
                parent[r0] = r1;
                result.Add(segment);
            }
            return result;
        }

        private static Vector2 Find(Dictionary<Vector2, Vector2> parent, Vector2 p) {
            while (parent.TryGetValue(p, out var up) && !up.Equals(p)) p = up;
            parent[p] = p;
            return p;
        }
    }
}
