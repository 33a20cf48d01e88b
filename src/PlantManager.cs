/*
 * Scatters decorative copies of prefabs on grass around the driver and keeps them near it.
 * Initialize lets only one manager run and waits for a driver to exist. It then spawns count
 * copies, each run by its own coroutine. Every five seconds each coroutine moves its copy back
 * into range once it falls behind. It stops, destroying the copy, when kill_signal is set or the
 * instance is cleared.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Controller/Plant Manager")]
public class PlantManager : MonoBehaviour {
#region Static Fields
	public static PlantManager instance;
#endregion Static Fields

#region Public Fields
	
	public GameObject[] emit_prefabs;

	[HideInInspector]
	public Transform center;

	public float max_radius = 10;
	public float min_radius = 5;
	
	/// <summary>
	/// Compared against an int counter, so a fractional value rounds up: 10.5 spawns 11 copies.
	/// </summary>
	public float count = 10;
	
	public LayerMask ground;	
	public LayerMask groundPlant;
	
	public bool normal_adjustment;
#endregion Public Fields

#region Private Fields
	
	bool started;
	public bool kill_signal;
#endregion Private Fields

#region Public Methods
	
	public Vector3 NewPosition(float min) {
		// Picks a random heading and a distance from min to min + max_radius around the center.
		return Quaternion.Euler(Vector3.up * Random.value*360.0f) * (Vector3.forward * (min + Random.value*(max_radius))) + center.transform.position;
	}
	
	public Vector3 NewScale (Vector3 size) {
		// Scales by a random factor from 0.75 to 1.25 of the given size.
		return (size * (.75f+Random.value*0.5f));
	}
	
	public bool GetGround (Transform particle) {
        RaycastHit hit;
		var position = particle.position;
		// The ray starts at height 50 and reaches 100 units down, so only ground from y = 50 to y
		// = -50 is found.
		position.y = 50;
		if (Physics.Raycast(position,Vector3.down,out hit, 100, ground)) {
			// Only a hit on the grass layer counts; any other first hit hides the copy instead of
			// placing it.
			if (hit.collider.gameObject.layer == (int)Layers.SrfGras) {
				position.y = hit.point.y;
				particle.position = position;
				if (normal_adjustment) {
			        particle.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
				}
				return true;
			} else {
				return false;
			}
		} else {
			return false; 
		}
	}

#endregion Public Methods
	
#region Private Methods
	
    public IEnumerator ControlParticle(GameObject particle) {
		Transform trans = particle.transform;
		var render = trans.renderer;
		trans.transform.parent = gameObject.transform;
		Vector3 rootScale = particle.transform.localScale;
		trans.rotation = Quaternion.AngleAxis(Random.value*360,Vector3.up);
		trans.position = NewPosition(0);
		trans.localScale = NewScale(rootScale);
		render.enabled = GetGround(trans);
		while (!kill_signal && PlantManager.instance != null) {
			var distance = Vector3.Distance(trans.position,center.position);
			// With min_radius 5 and max_radius 10, a copy farther than 15 is moved to a distance
			// of 5 to 15, so the new spot may be right at the limit again.
			if (distance > max_radius + min_radius) {
				trans.position = NewPosition(min_radius);
				trans.localScale = NewScale (rootScale);
				render.enabled = GetGround(trans);
			}
			yield return new WaitForSeconds (5f);
		}
		Destroy (particle);
	}
	
	public void Initialize() {
		// Any second manager removes its own object at once, so the static instance keeps its
		// first owner.
		if (instance != null) {
			DestroyImmediate (gameObject);
			return;
		}
		instance = this;
		StartCoroutine(Refresh());
	}
    IEnumerator Refresh() {
		// Polls once per frame until a driver exists, because the copies are placed around its
		// transform.
		while (Actor.Driver == null) {
			yield return null;
		}
		
       	center = Actor.Driver.transform;
		kill_signal = false;
		int i;
		int m_i = 0;
		for (i=0; i < count; i++) {
			GameObject newParticle = (GameObject)Instantiate(emit_prefabs[m_i],Vector3.zero,Quaternion.identity);
			StartCoroutine(ControlParticle(newParticle));
			m_i++;
			// Cycles through the prefabs in turn: with 3 prefabs and count 10, they go
			// 0,1,2,0,1,2,0,1,2,0.
			m_i %= emit_prefabs.Length;
		}
		started = true;
	}

#endregion Private Methods
}
