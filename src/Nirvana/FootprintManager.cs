/*
 * Sends each footprint to a FootprintMesh chosen by the footprint's material. The first time a
 * material is seen, it creates a new GameObject holding a mesh with room for 64 footprints.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Nirvana {
  public sealed class FootprintManager : Singleton<FootprintManager> {
    private Dictionary<Material, FootprintMesh> footprintMeshes = new Dictionary<Material, FootprintMesh>();

    public void AddFootprint(Vector3 pos, Vector3 fwd, Vector3 rht, Footprint footprint) {
      var material = footprint.Material;

      FootprintMesh mesh;
      // Footprints that share a material are appended to the same mesh object.
      if (!this.footprintMeshes.TryGetValue(material, out mesh)) {
        var newGO = new GameObject("Footprint: " + material.name);
        mesh = newGO.AddComponent<FootprintMesh>();
        mesh.Initialize(64, material);
        this.footprintMeshes.Add(material, mesh);
      }

      mesh.AppendFootprint(pos, fwd, rht, footprint);
    }
  }
}
