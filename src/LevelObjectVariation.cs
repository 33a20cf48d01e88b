/*
 * Randomizes a placed level object once. Apply picks a uniform scale factor, cancels out the
 * parent's scale and may swap in a random variation set that changes the mesh, material, collider
 * mesh, instance prefab and merge data. It can also randomize the yaw and the material, then
 * destroys the component. MorphTo can be called directly with a set index.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

[Serializable]
public class LevelObjectVariationSet
{
	public Mesh mesh;

	public Material material;

	public InstancePrefab instancePrefab;

	public Mesh mergeMesh;

	public Material mergeMaterial;

	public bool useScaleVariation;

	public Vector3 scaleVariation;
}
[AddComponentMenu("Level/Object Components/Variation")]
public class LevelObjectVariation : MonoBehaviour
{
	public Vector3 baseScale;

	public LevelObjectVariationSet[] variationSets;

	public Material[] randomizeMaterial;

	public float randomScaleMax;

	public float randomScaleMin;

	private float randomScaleFinal;

	public bool randomAngleY;

	public void Apply()
	{
		// A uniform value in [min, max]; for example, min 0.8, max 1.2 and Random.value 0.5 give
		// 1.0.
		randomScaleFinal = randomScaleMin + Random.value * (randomScaleMax - randomScaleMin);
		Vector3 vector = ((!(base.transform.parent != null)) ? Vector3.one : base.transform.parent.localScale);
		// Dividing by the parent's local scale offsets it, so a parent scale of 2 halves
		// baseScale. If the chosen set uses scaleVariation, MorphTo then overwrites baseScale, and
		// that scale is used without this offset.
		baseScale.Scale(new Vector3(1f / vector.x, 1f / vector.y, 1f / vector.z));
		if (variationSets.Length > 0)
		{
			MorphTo(Random.Range(0, variationSets.Length));
		}
		base.transform.localScale = baseScale * randomScaleFinal;
		if (randomAngleY)
		{
			base.transform.rotation = Quaternion.AngleAxis(Random.value * 360f, Vector3.up);
		}
		MeshRenderer meshRenderer = (MeshRenderer)base.renderer;
		if (randomizeMaterial.Length > 0)
		{
			meshRenderer.sharedMaterial = randomizeMaterial[Random.Range(0, randomizeMaterial.Length)];
		}
		// Destroying the component after one run makes the randomization one-shot.
		Object.DestroyImmediate(this);
	}

	public void MorphTo(int Id)
	{
		LevelObjectVariationSet levelObjectVariationSet = variationSets[Id];
		MeshFilter component = GetComponent<MeshFilter>();
		MeshRenderer meshRenderer = (MeshRenderer)base.renderer;
		// Only a MeshCollider is given the new mesh; any other collider type is left unchanged.
		MeshCollider meshCollider = ((!(base.collider == null) && base.collider.GetType() == typeof(MeshCollider)) ? ((MeshCollider)base.collider) : null);
		InstanceHook component2 = GetComponent<InstanceHook>();
		LevelObjectMergeSettings component3 = GetComponent<LevelObjectMergeSettings>();
		if (levelObjectVariationSet.useScaleVariation)
		{
			baseScale = levelObjectVariationSet.scaleVariation;
		}
		if (levelObjectVariationSet.material != null)
		{
			meshRenderer.sharedMaterial = levelObjectVariationSet.material;
		}
		if (levelObjectVariationSet.mesh != null)
		{
			component.sharedMesh = levelObjectVariationSet.mesh;
			if (meshCollider != null)
			{
				meshCollider.sharedMesh = levelObjectVariationSet.mesh;
			}
		}
		if (levelObjectVariationSet.instancePrefab != null && component2 != null)
		{
			component2.instanceObject = levelObjectVariationSet.instancePrefab.gameObject;
		}
		if (component3 != null)
		{
			if (levelObjectVariationSet.mergeMesh != null)
			{
				component3.mergeMesh = levelObjectVariationSet.mergeMesh;
			}
			if (levelObjectVariationSet.mergeMaterial != null)
			{
				component3.mergeMaterial = levelObjectVariationSet.mergeMaterial;
			}
		}
	}
}
