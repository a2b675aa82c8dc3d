using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// Marks an int field that holds a layer mask.
    /// </summary>
    public sealed class LayerMaskAttribute : PropertyAttribute
    {
    }
}
