/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Nirvana
{
	public sealed class AnimatorOptimizer : MonoBehaviour
	{
	}
}
