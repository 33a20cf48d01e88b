/*
 * Stores a mesh and a material, and Apply puts them on this object's MeshFilter and renderer as
 * shared assets.
 */
using System;
using UnityEngine;

[AddComponentMenu("Level/Object Components/Merge Settings")]
public class LevelObjectMergeSettings : MonoBehaviour
{
  public Mesh mergeMesh;
  public Material mergeMaterial;

  public void Apply()
  {
    this.GetComponent<MeshFilter>().sharedMesh = this.mergeMesh;
    this.renderer.sharedMaterial = this.mergeMaterial;
  }
}
