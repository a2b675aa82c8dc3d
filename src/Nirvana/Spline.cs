using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// A curve through its control points (Catmull-Rom), in this object's space.
    /// </summary>
    [AddComponentMenu("Nirvana/Misc/Spline")]
    public sealed class Spline : MonoBehaviour
    {
        [Tooltip("The control points of this spline.")]
        [SerializeField]
        private Vector3[] points;

        /// <summary>
        /// The point at t in this spline's own space, where 0 is the first control point and 1 the
        /// last; t is clamped.
        /// </summary>
        public Vector3 GetPoint(float t)
        {
            if (this.points.Length == 0)
                return Vector3.zero;
            if (this.points.Length == 1)
                return this.points[0];

            float f = Mathf.Clamp01(t) * (this.points.Length - 1);
            int i = Mathf.Min(Mathf.FloorToInt(f), this.points.Length - 2);
            float u = f - i;
            Vector3 p0 = this.points[Mathf.Max(i - 1, 0)];
            Vector3 p1 = this.points[i];
            Vector3 p2 = this.points[i + 1];
            Vector3 p3 = this.points[Mathf.Min(i + 2, this.points.Length - 1)];
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) +
                           (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
        }
    }
}
