/*
 * Builds a flat fan mesh for a lake around this object. Rays are cast outward in the local XZ
 * plane every step degrees, and each ray's nearest hit on the masked layers, or maxRadius if none,
 * becomes a rim vertex. Rim samples too close to their neighbours are dropped, and triangles join
 * the centre vertex to each pair of rim vertices. The result replaces the MeshFilter's mesh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Nirvana
{
	[RequireComponent(typeof(MeshFilter))]
	public sealed class LakeSurface : MonoBehaviour
	{
		[Tooltip("The raycast mask to detect the river border.")][LayerMask][SerializeField]
		private int raycastMask;

		[Tooltip("The step to generate this river.")][SerializeField]
		private float step = 0.1f;

		[Tooltip("The tolerance for each step.")][SerializeField]
		private float tolerance = 1.0f;

		[Tooltip("The max radius for the lake.")][SerializeField]
		private float maxRadius = 50.0f;

		public void BuildMesh()
		{
			// A step outside (0, 360] leaves the current mesh untouched.
			if (step <= 0 || step > 360)
			{
				return;
			}

			List<Vector3> vertices = new List<Vector3>();
			List<Vector3> normals = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();

			// center of the lake
			vertices.Add(Vector3.zero);
			normals.Add(Vector3.up);
			uvs.Add(new Vector2(0.5f, 0.5f));

			int edgeCount = 0;
			for (float angle = 0; angle < 360; angle += step)
			{
				// radiance
				float r0 = angle * Mathf.Deg2Rad;
				float r1 = (angle + step) * Mathf.Deg2Rad;
				Vector3 c0 = new Vector3(Mathf.Sin(r0), 0, Mathf.Cos(r0));
				Vector3 c1 = new Vector3(Mathf.Sin(r1), 0, Mathf.Cos(r1));
				Vector3 p0 = ComputeLakeEdgePoint(c0);
				Vector3 p1 = ComputeLakeEdgePoint(c1);

				// skip a vertex that lies close to both of its neighbours
				bool redundant = false;
				// A sample is dropped only when it lies within tolerance of both the last kept rim
				// vertex and the next sample; vertices.Count >= 2 means at least one rim vertex
				// already exists besides the centre.
				if (angle + step <= 360.0f && vertices.Count >= 2)
				{
					// previous vertex
					Vector3 pv = vertices[vertices.Count - 1];
					bool closeA = (pv - p0).magnitude < tolerance;
					bool closeB = (p1 - p0).magnitude < tolerance;
					redundant = closeA && closeB;
				}

				if (!redundant)
				{
					vertices.Add(p0);
					normals.Add(Vector3.up);
					// The unit direction maps from [-1, 1] to [0, 1], so 90 degrees, (1, 0, 0),
					// gives UV (1, 0.5).
					uvs.Add(new Vector2(0.5f * (c0.x + 1), 0.5f * (c0.z + 1)));
					++edgeCount;
				}
			}

			// triangles
			int[] triangles = new int[3 * edgeCount];
			for (int i = 0; i < edgeCount; ++i)
			{
				int i3 = 3 * i;
				int next = i + 1;

				// Vertex 0 is the centre and rim vertices are 1..edgeCount; with 4 rim vertices
				// the triangles are (0,1,2), (0,2,3), (0,3,4) and the last wraps to (0,4,1).
				if (i == edgeCount - 1)
				{
					triangles[i3] = 0;
					triangles[i3 + 1] = next;
					triangles[i3 + 2] = 1;
				}
				else
				{
					triangles[i3] = 0;
					triangles[i3 + 1] = next;
					triangles[i3 + 2] = next + 1;
				}
			}

			Mesh mesh = new Mesh();
			mesh.name = "Lake Surface";
			mesh.vertices = vertices.ToArray();
			mesh.normals = normals.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = triangles;
			// This replaces the up normals assigned above with ones computed from the triangles.
			mesh.RecalculateNormals();

			MeshFilter meshFilter = GetComponent<MeshFilter>();
			meshFilter.mesh = mesh;
		}

		private Vector3 ComputeLakeEdgePoint(Vector3 inDirection)
		{
			RaycastHit[] hits = Physics.RaycastAll(transform.position, transform.rotation * inDirection, maxRadius, raycastMask);
			if (hits != null && hits.Length > 0)
			{
				// The hits come in no set order; the nearest is the shore.
				System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
				return transform.InverseTransformPoint(hits[0].point);
			}
			else
			{
				// With no hit, the rim point sits maxRadius out along the local direction, in the
				// same local space as converted hit points.
				return maxRadius * inDirection;
			}
		}
	}
}
