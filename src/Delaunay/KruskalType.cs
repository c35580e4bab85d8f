/*
 * Two-valued choice, MINIMUM or MAXIMUM; MINIMUM is the zero default.
 */
namespace Delaunay {
    public enum KruskalType { MINIMUM, MAXIMUM }
}
