/*
 * Exposes a 2D Unity position through the read-only Coord property.
 */
using UnityEngine;

namespace Delaunay {
    public interface ICoord {
        Vector2 Coord { get; }
    }
}
