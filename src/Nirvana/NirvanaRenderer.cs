using System.Collections.Generic;
using UnityEngine;

namespace Nirvana {
  /// <summary>
  /// The renderer's data for culling and batching. While enabled it is registered with the
  /// CullingManager, which culls it by its custom bounds.
  /// </summary>
  [AddComponentMenu("Nirvana/Render/Nirvana Renderer")]
  public sealed class NirvanaRenderer : MonoBehaviour {
    [Tooltip("The bounds of this renderer in world space, for culling.")]
    [SerializeField]
    private Bounds[] customBounds;

    private Renderer unityRenderer;
    private LinkedListNode<NirvanaRenderer> node;

    public Bounds[] CustomBounds {
      get { return this.customBounds; }
    }

    public Renderer UnityRenderer {
      get {
        if (this.unityRenderer == null) {
          this.unityRenderer = GetComponent<Renderer>();
        }
        return this.unityRenderer;
      }
    }

    public Material[] Materials {
      get { return this.UnityRenderer.sharedMaterials; }
      set { this.UnityRenderer.sharedMaterials = value; }
    }

    void OnEnable() {
      this.node = CullingManager.Instance.RegisterRenderer(this);
    }

    void OnDisable() {
      CullingManager.Instance.UnregisterRenderer(this.node);
      this.node = null;
    }
  }
}
