// Stand-in of the Unity engine (not the engine itself): cameras, meshes, renderers and materials as
// data. Nothing is drawn; the frame only sends OnPreCull and OnPostRender to each camera's object.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float aspect { get; set; } = 16f / 9f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        public Matrix4x4 projectionMatrix
        {
            get { return Matrix4x4.Perspective(this.fieldOfView, this.aspect, this.nearClipPlane, this.farClipPlane); }
        }

        /// <summary>World to camera space, where the camera looks down -z.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 flip = Matrix4x4.identity;
                flip.m22 = -1f;
                return flip * Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(this.transform.rotation), Vector3.one) *
                       Matrix4x4.TRS(-this.transform.position, Quaternion.identity, Vector3.one);
            }
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, while Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.name = shader == null ? string.Empty : shader.name;
        }

        /// <summary>
        /// Only the name and main texture are copied here; Unity copies the shader and all
        /// properties.
        /// </summary>
        public Material(Material source)
        {
            this.name = source.name;
            this.mainTexture = source.mainTexture;
        }

        public Texture mainTexture { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }

        public void RecalculateNormals()
        {
            Vector3[] result = new Vector3[this.vertices.Length];
            for (int i = 0; i + 2 < this.triangles.Length; i += 3)
            {
                int a = this.triangles[i], b = this.triangles[i + 1], c = this.triangles[i + 2];
                Vector3 n = Vector3.Cross(this.vertices[b] - this.vertices[a], this.vertices[c] - this.vertices[a]);
                result[a] += n;
                result[b] += n;
                result[c] += n;
            }
            for (int i = 0; i < result.Length; i++)
                result[i] = result[i].normalized;
            this.normals = result;
        }

        public void RecalculateBounds()
        {
            if (this.vertices.Length == 0)
            {
                this.bounds = new Bounds();
                return;
            }
            Vector3 min = this.vertices[0], max = this.vertices[0];
            foreach (Vector3 v in this.vertices)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            this.bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials { get; set; } = new Material[0];

        public Material sharedMaterial
        {
            get { return this.sharedMaterials.Length > 0 ? this.sharedMaterials[0] : null; }
            set { this.sharedMaterials = new[] { value }; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }
}
