/*
 * Describes a prefab that can be instanced: its shared mesh and materials, optional effect
 * settings, and the shape of its collider when that collider is a capsule. The mesh filter and
 * capsule collider are looked up once and cached in fields. For any other collider, or none, the
 * collider properties return zero.
 */
using UnityEngine;

[AddComponentMenu("Level/Instancing/Instance Prefab")]
public class InstancePrefab : MonoBehaviour {
	
	public bool AllowPhysics;
	public bool AllowDestruction;
	
	MeshFilter filter;
	
	[HideInInspector]
	public Mesh Mesh {
		get {
			if (filter == null) {
				filter = GetComponent<MeshFilter>();
			}
			return filter.sharedMesh;
		}
	}
	
	public GameObject[] effects;
	public Mesh effectMesh;
	public Material effectMaterial;
	public float effectProbability;
	public bool effectAtNightOnly;
	public bool hasEffects {
		// Looks only at the effects array; effectMesh and effectMaterial are not checked.
		get { return effects.Length > 0; }
	}

	[HideInInspector]
	public Material[] Materials {
		get { return renderer.sharedMaterials; }
	}

	CapsuleCollider Collider;
	[HideInInspector]
	public bool hasCollider {
		// Each collider property checks this first, so the cast to CapsuleCollider below only runs
		// on a capsule.
		get { return collider != null && collider is CapsuleCollider; }
	}
	[HideInInspector]
	public float colliderRadius {
		get {
			if (!hasCollider) {
				return 0f;
			}
			if (Collider == null) {
				Collider = (CapsuleCollider) collider;
			}
			return Collider.radius;
		}
	}
	[HideInInspector]
	public float colliderHeight {
		get {
			if (!hasCollider) {
				return 0f;
			}
			if (Collider == null) {
				Collider = (CapsuleCollider) collider;
			}
			return Collider.height;
		}
	}
	[HideInInspector]
	public Vector3 colliderOffset {
		get {
			if (!hasCollider) {
				return Vector3.zero;
			}
			if (Collider == null) {
				Collider = (CapsuleCollider) collider;
			}
			return Collider.center;
		}
	}
}
