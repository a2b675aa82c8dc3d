/*
 * Marker component with no behaviour, limited to one per GameObject.
 */
using UnityEngine;

namespace Nirvana
{
	[AddComponentMenu("Nirvana/Prefab/Nested Prefab")]
	[DisallowMultipleComponent]
	public sealed class NestedPrefab : MonoBehaviour
	{
	}
}
