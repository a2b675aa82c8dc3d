// Stand-in of the Unity engine (not the engine itself): box colliders and ray casts against them.
// Boxes follow their object's position and scale; rotation is not applied to them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>The hits of the ray on enabled colliders whose layer is in the mask, in no set order
        /// (here the order the colliders were added), as the engine promises none.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            Vector3 dir = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Component c in Host.RunningComponents())
            {
                BoxCollider box = c as BoxCollider;
                if (box == null || !box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0)
                    continue;
                Vector3 center = box.transform.TransformPoint(box.center);
                Vector3 half = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
                float enter = 0f, exit = maxDistance;
                bool missed = false;
                for (int axis = 0; axis < 3 && !missed; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                    float lo = (axis == 0 ? center.x - half.x : axis == 1 ? center.y - half.y : center.z - half.z);
                    float hi = (axis == 0 ? center.x + half.x : axis == 1 ? center.y + half.y : center.z + half.z);
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        missed = o < lo || o > hi;
                        continue;
                    }
                    float t0 = (lo - o) / d, t1 = (hi - o) / d;
                    enter = Mathf.Max(enter, Mathf.Min(t0, t1));
                    exit = Mathf.Min(exit, Mathf.Max(t0, t1));
                    missed = enter > exit;
                }
                // A ray that starts inside a box does not hit it.
                if (!missed && enter > 0f)
                    hits.Add(new RaycastHit { point = origin + dir * enter, distance = enter, collider = box });
            }
            return hits.ToArray();
        }
    }
}
