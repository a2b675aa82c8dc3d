/*
 * Gives an object a private material copy on Awake, which also runs in the editor because of
 * ExecuteInEditMode. The copy is cloned from the template material and uses the chosen main
 * texture. If either field is unset, nothing happens.
 */
using UnityEngine;

namespace Nirvana {
  [ExecuteInEditMode]
  [AddComponentMenu("Nirvana/Render/Batch Renderer")]
  public sealed class BatchRenderer : MonoBehaviour {
    [Tooltip("The template material.")]
    [SerializeField]
    private Material templateMaterial;

    [Tooltip("The main texture")]
    [SerializeField]
    private Texture mainTexture;

    public Material TemplateMaterial {
      get { return this.templateMaterial; }
    }

    public Texture MainTexture {
      get { return this.mainTexture; }
    }

    private void RebuildMaterial() {
      if (mainTexture == null || templateMaterial == null) { return; }

      // A NirvanaRenderer on the same object takes priority and returns early. The Unity Renderer
      // only receives the material when no NirvanaRenderer is found.
      var renderer = GetComponent<NirvanaRenderer>();
      if (renderer != null) {
        var mat = new Material(templateMaterial);
        mat.name = string.Format("{0}:{1}", templateMaterial.name, mainTexture);
        mat.mainTexture = mainTexture;
        // These hide flags keep the runtime clone out of the hierarchy, saved scenes and builds,
        // so each Awake makes a fresh one.
        mat.hideFlags = HideFlags.DontSave | HideFlags.HideAndDontSave| HideFlags.DontSaveInBuild;
        renderer.Materials = new[] { mat };
        return;
      }

      var unityRenderer = GetComponent<Renderer>();
      if (unityRenderer != null) {
        var mat = new Material(templateMaterial);
        mat.name = string.Format("{0}:{1}", templateMaterial.name, mainTexture);
        mat.mainTexture = mainTexture;
        mat.hideFlags = HideFlags.DontSave | HideFlags.HideAndDontSave | HideFlags.DontSaveInBuild;
        unityRenderer.sharedMaterial = mat;
        return;
      }
    }

    void Awake() {
      RebuildMaterial();
    }
  }
}
