/*
 * Asset holding the settings for one kind of footprint. FootprintManager groups footprints by its
 * material, and FootprintMesh reads the rest when building the footprint's quad. Size x spans the
 * right axis and y spans the forward axis. Duration and fadeout are written into the quad's second
 * UV channel.
 */
using UnityEngine;

namespace Nirvana {
  [CreateAssetMenu(fileName = "Footprint", menuName = "Nirvana/Footprint")]
  public sealed class Footprint : ScriptableObject {
    [Tooltip("The material for the footprint.")]
    [SerializeField]
    private Material material;

    /// <summary>
    /// Uv1 to Uv4 map to the quad corners in this order: top-left, top-right, bottom-left,
    /// bottom-right. Together they are the full unit square.
    /// </summary>
    [SerializeField]
    [Tooltip("The uv1 of this footprint.")]
    private Vector2 uv1 = new Vector2(0, 0);

    [Tooltip("The uv2 of this footprint.")]
    [SerializeField]
    private Vector2 uv2 = new Vector2(1, 0);

    [SerializeField]
    [Tooltip("The uv3 of this footprint.")]
    private Vector2 uv3 = new Vector2(0, 1);

    [SerializeField]
    [Tooltip("The uv4 of this footprint.")]
    private Vector2 uv4 = new Vector2(1, 1);

    /// <summary>
    /// The default quad is 0.15 wide and 0.5 long.
    /// </summary>
    [SerializeField]
    [Tooltip("The size of this footprint.")]
    private Vector2 size = new Vector2(0.15f, 0.5f);

    /// <summary>
    /// The duration is added to the level time when the footprint is placed, which gives the stored
    /// expiry time.
    /// </summary>
    [Tooltip("The furation of this footprint.")]
    [SerializeField]
    private float duration = 5.0f;

    [SerializeField]
    [Tooltip("The fadeout of this footprint.")]
    private float fadeout = 1.0f;

    /// <summary>
    /// This offset is applied along world up, not along the surface normal.
    /// </summary>
    [SerializeField]
    [Tooltip("The distance the footprints are places above the surface it is placed upon.")]
    private float groundOffset = 0.02f;

    internal Material Material {
      get { return this.material; }
    }

    internal Vector2 Uv1 {
      get { return this.uv1; }
    }

    internal Vector2 Uv2 {
      get { return this.uv2; }
    }

    internal Vector2 Uv3 {
      get { return this.uv3; }
    }

    internal Vector2 Uv4 {
      get { return this.uv4; }
    }

    internal Vector2 Size {
      get { return this.size; }
    }

    internal float Duration {
      get { return this.duration; }
    }

    internal float Fadeout {
      get { return this.fadeout; }
    }

    internal float GroundOffset {
      get { return this.groundOffset; }
    }
  }
}
