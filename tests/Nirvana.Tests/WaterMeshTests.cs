/*
 * Tests for the lake and river mesh builders. The builders cast rays against box colliders on the
 * shore layer to place water edges and banks. Each test places walls and sets each builder's
 * fields with Host.Set: raycastMask, step, and for rivers path and maxWidth. It then calls
 * BuildMesh and checks the MeshFilter's vertices and triangles. Walls on layers outside the mask
 * are expected to be ignored, and where no wall is hit the edge lies at a maximum distance.
 */
using System.Linq;
using Nirvana;
using UnityEngine;
using Xunit;

namespace Nirvana.Tests
{
    public class WaterMeshTests
    {
        /// <summary>
        /// Layer 8 is the first of Unity's user layers. The builders' mask holds only this layer's
        /// bit.
        /// </summary>
        private const int ShoreLayer = 8;

        public WaterMeshTests()
        {
            Host.LoadScene();
        }

        private static void Wall(Vector3 center, Vector3 size, int layer)
        {
            GameObject wall = new GameObject("Wall");
            wall.layer = layer;
            wall.transform.position = center;
            // The wall is a box collider of the given size centred on center, so each face lies
            // half the size away from it.
            wall.AddComponent<BoxCollider>().size = size;
        }

        private static T NewBuilder<T>(float step) where T : MonoBehaviour
        {
            T builder = new GameObject(typeof(T).Name).AddComponent<T>();
            Host.Set(builder, "raycastMask", 1 << ShoreLayer);
            Host.Set(builder, "step", step);
            return builder;
        }

        private static Vector3[] Vertices(Component builder)
        {
            return builder.GetComponent<MeshFilter>().mesh.vertices;
        }

        [Fact]
        public void LakeEdgesLieOnTheShoreWallsOfTheMaskOrAtMaxRadius()
        {
            // A shore wall 5 ahead (+z), behind a farther one made first, and one 5 to the right (+x)
            // on a layer outside the mask.
            Wall(new Vector3(0f, 0f, 20.5f), new Vector3(100f, 10f, 1f), ShoreLayer);
            // This wall's near face is at z = 5.5 - 0.5 = 5. The wall made first has its face at z
            // = 20, further out along the same ray.
            Wall(new Vector3(0f, 0f, 5.5f), new Vector3(100f, 10f, 1f), ShoreLayer);
            // Its face is at x = 5, but the wall is on layer 9, outside the mask.
            Wall(new Vector3(5.5f, 0f, 0f), new Vector3(1f, 10f, 100f), ShoreLayer + 1);
            // A step of 90 degrees gives four rays: +z, +x, -z and -x, in the order the vertices
            // show.
            LakeSurface surface = NewBuilder<LakeSurface>(90f);
            LakeBorder border = NewBuilder<LakeBorder>(90f);

            surface.BuildMesh();
            border.BuildMesh();

            // The centre comes first, then one edge per ray. The +z ray stops at the nearer wall,
            // at 5. The +x ray ignores the wall on layer 9 and stops at radius 50. Four triangles
            // of 3 indices make 12.
            Assert.Equal(new[] { Vector3.zero, new Vector3(0f, 0f, 5f), new Vector3(50f, 0f, 0f), new Vector3(0f, 0f, -50f), new Vector3(-50f, 0f, 0f) },
                         Vertices(surface));
            Assert.Equal(12, surface.GetComponent<MeshFilter>().mesh.triangles.Length);
            // Each edge gets a pair of border vertices: the edge itself and a point 0.25 back
            // toward the centre. Four edges give 8 vertices.
            Assert.Equal(new[] { new Vector3(0f, 0f, 5f), new Vector3(0f, 0f, 4.75f), new Vector3(50f, 0f, 0f), new Vector3(49.75f, 0f, 0f) },
                         Vertices(border).Take(4));
            Assert.Equal(8, Vertices(border).Length);
        }

