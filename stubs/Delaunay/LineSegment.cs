// Stand-in for the Delaunay library's LineSegment (the library is not available here): two
// endpoints with value equality.
using System;
using UnityEngine;

namespace Delaunay.Geo {
    public sealed class LineSegment : IEquatable<LineSegment> {
        public Vector2? p0;
        public Vector2? p1;

        public LineSegment(Vector2? p0, Vector2? p1) {
            this.p0 = p0;
            this.p1 = p1;
        }

        public bool Equals(LineSegment other) {
            return !ReferenceEquals(other, null) && Nullable.Equals(p0, other.p0) && Nullable.Equals(p1, other.p1);
        }

        public override bool Equals(object obj) {
            return Equals(obj as LineSegment);
        }

        public override int GetHashCode() {
            return HashCode.Combine(p0, p1);
        }
    }
}
