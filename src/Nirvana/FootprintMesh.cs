/*
 * Keeps footprints as quads in one mesh, used as a ring buffer. Initialize must run before
 * AppendFootprint, because it allocates the arrays and binds the mesh. Each append fills one slot
 * with four vertices, normals, two UV sets and six indices, then moves to the next slot and
 * uploads the whole arrays to the mesh again. After maxFootprints appends it wraps to slot 0 and
 * overwrites the oldest footprint. Slots not yet written keep zeroed indices, so they form
 * degenerate triangles.
 */
using UnityEngine;

namespace Nirvana {
  [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
  public sealed class FootprintMesh : MonoBehaviour {
    private Mesh mesh;
    private Vector3[] vertices;
    private Vector3[] normals;
    private Vector2[] uv1s;
    private Vector2[] uv2s;
    private int[] indices;

    /// <summary>
    /// Slot written by the next append, kept in the range 0 to maxFootprints minus 1.
    /// </summary>
    private int footprintIndex;
    private int maxFootprints = 64;

    internal void Initialize(int maxFootprints, Material material) {
      this.maxFootprints = maxFootprints;
      var theRenderer = GetComponent<Renderer>();
      if (theRenderer != null) {
        theRenderer.sharedMaterial = material;
      }

      // Each quad needs four vertices and six indices. For 64 footprints that is 256 vertices and
      // 384 indices.
      this.vertices = new Vector3[4 * this.maxFootprints];
      this.normals = new Vector3[4 * this.maxFootprints];
      this.uv1s = new Vector2[4 * this.maxFootprints];
      this.uv2s = new Vector2[4 * this.maxFootprints];
      this.indices = new int[6 * this.maxFootprints];

      // On re-initialization the arrays are replaced, but the existing mesh is kept.
      if (this.mesh == null) {
        var filter = GetComponent<MeshFilter>();
        if (filter.mesh == null) {
          filter.mesh = new Mesh();
        }

        this.mesh = filter.mesh;
        this.mesh.name = "Footprints Mesh";
      }
    }

    internal void AppendFootprint(Vector3 pos, Vector3 fwd, Vector3 rht, Footprint footprint) {
      var size = footprint.Size;
      var yOffset = Vector3.up * footprint.GroundOffset;

      // Specify vertices
      int ltStart = 4 * this.footprintIndex;
      // With the default size of 0.15 by 0.5, the corners sit 0.25 forward or back and 0.075 left
      // or right of pos.
      var topLeft = pos + fwd * size.y * 0.5f + -rht * size.x * 0.5f;
      this.vertices[ltStart] = topLeft + yOffset;
      this.normals[ltStart] = Vector3.up;

      int rtStart = 4 * this.footprintIndex + 1;
      var topRight = pos + fwd * size.y * 0.5f + rht * size.x * 0.5f;
      this.vertices[rtStart] = topRight + yOffset;
      this.normals[rtStart] = Vector3.up;

      int lbStart = 4 * this.footprintIndex + 2;
      var botLeft = pos + -fwd * size.y * 0.5f + -rht * size.x * 0.5f;
      this.vertices[lbStart] = botLeft + yOffset;
      this.normals[lbStart] = Vector3.up;

      int rbStart = 4 * this.footprintIndex + 3;
      var botRight = pos + -fwd * size.y * 0.5f + rht * size.x * 0.5f;
      this.vertices[rbStart] = botRight + yOffset;
      this.normals[rbStart] = Vector3.up;

      // Specify uvs
      int uvsStart = 4 * this.footprintIndex;
      this.uv1s[uvsStart] = footprint.Uv1;
      this.uv1s[uvsStart+1] = footprint.Uv2;
      this.uv1s[uvsStart+2] = footprint.Uv3;
      this.uv1s[uvsStart+3] = footprint.Uv4;

      // x holds the absolute expiry time and y holds the fadeout. For example, placing at 10 s
      // with a duration of 5 gives (15, 1).
      var uv2 = new Vector2(Time.timeSinceLevelLoad + footprint.Duration, footprint.Fadeout);
      this.uv2s[uvsStart] = uv2;
      this.uv2s[uvsStart+1] = uv2;
      this.uv2s[uvsStart+2] = uv2;
      this.uv2s[uvsStart+3] = uv2;

      // Specify indices
      int indicesStart = 6 * this.footprintIndex;
      int origStart = 4 * this.footprintIndex;

      // Two triangles, (0,1,2) and (2,1,3), share the top-right to bottom-left diagonal. Slot 2
      // uses vertices 8 to 11 and indices 12 to 17.
      this.indices[indicesStart] = origStart;
      this.indices[indicesStart+1] = origStart + 1;
      this.indices[indicesStart+2] = origStart + 2;

      this.indices[indicesStart+3] = origStart + 2;
      this.indices[indicesStart+4] = origStart + 1;
      this.indices[indicesStart+5] = origStart + 3;

      this.footprintIndex++;
      // Wrapping here makes the next append overwrite the oldest quad.
      if (this.footprintIndex >= this.maxFootprints) {
        this.footprintIndex = 0;
      }

      // Assign data to the mesh
      this.mesh.vertices = this.vertices;
      this.mesh.normals = this.normals;
      this.mesh.uv = this.uv1s;
      this.mesh.uv2 = this.uv2s;
      this.mesh.triangles = this.indices;
      // The vertices changed, so the bounds are recomputed to cover the new quad for culling.
      this.mesh.RecalculateBounds();
    }
  }
}
