/*
 * Gives an ad object a random area of an atlas texture. It assigns the atlas material, picks one
 * of texturesUsed at random, names the mesh after the area index and remaps its UVs into that
 * area.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Level/Generic Objects/Ad-Object")]
public class LevelEditorAd : LevelEditorProp {
	
	public AtlasTexture sourceTexture;
	
	public string[] texturesUsed;
	public GameObject adObject;
	
	public void ApplyAtlasTexture() {
		if(adObject == null || sourceTexture == null) return;
		
		adObject.renderer.sharedMaterial = sourceTexture.material;
		var layout = sourceTexture.GetAreaByName(texturesUsed[Random.Range(0, texturesUsed.Length)]);
		
		var filter = adObject.GetComponent<MeshFilter>();
		// Reading filter.mesh gives this object its own mesh instance, so the UV edits do not
		// change the shared asset.
		var mesh = filter.mesh as Mesh;
		mesh.name = name + "_ad_" + layout.ToString("d2");
		adObject.name = mesh.name;
		// For an index below zero the UVs are left unchanged.
		if(layout > -1)
			mesh.uv = sourceTexture.MoveUvsToArea(mesh.uv, layout);
		
		filter.sharedMesh = mesh;
	}
}
