/*
 * Adds Concat overloads for int and float that just call Append and return the same builder, so
 * calls can be chained.
 */
using System.Text;

namespace Nirvana
{
    /// <summary>
    /// Appends numbers to a StringBuilder.
    /// </summary>
    public static class StringBuilderExtensions
    {
        public static StringBuilder Concat(this StringBuilder builder, int value)
        {
            return builder.Append(value);
        }

        public static StringBuilder Concat(this StringBuilder builder, float value)
        {
            return builder.Append(value);
        }
    }
}
