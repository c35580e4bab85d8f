/*
 * Declares one Dispose method, as a type separate from System.IDisposable.
 */
namespace Delaunay.Utils {
	public interface IDisposable {
		void Dispose();
	}
}
