/*
 * Tests for camera culling, batch materials and footprint meshes, each run in a scene that Host
 * reloads for every test. Each test builds GameObjects in code and fills private serialized fields
 * by name with Host.Set. It then advances time with Host.RunFrame and checks renderer flags,
 * materials or mesh data. CullProbe is needed because culling state is visible only while the
 * camera renders: it snapshots the watched renderers at OnPreCull. The footprint tests find the
 * one mesh owner per material by the object name "Footprint: " followed by the material name.
 */
using System.Collections.Generic;
using System.Linq;
using Nirvana;
using UnityEngine;
using Xunit;

namespace Nirvana.Tests
{
    /// <summary>
    /// Records, when the camera culls, which renderers are enabled.
    /// </summary>
    public sealed class CullProbe : MonoBehaviour
    {
        /// <summary>
        /// Renderers to sample at each cull. Their order sets the order of the flags in
        /// EnabledAtCull.
        /// </summary>
        public readonly List<Renderer> Watched = new List<Renderer>();
        public readonly List<bool> EnabledAtCull = new List<bool>();

        /// <summary>
        /// Unity sends OnPreCull to scripts on a camera's own object just before that camera culls,
        /// so the probe has to sit on the camera object. This lets the test see flags that the
        /// culling camera changes during rendering and puts back afterwards.
        /// </summary>
        private void OnPreCull()
        {
            // Clearing first means that after several frames the list holds only the latest cull,
            // which is what the asserts compare against.
            this.EnabledAtCull.Clear();
            this.EnabledAtCull.AddRange(this.Watched.Select(r => r.enabled));
        }
    }

    public class RenderingTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so every test starts from a
        /// freshly loaded scene.
        /// </summary>
        public RenderingTests()
        {
            Host.LoadScene();
        }

        /// <summary>
        /// Because bounds is a params array, a call with no bounds passes an empty array, not null.
        /// That gives the "Unbounded" case.
        /// </summary>
        private static MeshRenderer NewRenderer(string name, params Bounds[] bounds)
        {
            GameObject go = new GameObject(name);
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            Host.Set(go.AddComponent<NirvanaRenderer>(), "customBounds", bounds);
            return renderer;
        }

        [Fact]
        public void CullingCameraDisablesRenderersOutsideItsFrustumWhileItRenders()
        {
            // The new object has a default transform, so it sits at the origin and looks down +z.
            // The renderer at z = 10 is in front of it and the ones at z = -10 are behind it.
            GameObject camera = new GameObject("Camera", typeof(CullingCamera));
            CullProbe probe = camera.AddComponent<CullProbe>();
            MeshRenderer front = NewRenderer("Front", new Bounds(new Vector3(0f, 0f, 10f), Vector3.one));
            MeshRenderer behind = NewRenderer("Behind", new Bounds(new Vector3(0f, 0f, -10f), Vector3.one));
            MeshRenderer unbounded = NewRenderer("Unbounded");
            // Hidden is disabled before any frame and is not watched. The check after the frame
            // expects culling not to switch it back on.
            MeshRenderer hidden = NewRenderer("Hidden", new Bounds(new Vector3(0f, 0f, -10f), Vector3.one));
            hidden.enabled = false;
            probe.Watched.AddRange(new Renderer[] { front, behind, unbounded });

            Host.RunFrame(0.02f);
            // During the cull only Behind is off. Unbounded has no bounds to test and stays on.
            Assert.Equal(new[] { true, false, true }, probe.EnabledAtCull);
            // After the frame Behind is enabled again, so the camera puts back what it changed
            // once rendering ends.
            Assert.True(behind.enabled);
            Assert.False(hidden.enabled);

            // Disabling only the NirvanaRenderer component takes Behind out of culling, so at the
            // next cull all three are on.
            behind.GetComponent<NirvanaRenderer>().enabled = false;
            Host.RunFrame(0.02f);
            Assert.Equal(new[] { true, true, true }, probe.EnabledAtCull);
        }

        [Fact]
        public void BatchRendererGivesItsNirvanaRendererACopyOfTheTemplateWithTheTexture()
        {
            Material template = new Material(Shader.Find("Standard")) { name = "Stone" };
            Texture2D texture = new Texture2D(2, 2) { name = "rock" };
            GameObject go = new GameObject("Rock");
            // The object is kept inactive so the fields can be set before the components'
            // activation callbacks run. Unity defers those callbacks until SetActive(true).
            go.SetActive(false);
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            NirvanaRenderer nirvana = go.AddComponent<NirvanaRenderer>();
            Host.Set(Host.Set(go.AddComponent<BatchRenderer>(), "templateMaterial", template), "mainTexture", texture);

            go.SetActive(true);

            Material material = Assert.Single(nirvana.Materials);
            Assert.NotSame(template, material);
            // The expected name is the template's name, a colon, and the texture's ToString, which
            // Unity formats as "name (type)".
            Assert.Equal("Stone:rock (UnityEngine.Texture2D)", material.name);
            Assert.Same(texture, material.mainTexture);
            // The template itself must not get the texture, only the copy does.
            Assert.Null(template.mainTexture);
        }

