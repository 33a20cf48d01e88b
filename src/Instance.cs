/*
 * A pooled object that takes on an InstancePrefab's mesh, materials, transform, layer, capsule
 * collider and effect settings when activated, and is switched off again for reuse. Initialize
 * must run first. It caches the components, parents the object under InstanceManager.Current and
 * deactivates it; Activate and the effect methods use those caches. On a collision, and only if
 * the prefab allows physics, a Rigidbody is added with the mass and drag chosen in Activate. A
 * coroutine removes it once the body settles.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Level/Instancing/Instance")]
public class Instance : MonoBehaviour {
	
	[HideInInspector]
	public bool PhysicsEnabled;
	[HideInInspector]
	public bool AllowPhysics;
	[HideInInspector]
	public bool AllowDestruction;
	public InstancePrefab Prefab;
	
	private Transform t;
	private MeshFilter m_filter;
	private MeshRenderer m_renderer;
	private CapsuleCollider m_collider;
	private GameObject m_go;
	
	public GameObject[] effects;
	private MeshFilter[] effectMeshFilter;
	
	private float centerOfMassOffsetScale;
	private float targetMass;
	private float targetDrag;
	
	public void Initialize() {
		t = transform;
		m_filter = GetComponent<MeshFilter>();
		m_renderer = (MeshRenderer) renderer;
		m_collider = (CapsuleCollider) collider;
		m_go = gameObject;
		m_go.name = "Instance";
		t.parent = InstanceManager.Current.transform;
		
		m_go.active = false;
		
		// Effect mesh filters are cached in a parallel array. An empty effects array becomes null
		// so ActivateEffects can return early.
		if(effects.Length > 0) {
			effectMeshFilter = new MeshFilter[effects.Length];
			for(var i = 0; i < effects.Length; i++) {
				effectMeshFilter[i] = effects[i].GetComponent<MeshFilter>();
			}
		} else {
			effects = null;
		}
		
		m_go.SetActiveRecursively(false);
	}
	
	public void Activate(InstanceLocation loc, InstancePrefab prefab) {
		Prefab = prefab;
		m_filter.sharedMesh = prefab.Mesh;
		m_renderer.sharedMaterials = prefab.Materials;
		t.position = loc.position;
		t.eulerAngles = loc.rotation;
		t.localScale = loc.scale;
		
		m_go.layer = prefab.gameObject.layer;
		
		if(InstanceManager.useInstanceEffects) {
			// The hierarchy is switched off here, but the root is reactivated at the end of
			// Activate, so only the effect children stay off.
			if(!Prefab.hasEffects || Prefab.effectAtNightOnly && !Environment.Night)
				m_go.SetActiveRecursively(false);
			else
				ActivateEffects();
		}
		
		// Without a prefab collider the capsule becomes a trigger, so it detects contacts but does
		// not block.
		collider.isTrigger = !prefab.hasCollider;
		
		m_collider.radius = prefab.colliderRadius;
		m_collider.height = prefab.colliderHeight;
		m_collider.center = prefab.colliderOffset;
		
		// Shifts the object back by the rotated horizontal collider offset. For example, centre
		// (1,0,0) with no rotation moves it 1 unit along -x.
		t.position -= (t.rotation * new Vector3(m_collider.center.x, 0, m_collider.center.z));
		
		AllowDestruction = prefab.AllowDestruction;
		AllowPhysics = prefab.AllowPhysics;
		// Non-destructible objects get a heavy, high-drag body with the centre of mass lowered
		// further, so a collision barely moves them.
		if(!AllowDestruction) {
			centerOfMassOffsetScale = .75f;
			targetMass = 20000;
			targetDrag = 50;
		} else {
			centerOfMassOffsetScale = .4f;
			targetMass = 100;
			targetDrag = 1;
		}
		
		m_go.active = true;
	}
	
	public void Deactivate() {
		m_go.SetActiveRecursively(false);
	}
	
	public void ActivateEffects() {
		if(effects == null)
			return;
		for(var i = 0; i < effects.Length; i++) {
			if(i < Prefab.effects.Length) {
				effects[i].transform.localPosition = Prefab.effects[i].transform.localPosition;
				effects[i].transform.localScale = Prefab.effects[i].transform.localScale;
				// A probability of 1 or more always shows the effect. Otherwise each effect rolls
				// separately; for example, 0.3 shows it about 30% of the time.
				effects[i].active = Prefab.effectProbability >= 1 ? true : Random.value < Prefab.effectProbability;
				
				effects[i].renderer.sharedMaterial = Prefab.effectMaterial;
				effectMeshFilter[i].sharedMesh = Prefab.effectMesh;
			} else {
				// Effect slots beyond the prefab's effect count are switched off.
				effects[i].active = false;
			}
		}
	}
	
	/// <summary>
	/// Switches off the whole hierarchy, then reactivates only the root, leaving the effect
	/// children inactive.
	/// </summary>
	public void DeactivateEffects() {
		m_go.SetActiveRecursively(false);
		m_go.active = true;
	}
	
	IEnumerator ResetPhysics() {
		// Waits two seconds so the new body can start moving, then checks every frame until its
		// speed drops to 0.1 or below.
		yield return new WaitForSeconds(2);
		while(rigidbody.velocity.magnitude > 0.1f)
			yield return null;
		
		Destroy(rigidbody);
		PhysicsEnabled = false;
	}
	
	void OnCollisionEnter() {
		if(AllowPhysics && !PhysicsEnabled) {
			gameObject.AddComponent<Rigidbody>();
			rigidbody.mass = targetMass;
			rigidbody.drag = targetDrag;
			// For example, capsule height 4, y-scale 1 and factor 0.75 move the centre of mass 3
			// units down.
			rigidbody.centerOfMass -= (Vector3.up * m_collider.height * t.localScale.y) * centerOfMassOffsetScale;
			
			PhysicsEnabled = true;
			// Stops any earlier reset so only one ResetPhysics runs per body.
			StopAllCoroutines();
			StartCoroutine(ResetPhysics());
		}
	}
	
	void OnCollisionExit() {
	
	}
	
	void OnCollisionStay() {
	
	}

	void OnControllerColliderHit() {
	
	}
	
	void OnDrawGizmos() {
		// Draws a gizmo only while a rigidbody exists: an up ray from its world centre of mass.
		if(PhysicsEnabled) {
			Gizmos.DrawRay(
				t.position + (t.rotation * rigidbody.centerOfMass),
				t.up
			);
		}
	}
	
}
