/*
 * Declares an empty property attribute and an empty component listed under the UnityToolbag menu.
 */
using UnityEngine;

namespace UnityToolbag {
	public class SortingLayerAttribute : PropertyAttribute { }

	[AddComponentMenu("UnityToolbag/Sorting Layer Exposed")]
	public class SortingLayerExposed : MonoBehaviour {
	}
}
