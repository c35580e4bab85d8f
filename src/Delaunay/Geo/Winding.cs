/*
 * Polygon winding direction, with NONE first and so the default.
 */
namespace Delaunay.Geo {
    public enum Winding {
	    NONE,
		CLOCKWISE,
		COUNTERCLOCKWISE
    }
}
