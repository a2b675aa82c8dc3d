/*
 * Builds a flat ring mesh that follows a shoreline around the object. BuildMesh casts rays outward
 * in the local XZ plane every step degrees through GetRaycastResult, which returns the nearest hit
 * or a point at full radius. Each kept point becomes an outer vertex paired with an inner vertex
 * placed borderWidth closer to the centre. The pairs are stitched into quads and the mesh is
 * assigned to the required MeshFilter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// The component which responsible for generate the lake border of the lake.
    /// </summary>
    [RequireComponent(typeof(MeshFilter))]
    public sealed class LakeBorder : MonoBehaviour
    {
        /// <summary>
        /// Layer bit mask passed to Physics.RaycastAll, so only colliders on these layers count as
        /// shore.
        /// </summary>
        [LayerMask]
        [SerializeField, Tooltip("The raycast mask to detect the river border.")]
        private int raycastMask;

        /// <summary>
        /// Angle in degrees between rays; BuildMesh does nothing unless it is above 0 and at most
        /// 360.
        /// </summary>
        [SerializeField, Tooltip("The step to generate this river.")]
        private float step = 0.1f;

        [SerializeField, Tooltip("The tolerance for each step.")]
        private float tolerance = 1.0f;

        [SerializeField, Tooltip("The max radius for the lake.")]
        private float maxRadius = 50.0f;

        [SerializeField, Tooltip("The border width of this lake.")]
        private float borderWidth = 0.25f;

        public void BuildMesh()
        {
            if (step <= 0 || step > 360)
                return;

            List<Vector3>  vertices = new List<Vector3>();
            List<Vector3>  normals  = new List<Vector3>();
            List<Vector2>  uvs      = new List<Vector2>();
            int pairCount = 0;

            for (float degree = 0; degree < 360; degree += step)
            {
                float radian = degree * Mathf.Deg2Rad;
                float nextRadian = (degree + step) * Mathf.Deg2Rad;
                // Degree 0 points along local +Z and 90 along +X, since sin feeds x and cos feeds
                // z.
                Vector3 dir      = new Vector3(Mathf.Sin(radian), 0, Mathf.Cos(radian));
                Vector3 nextDir  = new Vector3(Mathf.Sin(nextRadian), 0, Mathf.Cos(nextRadian));
                Vector3 point1   = GetRaycastResult(dir);
                Vector3 point2   = GetRaycastResult(nextDir);
                bool redundant = false;
                // The first pair, and a final step whose next angle passes 360, are always kept;
                // otherwise a point is dropped when both the last added vertex and the next ray's
                // point lie within tolerance of it.
                if (degree + step <= 360)
                {
                    if (vertices.Count >= 2)
                    {
                        Vector3 lastPoint = vertices[vertices.Count - 1];
                        bool t1 = (lastPoint - point1).magnitude < tolerance;
                        bool t2 = (point2 - point1).magnitude < tolerance;
                        redundant = t1 && t2;
                    }
                }
                if (!redundant)
                {
                    // Inner edge, pulled back toward the centre along the ray by borderWidth.
                    Vector3 point3 = point1 - borderWidth * dir;
                    vertices.Add(point1);
                    vertices.Add(point3);
                    normals.Add(Vector3.up);
                    normals.Add(Vector3.up);
                    // U maps dir.x from [-1,1] to [0,1], so 90 degrees gives 1 and 270 gives 0; V
                    // is 0 on the outer edge and 1 on the inner.
                    uvs.Add(new Vector2(0.5f * (dir.x + 1), 0.0f));
                    uvs.Add(new Vector2(0.5f * (dir.x + 1), 1.0f));
                    // The vertex list holds 2 * pairCount entries.
                    pairCount++;
                }
            }

            int[] triangles = new int[6 * pairCount];
            for(int i = 0; i < pairCount; i++)
            {
                int tid = 6 * i; // Triangle index
                int vid = 2 * i; // Vertex index
                // Each pair forms a quad with the next pair; the last pair wraps to vertices 0 and
                // 1 to close the ring, so with three pairs it emits 4,0,5 and 5,0,1.
                if (i == pairCount - 1)
                {
                    triangles[tid + 0] = vid + 0;
                    triangles[tid + 1] = 0;
                    triangles[tid + 2] = vid + 1;
                    triangles[tid + 3] = vid + 1;
                    triangles[tid + 4] = 0;
                    triangles[tid + 5] = 1;
                }
                else
                {
                    triangles[tid + 0] = vid + 0;
                    triangles[tid + 1] = vid + 2;
                    triangles[tid + 2] = vid + 1;
                    triangles[tid + 3] = vid + 1;
                    triangles[tid + 4] = vid + 2;
                    triangles[tid + 5] = vid + 3;
                }
            }

            Mesh mesh = new Mesh();
            mesh.name       = "Lake Border";
            mesh.vertices   = vertices.ToArray();
            mesh.normals    = normals.ToArray();
            mesh.uv         = uvs.ToArray();
            mesh.triangles  = triangles;
            // Replaces the up normals assigned above with ones computed from the triangles.
            mesh.RecalculateNormals();
            var filter = GetComponent<MeshFilter>();
            filter.mesh = mesh;
        }

        private Vector3 GetRaycastResult(Vector3 dir)
        {
            var hits = Physics.RaycastAll(transform.position, transform.rotation * dir, maxRadius, raycastMask);
            if (hits != null && hits.Length > 0)
            {
                // The hits come in no set order; the nearest is the shore.
                System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
                return transform.InverseTransformPoint(hits[0].point);
            }
            else
            {
                // Nothing hit within maxRadius, so the point sits at full radius along the local
                // direction.
                return maxRadius * dir;
            }
        }
    }
}
