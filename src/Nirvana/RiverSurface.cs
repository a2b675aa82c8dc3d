using System.Collections.Generic;
using UnityEngine;

namespace Nirvana
{
	[RequireComponent(typeof(MeshFilter))]
	public sealed class RiverSurface : MonoBehaviour
	{
		[Tooltip("The path of this river.")]
		[SerializeField]
		private Spline path;

		[Tooltip("The raycast mask to detect the river border.")][LayerMask][SerializeField]
		private int raycastMask;

		[Tooltip("The offset of this mesh.")][SerializeField]
		private Vector3 offset;

		[Tooltip("The step to generate this river.")][SerializeField]
		private float step = 0.01f;

		[Tooltip("The tolerance for each step.")][SerializeField]
		private float tolerance = 0.1f;

		[Tooltip("The max width of this river.")][SerializeField]
		private float maxWidth = 2.0f;

		public void BuildMesh()
		{
			// Step is a fraction of the spline parameter and must lie in (0, 1]; zero or less
			// would never end the loop.
			if (step <= 0 || step > 1.0f)
			{
				return;
			}

			List<Vector3> vertices = new List<Vector3>();
			List<Vector3> normals = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();

			int sectionCount = 0;
			// start use zero direction
			Vector3 d0 = Vector3.zero;
			for (int i = 0; i * step <= 1.0f; ++i)
			{
				float p = i * step;
				float t0 = p;
				float t1 = p + step;

				Vector3 p0 = path.GetPoint(t0) + offset;
				Vector3 p1 = path.GetPoint(t1) + offset;

				// Past the spline end the previous direction is reused for the last sample.
				if (t1 <= 1.0f)
				{
					d0 = (p1 - p0).normalized;
				}

				Vector3 n0 = Vector3.Cross(Vector3.up, d0).normalized;
				Vector3 n1 = -n0;
				Vector3 c0 = p0 + d0 / 2;

				Vector3 p5 = c0 + 0.5f * maxWidth * n0;
				Vector3 p6 = c0 + 0.5f * maxWidth * n1;

				// detect from the mid to left; the points and directions are local, the rays world,
				// and the hits come in no set order, so the nearest is taken
				RaycastHit[] hits0 = Physics.RaycastAll(transform.TransformPoint(c0), transform.rotation * n0, 0.5f * maxWidth, raycastMask);
				if (hits0 != null && hits0.Length > 0)
				{
					System.Array.Sort(hits0, (a, b) => a.distance.CompareTo(b.distance));
					p5 = transform.InverseTransformPoint(hits0[0].point);
				}

				// detect from the mid to right
				RaycastHit[] hits1 = Physics.RaycastAll(transform.TransformPoint(c0), transform.rotation * n1, 0.5f * maxWidth, raycastMask);
				if (hits1 != null && hits1.Length > 0)
				{
					System.Array.Sort(hits1, (a, b) => a.distance.CompareTo(b.distance));
					p6 = transform.InverseTransformPoint(hits1[0].point);
				}

				// Check the previous three direction to reduce the redundant vertices.

				bool isRedundantVert = false;
				// Two earlier cross-sections of three vertices are needed before a new one can be
				// judged redundant; the last sample is always kept so the mesh reaches the path end.
				if (t1 <= 1.0f && vertices.Count >= 6)
				{
					Vector3 l0 = vertices[vertices.Count - 6];
					Vector3 l1 = vertices[vertices.Count - 5];
					Vector3 l2 = vertices[vertices.Count - 4];

					Vector3 r0 = vertices[vertices.Count - 3];
					Vector3 r1 = vertices[vertices.Count - 2];
					Vector3 r2 = vertices[vertices.Count - 1];

					bool l = IsCoLinear(l0, r0, p5);
					// The middle check uses the centre point c0, the vertex this section stores in
					// the middle.
					bool m = IsCoLinear(l1, r1, c0);
					bool n = IsCoLinear(l2, r2, p6);
					isRedundantVert = l && m && n;
				}

				if (!isRedundantVert)
				{
					vertices.Add(p5);
					vertices.Add(c0);
					vertices.Add(p6);

					normals.Add(Vector3.up);
					normals.Add(Vector3.up);
					normals.Add(Vector3.up);

					// V runs along the spline parameter, U across from left bank (0) through
					// centre (0.5) to right bank (1).
					uvs.Add(new Vector2(0, p));
					uvs.Add(new Vector2(0.5f, p));
					uvs.Add(new Vector2(1.0f, p));

					++sectionCount;
				}
			}

			// Each pair of neighbouring cross-sections gives two quads, four triangles, 12
			// indices; with sectionCount below 1 the size is negative and creation throws.
			int[] triangles = new int[12 * (sectionCount - 1)];
			for (int i = 0; i < sectionCount - 1; ++i)
			{
				int i12 = 12 * i;
				int i3 = 3 * i;

				// left sheet
				triangles[i12 + 0] = i3 + 0;
				triangles[i12 + 1] = i3 + 1;
				triangles[i12 + 2] = i3 + 4;

				triangles[i12 + 3] = i3 + 0;
				triangles[i12 + 4] = i3 + 4;
				triangles[i12 + 5] = i3 + 3;

				// right sheet
				triangles[i12 + 6] = i3 + 1;
				triangles[i12 + 7] = i3 + 2;
				triangles[i12 + 8] = i3 + 5;

				triangles[i12 + 9] = i3 + 1;
				triangles[i12 + 10] = i3 + 5;
				triangles[i12 + 11] = i3 + 4;
			}

			Mesh mesh = new Mesh();
			mesh.name = "River Surface";
			mesh.vertices = vertices.ToArray();
			mesh.normals = normals.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = triangles;
			mesh.RecalculateNormals();

			MeshFilter meshFilter = GetComponent<MeshFilter>();
			meshFilter.mesh = mesh;
		}

		private bool IsCoLinear(Vector3 inVert0, Vector3 inVert1, Vector3 inVert2)
		{
			Vector3 d0 = (inVert0 - inVert1).normalized;
			Vector3 d1 = (inVert1 - inVert2).normalized;
			float dot = Vector3.Dot(d0, d1);
			return Mathf.Abs(Mathf.Abs(dot) - 1.0f) < tolerance;
		}
	}
}
