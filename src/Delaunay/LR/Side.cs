/*
 * Left or right side choice; LEFT is the zero default value.
 */
namespace Delaunay.LR {
	public enum Side {LEFT, RIGHT}
}