        [Fact]
        public void AStepOfZeroOrOverAFullTurnOrPathLeavesTheMeshAsItWas()
        {
            Spline path = new GameObject("Path").AddComponent<Spline>();
            Host.Set(path, "points", new[] { Vector3.zero, new Vector3(0f, 0f, 10f) });
            // The test expects each of these steps to be rejected: 0 and 361 for the lakes, 0 and
            // 1.5 for the rivers.
            Component[] builders =
            {
                NewBuilder<LakeSurface>(0f), NewBuilder<LakeBorder>(361f),
                Host.Set(NewBuilder<RiverSurface>(0f), "path", path), Host.Set(NewBuilder<RiverBorder>(1.5f), "path", path)
            };

            ((LakeSurface)builders[0]).BuildMesh();
            ((LakeBorder)builders[1]).BuildMesh();
            ((RiverSurface)builders[2]).BuildMesh();
            ((RiverBorder)builders[3]).BuildMesh();

            Assert.All(builders, b => Assert.Null(b.GetComponent<MeshFilter>().mesh));
        }

        [Fact]
        public void RiverRunsTheWholePathWithBanksOnWallsOrHalfMaxWidthOutHoweverItIsTurned()
        {
            // The river as it stands, then turned a quarter about y so that its path runs along +x;
            // boxes do not turn, so the walls' sizes are turned by hand.
            foreach (bool turned in new[] { false, true })
            {
                Host.LoadScene();
                // (0, √½, 0, √½) is a quarter turn about y, which takes local +z to +x.
                Quaternion turn = turned ? new Quaternion(0f, Mathf.Sqrt(0.5f), 0f, Mathf.Sqrt(0.5f)) : Quaternion.identity;
                // A straight path along local +z, away from the origin, with a bank wall 1.25 to
                // its +x side and one 2 to its -x side.
                Vector3 origin = new Vector3(100f, 0f, 50f);
                Vector3 size = turned ? new Vector3(40f, 10f, 1f) : new Vector3(1f, 10f, 40f);
                // Unturned, the wall centred 1.75 out has its near face at 1.25, and the one at
                // -2.5 has its face at -2. Both lie within half of maxWidth 6, so both banks hit
                // walls.
                Wall(origin + turn * new Vector3(1.75f, 0f, 10f), size, ShoreLayer);
                Wall(origin + turn * new Vector3(-2.5f, 0f, 10f), size, ShoreLayer);
                Spline path = new GameObject("Path").AddComponent<Spline>();
                path.transform.position = origin;
                Host.Set(path, "points", new[] { Vector3.zero, new Vector3(0f, 0f, 20f) });
                RiverSurface surface = Host.Set(NewBuilder<RiverSurface>(0.1f), "path", path);
                RiverBorder border = Host.Set(NewBuilder<RiverBorder>(0.1f), "path", path);
                // Vertices are in the builders' local space, so the expected values are the same
                // whether or not the builders are turned.
                surface.transform.position = border.transform.position = origin;
                surface.transform.localRotation = border.transform.localRotation = turn;
                Host.Set(surface, "maxWidth", 6f);
                Host.Set(border, "maxWidth", 6f);

                surface.BuildMesh();
                border.BuildMesh();

                // Sections at the first two samples and the last; the straight ones between are dropped.
                Vector3[] water = Vertices(surface);
                // Three sections of 3 vertices each: right bank, centre line, left bank.
                Assert.Equal(9, water.Length);
                Assert.Equal(new[] { new Vector3(1.25f, 0f, 0.5f), new Vector3(0f, 0f, 0.5f), new Vector3(-2f, 0f, 0.5f) }, water.Take(3));
                Assert.Equal(new[] { new Vector3(1.25f, 0f, 20.5f), new Vector3(0f, 0f, 20.5f), new Vector3(-2f, 0f, 20.5f) }, water.Skip(6));
                // Two gaps between sections, each of 4 triangles of 3 indices, make 24.
                Assert.Equal(24, surface.GetComponent<MeshFilter>().mesh.triangles.Length);

                Vector3[] banks = Vertices(border);
                // Three sections of 4 vertices each. The last section has edge and inner points
                // 0.25 apart on each side: 1.25 and 1, then -1.75 and -2.
                Assert.Equal(12, banks.Length);
                Assert.Equal(new[] { new Vector3(1.25f, 0f, 20.5f), new Vector3(1f, 0f, 20.5f), new Vector3(-1.75f, 0f, 20.5f), new Vector3(-2f, 0f, 20.5f) },
                             banks.Skip(8));
            }
        }
    }
}
