/*
 * An empty PropertyAttribute subclass that serves as a marker on serialized fields.
 */
using UnityEngine;

namespace UnityToolbag
{
	public class SortingLayerAttribute : PropertyAttribute { }
}
