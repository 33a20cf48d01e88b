/*
 * Scatters points over the local unit square or disc of a box transform, optionally leaving a
 * hollow centre, drops each point onto ground colliders with a downward raycast, and moves child
 * transforms onto those points. Update runs in edit mode too and polls inspector flags:
 * updatePositions regenerates the points, updateChildren moves the children and removeChildren
 * destroys them. Each job clears its own flag. Positions are stored in box-local space and
 * converted with box.TransformPoint when used.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Level/Clusters/Area")]
public class AreaCluster : MonoBehaviour {
	
	public GameObject[] prefabs;
	
	[HideInInspector]
	public int curPrefab;
	
	public int count;
	
	public bool showGUI;
	
	public bool updatePositions;
	
	public Vector3[] positions;
	
	public Transform box;
	public Transform lookAt;
	
	public bool isCircular;
	public bool isBillboard;
	
	public bool isHollow;
	
	public Transform[] children;
	
	public LayerMask ground = LayerManager.CreateInclusiveMask(LayerKind.WalkableRayCast, LayerKind.SlidableRayCast, LayerKind.HillRayCast);
	
	public bool updateChildren;
	public bool removeChildren;
	
	public Color drawColor = Color.red;
	
	/// <summary>
	/// Standart hollow width of 0.5
	/// </summary>
	public float hollowWidth = 0.5f;

	
	/// <summary>
	/// Uses DestroyImmediate so children are removed at once in edit mode. Null entries are
	/// skipped, and curPrefab starts again from 0.
	/// </summary>
	public void RemoveChilds() {
		curPrefab = 0;
		
		if(children != null && ( children.Length > 0) ) {
			for(var i = 0; i < children.Length; i++ ) {
				if(children[i] != null)
					DestroyImmediate(children[i].gameObject);
			}
		}
		children = null;
		
		removeChildren = false;
	}
	
	public void UpdateChilds() {
		if(children != null) {
			for(var i = 0; i < count && i < children.Length; i++) {
				if(children[i] == null) continue;
				children[i].position = box.TransformPoint(positions[i]);
				
				if(lookAt != null) children[i].LookAt(lookAt);
			}
		}
		
		updateChildren = false;
	}
	
	private void GetPositions() {
		positions = new Vector3[count];
		// Half the hollow width, capped at 0.495 so it stays below the 0.5 half-extent. For
		// example, hollowWidth 0.5 gives 0.25.
		var dist = (isHollow ? Mathf.Min(0.495f, hollowWidth / 2) : 0);
		for(var i = 0; i < count; i++) {
			if(isCircular) {
				positions[i] = (Random.insideUnitSphere * 0.5f);
				positions[i].y = 0;
				
				// A point inside the hollow is redrawn by stepping i back. For example, with dist
				// 0.25 a point at radius 0.1 is rejected.
				if(positions[i].magnitude < dist) {
					i--;
					continue;
				}
			} else {
				positions[i].x = -0.5f + Random.value;
				positions[i].y = 0;
				positions[i].z = -0.5f + Random.value;
				
				// For example, with dist 0.25 the point (0.1, 0.4) is rejected because |x| < 0.25.
				if(Mathf.Abs(positions[i].x) < dist || Mathf.Abs(positions[i].z) < dist) {
					i--;
					continue;
				}
			}
			
			AdjustHeight(i);
		}
		updatePositions = false;
	}
	
	public void AdjustHeight(int i) {
		RaycastHit hit;
		
		var pos = box.TransformPoint(positions[i]);
		// The ray starts at world height 100 and runs 200 units down. If it misses, the local y
		// keeps the 0 set during generation.
		pos.y = 100f;
		if(Physics.Raycast(pos, Vector3.down, out hit, 200f, ground)) {
			positions[i].y = box.InverseTransformPoint(hit.point).y;
		}
	}
	
	void Update() {
		if(updatePositions) GetPositions();
		// Regenerates only when count grows past the array. A smaller count reuses the existing
		// points, because every loop stops at count.
		if(count > positions.Length) GetPositions();
		
		if(updateChildren) UpdateChilds();
		
		if(removeChildren) RemoveChilds();
	}
	
	void OnDrawGizmos() {
		if(showGUI) {
			Gizmos.color = drawColor;
			
			if(lookAt != null)
				Gizmos.DrawLine(box.position, lookAt.position);
			
			if(positions != null) {
				for(var i = 0; i < count; i++) {
					Gizmos.DrawCube(box.TransformPoint(positions[i]), Vector3.one);
				}
			}
		}
	}
}
