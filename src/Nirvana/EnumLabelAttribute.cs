using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// Marks an enum field to be drawn with its value labels.
    /// </summary>
    public sealed class EnumLabelAttribute : PropertyAttribute
    {
    }
}
