/*
 * An empty component listed under the UnityToolbag/Sorting Layer Exposed menu.
 */
using UnityEngine;

namespace UnityToolbag
{
	[AddComponentMenu ("UnityToolbag/Sorting Layer Exposed")]
	public class SortingLayerExposed : MonoBehaviour {
	}
}
