/*
 * Lays a line of prefab copies along the children of a "nodes" transform. Setup subdivides each
 * segment between neighbouring nodes and offsets the points sideways into parallel rows. It
 * projects each point onto the ground and places one prefab copy between each pair of neighbouring
 * points in a row, cycling through the prefabs. The copies live under a "childs" transform that
 * Setup clears first. Each node's orientation, set by facing its predecessor, supplies the
 * sideways direction. OnDrawGizmos reads the arrays Setup fills.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Level/Clusters/Line")]
public class LineCluster : MonoBehaviour {
	
	public Transform nodes;
	
	public List<Transform> _nodeList;
	
	public Transform childs;
	public List<Transform> _childs;
	
	
	public bool updatePositions;
	
	/// <summary>
	/// Deprecated
	/// </summary>
	public int count;
	
	public Vector3[] positions;
	
	public Transform lookAt;
	
	public GameObject[] prefabs;
	
	[HideInInspector]
	public int curPrefab;
	
	public bool showGUI;
	
	/// <summary>
	/// Set true for rotating Cluster-Items to front-facing aspect, recommended for roads.
	/// Keep false for other items.
	/// </summary>
	public bool useRotation;
	public float rotationBase;
	
	public int parallels;
	
	public float parallelBaseOffset;
	public float[] parallelOffsets;
	
	/// <summary>
	/// Set this to 2
	/// </summary>
	public int segmentSubdivision;
	
	
	public Vector3[] mainNodes;
	public Vector3[] mainNodes_right;
	public int mainNodeCount;
	
	public LayerMask ground = LayerManager.CreateInclusiveMask(LayerKind.WalkableRayCast, LayerKind.SlidableRayCast, LayerKind.HillRayCast);
	
	public Color drawColor = Color.red;
	/// <summary>
	/// A static hit shared by all instances, used only as raycast output.
	/// </summary>
	static RaycastHit hit;
	
	public void Setup() {
		parallels = Mathf.Max(1, parallels);
		segmentSubdivision = Mathf.Max(1, segmentSubdivision);
		parallelOffsets = new float[parallels + 1];
		for(var i = 0; i < parallelOffsets.Length; i++) {
			// Row i is offset by parallelBaseOffset * i times a random factor between 0.5 and 1,
			// so row 0 lies on the nodes. For example, base 2, i 3 and a roll of 0.5 give 4.5.
			parallelOffsets[i] = (parallelBaseOffset * i) * (1 + Random.value) / 2;
		}
		
		nodes = transform.FindChild("nodes");
		if(nodes == null) {
			var t = new GameObject("nodes");
			t.transform.parent = transform;
			t.transform.localPosition = Vector3.zero;
			t.transform.localRotation = Quaternion.identity;
			nodes = t.transform;
		}
		
		childs = transform.FindChild("childs");
		if(childs == null) {
			var t = new GameObject("childs");
			t.transform.parent = transform;
			t.transform.localPosition = Vector3.zero;
			t.transform.localRotation = Quaternion.identity;
			childs = t.transform;
		}
		
		// Old copies are deleted, then _childs is rebuilt from whatever remains under childs.
		RuntimeUtil.DeleteChilds(childs);
		_childs = new List<Transform>();
		for(var i = 0; i < childs.childCount; i++) {
			_childs.Add(childs.GetChild(i));
		}
		
		_nodeList = new List<Transform>();
		for(var i = 0; i < nodes.childCount; i++) {
			_nodeList.Add(nodes.GetChild(i));
			// Each node after the first faces its predecessor. The first node faces the second and
			// is turned 180 degrees, so every node points backward along the line.
			if(i > 0) _nodeList[i].LookAt(_nodeList[i - 1]);
		}
		
		if(_nodeList.Count > 1) {
			_nodeList[0].LookAt(_nodeList[1]);
			_nodeList[0].eulerAngles += Vector3.up * 180;
		}
		
		// There are segmentSubdivision points per segment plus the last node. For example, 3 nodes
		// with subdivision 2 give 6 - 1 = 5 points, at indexes 0, 2 and 4 for the nodes and 1 and
		// 3 between them.
		mainNodeCount = (segmentSubdivision * _nodeList.Count) - (segmentSubdivision - 1);
		mainNodes = new Vector3[mainNodeCount];
		mainNodes_right = new Vector3[mainNodeCount];
		
		for(var i = 0; i < _nodeList.Count; i++) {
			if(i < _nodeList.Count - 1) {
				for(var j = 0; j < segmentSubdivision; j++) {
					var ratio = ((float) j / (float) segmentSubdivision);
					
					var pos = Vector3.Lerp(
							_nodeList[i].position,
							(i >= _nodeList.Count - 1) ? _nodeList[i].position : _nodeList[i + 1].position,
							ratio
						);
					
					mainNodes[(i * segmentSubdivision) + j] = pos;
					// Subdivided points take the rotation of their segment's start node.
					mainNodes_right[(i * segmentSubdivision) + j] = _nodeList[i].eulerAngles;
				}
			}
			
			// Writes each node into its own slot. This is the only place the last node is stored.
			mainNodes[i * segmentSubdivision] = _nodeList[i].position;
			mainNodes_right[i * segmentSubdivision] = _nodeList[i].eulerAngles;
		}
		
		positions = new Vector3[mainNodes.Length * parallels];
		
		for(var i = 0; i < parallels; i++) {
			for(var j = 0; j < mainNodes.Length; j++) {
				// Offsets along the node's local right by the row offset with a random 1 to 1.125
				// jitter. The ray then starts at height 50, and a miss leaves the point at height
				// 50.
				var pos = mainNodes[j] + ( Quaternion.Euler(mainNodes_right[j]) * Vector3.right * parallelOffsets[i] * ( 1 + Random.value / 8 ));
				pos.y = 50;
				var ray = new Ray(pos, Vector3.down);
				if(Physics.Raycast(ray, out hit, 100, ground))
					positions[(i * mainNodes.Length) + j] = hit.point;
				else
					positions[(i * mainNodes.Length) + j] = pos;
			}
		}
		
		for(var k = 0; k < parallels; k++) {
			// Places one copy per neighbouring pair, at the midpoint, so each row gets
			// mainNodes.Length - 1 copies.
			for(var i = 0; i < mainNodes.Length - 1; i++) {
				var curPosition = (k * mainNodes.Length) + i;
				var pos = Vector3.Lerp(
						positions[curPosition],
						positions[curPosition + 1],
						0.5f
					);
				
				var obj = (GameObject)Instantiate(prefabs[curPrefab]);
				obj.name = obj.name.Replace("(Clone)", "");
				_childs.Add(obj.transform);
				curPrefab++;
				// Cycles through the prefabs. curPrefab is not reset here, so the cycle continues
				// across Setup calls.
				curPrefab %= prefabs.Length;
				
				obj.transform.parent = childs;
				// Raises the copy by half its renderer height so it sits on the ground point.
				pos.y += obj.renderer.bounds.extents.y;
				obj.transform.position = pos;
				
				// With useRotation the copy follows the slope. Otherwise the heights are flattened
				// so only yaw changes, and rotationBase adds extra yaw in both cases.
				if(useRotation) {
					obj.transform.rotation = Quaternion.LookRotation(positions[curPosition + 1] - positions[curPosition]) * Quaternion.Euler(0, rotationBase, 0);
				} else {
					var p1 = positions[curPosition + 1]; p1.y = 0;
					var p0 = positions[curPosition]; p0.y = 0;
					obj.transform.rotation = Quaternion.LookRotation(p1 - p0) * Quaternion.Euler(0, rotationBase, 0);
				}
				
				// Copies at even pair indexes (0, 2, 4, …) are pushed half a unit along their
				// facing.
				if(i % 2 < 1) {
					obj.transform.position += obj.transform.forward * 0.5f;
				}
			}
		}
		
	}
	
	void OnDrawGizmos() {
		if(showGUI) {
			Gizmos.color = drawColor;
			
			for(var k = 0; k < parallels; k++) {
				// Draws a sphere at every point and a line to the previous point in the same row.
				for(var i = 0; i < mainNodes.Length; i++) {
					var curPosition = (k * mainNodes.Length) + i;
					Gizmos.DrawWireSphere(positions[curPosition], 1.5f);
					
					if(lookAt != null) {
						Gizmos.DrawLine(positions[curPosition], lookAt.position);
					}
					
					if(i > 0) {
						Gizmos.DrawLine(positions[curPosition], positions[curPosition - 1]);
					}
				}
			}
			
		}
	}
	
}