        [Fact]
        public void BatchRendererFallsBackToTheRendererAndNeedsBothTemplateAndTexture()
        {
            Material template = new Material(Shader.Find("Standard")) { name = "Stone" };
            Texture2D texture = new Texture2D(2, 2) { name = "rock" };
            GameObject plain = new GameObject("Plain");
            GameObject untextured = new GameObject("Untextured");
            plain.SetActive(false);
            untextured.SetActive(false);
            MeshRenderer plainRenderer = plain.AddComponent<MeshRenderer>();
            MeshRenderer untexturedRenderer = untextured.AddComponent<MeshRenderer>();
            // Plain has no NirvanaRenderer, so the textured copy is expected on its MeshRenderer.
            // Untextured has a template but no texture, so no material is expected at all.
            Host.Set(Host.Set(plain.AddComponent<BatchRenderer>(), "templateMaterial", template), "mainTexture", texture);
            Host.Set(untextured.AddComponent<BatchRenderer>(), "templateMaterial", template);

            plain.SetActive(true);
            untextured.SetActive(true);

            Assert.Same(texture, plainRenderer.sharedMaterial.mainTexture);
            Assert.Null(untexturedRenderer.sharedMaterial);
        }

        private static Footprint NewFootprint(string materialName)
        {
            Footprint footprint = ScriptableObject.CreateInstance<Footprint>();
            // The material's name is the key FootprintMeshOf uses to find the mesh that this
            // footprint feeds.
            Host.Set(footprint, "material", new Material(Shader.Find("Decal")) { name = materialName });
            return footprint;
        }

        private static Mesh FootprintMeshOf(string materialName)
        {
            // Single fails when no owner or more than one owner has the name, so this also checks
            // there is exactly one mesh per material.
            FootprintMesh owner = Object.FindObjectsOfType<FootprintMesh>().Single(m => m.name == "Footprint: " + materialName);
            Assert.Equal(materialName, owner.GetComponent<MeshRenderer>().sharedMaterial.name);
            return owner.GetComponent<MeshFilter>().mesh;
        }

        [Fact]
        public void AddFootprintPutsTheQuadInTheMeshOfItsMaterial()
        {
            Footprint footprint = NewFootprint("Boots");
            // One frame of 1 second runs before adding. The expiry the test expects, 5 seconds
            // past the current level time, is stored in uv2.
            Host.RunFrame(1f);
            float expiry = Time.timeSinceLevelLoad + 5f;

            FootprintManager.Instance.AddFootprint(new Vector3(1f, 0f, 2f), Vector3.forward, Vector3.right, footprint);

            Mesh mesh = FootprintMeshOf("Boots");
            // Worked from position (1, 0, 2) with forward +z and right +x. The corners are offset
            // 0.075 along right, 0.25 along forward and 0.02 up. Vertex 0 is x = 1 - 0.075 =
            // 0.925, z = 2 + 0.25 = 2.25.
            Assert.Equal(new Vector3(0.925f, 0.02f, 2.25f), mesh.vertices[0]);
            Assert.Equal(new Vector3(1.075f, 0.02f, 2.25f), mesh.vertices[1]);
            Assert.Equal(new Vector3(0.925f, 0.02f, 1.75f), mesh.vertices[2]);
            Assert.Equal(new Vector3(1.075f, 0.02f, 1.75f), mesh.vertices[3]);
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) }, mesh.uv.Take(4));
            Assert.Equal(new Vector2(expiry, 1f), mesh.uv2[0]);
            // The two triangles 0,1,2 and 2,1,3 share the 1–2 edge and together cover the quad.
            Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, mesh.triangles.Take(6));
        }

        [Fact]
        public void The65thFootprintOfAMaterialReplacesTheFirst()
        {
            Footprint footprint = NewFootprint("Paws");
            // The loop places footprints at x = 0 to 64, one more than the mesh holds.
            for (int i = 0; i < 65; i++)
                FootprintManager.Instance.AddFootprint(new Vector3(i, 0f, 0f), Vector3.forward, Vector3.right, footprint);

            Mesh mesh = FootprintMeshOf("Paws");
            // Capacity is 64 quads of 4 vertices, which is 256 vertices, even after 65 adds.
            Assert.Equal(4 * 64, mesh.vertices.Length);
            // Slot 0 now holds the 65th footprint, at x = 64, so its first corner is at 64 -
            // 0.075. Slot 1 (vertex 4) still holds the second, at x = 1.
            Assert.Equal(64f - 0.075f, mesh.vertices[0].x, 3);
            Assert.Equal(1f - 0.075f, mesh.vertices[4].x, 3);
        }
    }
}
