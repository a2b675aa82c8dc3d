/*
 * For each render of the attached camera, it gets the six frustum planes before culling and has
 * CullingManager hide renderers outside them. It restores them after rendering.
 */
using UnityEngine;

namespace Nirvana {
  [AddComponentMenu("Nirvana/Render/Culling Camera")]
  [RequireComponent(typeof(Camera))]
  public sealed class CullingCamera : MonoBehaviour {
    private Camera thisCamera;
    /// <summary>
    /// This is reused every frame instead of allocating new planes.
    /// </summary>
    private Plane[] viewFrustumPlanes = new Plane[6];

    void Awake () {
      this.thisCamera = GetComponent<Camera>();
    }

    void OnPreCull() {
      GeometryUtilityHelper.ExtractPlanes(viewFrustumPlanes, this.thisCamera);
      CullingManager.Instance.CullingRenderers(viewFrustumPlanes);
    }

    void OnPostRender() {
      CullingManager.Instance.RestoreRenderers();
    }
  }
}
