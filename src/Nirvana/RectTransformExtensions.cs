/*
 * Gives a RectTransform's world-space centre on one axis, filling one shared static array with its
 * corners.
 */
using UnityEngine;

namespace Nirvana
{
    public static class RectTransformExtensions
    {
        /// <summary>
        /// Reused so reading a centre allocates nothing.
        /// </summary>
        private static Vector3[] corners = new Vector3[4];

        public static float GetWorldCenterX(this RectTransform rectTransform)
        {
            rectTransform.GetWorldCorners(corners);
            // Corners 0 and 2 are opposite (bottom-left, top-right), so x values 10 and 30 give a
            // centre of 20.
            return 0.5f * (corners[0].x + corners[2].x);
        }

        public static float GetWorldCenterY(this RectTransform rectTransform)
        {
            rectTransform.GetWorldCorners(corners);
            return 0.5f * (corners[0].y + corners[2].y);
        }
    }
}
