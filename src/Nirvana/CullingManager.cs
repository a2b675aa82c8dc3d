/*
 * Tracks registered NirvanaRenderers in a linked list. RegisterRenderer hands back the node so
 * unregistering needs no search. CullingRenderers turns off enabled renderers whose custom bounds
 * all miss the planes and remembers them; RestoreRenderers turns those back on and empties the
 * list. The two calls must alternate: the assert fails if a cull starts before the previous one
 * was restored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace Nirvana {
  public sealed class CullingManager : Singleton<CullingManager> {
    private LinkedList<NirvanaRenderer> renderers = new LinkedList<NirvanaRenderer>();
    private List<NirvanaRenderer> toRestoreRenderers = new List<NirvanaRenderer>();

    public LinkedListNode<NirvanaRenderer> RegisterRenderer(NirvanaRenderer renderer) {
      return this.renderers.AddLast(renderer);
    }

    public void UnregisterRenderer(LinkedListNode<NirvanaRenderer> node) {
      this.renderers.Remove(node);
    }

    public void CullingRenderers(Plane[] planes) {
      Assert.AreEqual(0, this.toRestoreRenderers.Count);

      var node = this.renderers.First;
      while (node != null) {
        var renderer = node.Value;
        // Next is read before the checks so that the continue below still moves on.
        node = node.Next;

        var bounds = renderer.CustomBounds;
        // Renderers without custom bounds are never culled.
        if (bounds == null || bounds.Length <= 0) { continue; }

        bool visible = false;
        foreach (var bound in bounds) {
          // One box inside the frustum is enough. For example, if box A is outside and box B
          // intersects, the renderer stays visible.
          if (GeometryUtility.TestPlanesAABB(planes, bound)) {
            visible = true;
            break;
          }
        }

        // A renderer that is already disabled is left alone, so restoring does not show it.
        if (!visible && renderer.UnityRenderer.enabled) {
          renderer.UnityRenderer.enabled = false;
          this.toRestoreRenderers.Add(renderer);
        }
      }
    }

    public void RestoreRenderers() {
      for (int i = 0; i< toRestoreRenderers.Count; i++) {
        var renderer = toRestoreRenderers[i];
        renderer.UnityRenderer.enabled = true;
      }

      this.toRestoreRenderers.Clear();
    }
  }
}
