/*
 * Tags a value as VERTEX or SITE; VERTEX is the zero default.
 */
namespace Delaunay {
    public enum VertexOrSite {VERTEX, SITE}
}
