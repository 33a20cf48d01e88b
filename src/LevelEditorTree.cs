/*
 * Randomises the scale and yaw of a placed object and snaps it onto ground found by a downward
 * raycast. Flags checked in Start and in the edit-mode Update drive this work. Each flag clears
 * itself after one run, except height adjustment while doUpdate is set. Outside the editor the
 * component destroys itself in Start.
 */
using UnityEngine;

[AddComponentMenu("Level/Generic Objects/Tree")]
[ExecuteInEditMode]
public class LevelEditorTree : LevelObjectModifier {
	
	public bool useRenderBounds;
	public bool isBillboard;
	public bool random_scale;
	
	private Vector3 original_scale;
	public float FinalRandomScale;
	
	void Start() {
		if(!Application.isEditor) {
			DestroyImmediate(this);
			return;
		}
		
		if(!gameObject.active)
			return;
		
		if(random_scale)
			Scale();
		
		if(random_rotation)
			Rotate();
	}
	
	void Awake () {
		// The scale is captured in Awake, before Start can call Scale, so repeated rescales start
		// from the original and do not compound. For example, an original scale of 2 with a factor
		// of 0.8 always gives 1.6.
		original_scale = transform.localScale;
	}
	
	public void Scale() {
		var scale = 1.0f;
		
		var levelObject = GetComponent(typeof(LevelObjectVariation)) as LevelObjectVariation;
		if (levelObject != null)
			scale = levelObject.randomScaleMin + Random.value * (levelObject.randomScaleMax - levelObject.randomScaleMin);
		else
			scale = 0.75f + Random.value * 0.5f;
		
		FinalRandomScale = scale;
		transform.localScale = original_scale * scale;
		
		random_scale = false;
	}
	
	public void Rotate() {
		if(!isBillboard)
			transform.rotation = Quaternion.AngleAxis(Random.value * 360, Vector3.up);
		else {
			// A billboard faces the LevelArea at its own height, so it turns only around the
			// vertical axis.
			var lk = GameObject.FindObjectOfType(typeof(LevelArea)) as LevelArea;
			transform.LookAt(new Vector3(lk.transform.position.x, transform.position.y, lk.transform.position.z));
		}
		
		random_rotation = false;
	}
	
	void Update() {
		if(random_scale)
			Scale();
		
		if(random_rotation)
			Rotate();
		
		if(height_adjustment)
			AdjustHeight();
	}
	
	public void AdjustHeight () {
		RaycastHit hit;
		var localPos = transform.position;
		localPos.y = 100;
		if (Physics.Raycast (localPos, -Vector3.up, out hit, 200.0f, GroundLayers)) {
			if(renderer!=null && useRenderBounds) {
				var point = hit.point;
				// Lifts the object by the distance from its pivot to the bottom of its render
				// bounds, so its lowest point rests on the ground plus floor_offset.
				localPos.y = point.y + Mathf.Abs(renderer.bounds.min.y - transform.position.y) + floor_offset;
			} else {
				localPos.y = hit.point.y + floor_offset;
			}
			gameObject.transform.position =	localPos;
			if(normal_adjustment) {
				transform.rotation = Quaternion.FromToRotation(transform.up, hit.normal) * transform.rotation;
			} else if(!isBillboard)
				transform.eulerAngles = Vector3.zero;
		}
		if(!doUpdate)
			height_adjustment = false;
	}
	
}
