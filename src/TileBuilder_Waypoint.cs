/*
 * Editor-only gizmo drawing for a waypoint that depends on a scene object named "_TileBuilder" and
 * its TileBuilder settings. Update looks that object up every frame and caches the WayPoint and
 * Rule_YieldRightOfWay components on the same object. OnDrawGizmos draws nothing until that lookup
 * has succeeded. When raycasting is enabled, OnDrawGizmos snaps the waypoint onto the ground and
 * records the result in hit_it, which then picks the node icon. OnDrawGizmosSelected highlights
 * the previous waypoint, the linked next waypoints and any yield watch points.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Traffic System/Tools/Tile Builder Waypoint")]
public class TileBuilder_Waypoint : MonoBehaviour
{
	static Color orange = new Color(1f,0.4f,0f);
	static Color lane_left = new Color(0f, 1f, 1f);
	static Color lane_right = new Color(1f, 0f, 1f);		

	WayPoint waypoint;
	Rule_YieldRightOfWay yieldRightOfWay;
	TileBuilder root;
	GameObject rootgo;
	/// <summary>
	/// Set by the ground raycast and read when choosing the node icon; it keeps its last value
	/// while raycasting is turned off.
	/// </summary>
	public bool hit_it = false;

	// Some auto update actions

	void Update()
	{
		// Outside the editor the component removes itself.
		if(Application.isEditor == false) 
		{
			DestroyImmediate(this);
			return;
		}

		// The lookup repeats every editor update, so if the "_TileBuilder" object is removed or
		// replaced, the change is picked up on the next update.
		rootgo = GameObject.Find("_TileBuilder");
		if(rootgo) root = (TileBuilder)rootgo.GetComponent(typeof(TileBuilder));
		if(waypoint == null) waypoint = gameObject.GetComponent<WayPoint>();
		if(yieldRightOfWay == null) yieldRightOfWay = gameObject.GetComponent<Rule_YieldRightOfWay>();
	}



	// Initialize and components we might have missed
	void Awake()
	{
		waypoint = gameObject.GetComponent<WayPoint>();
		yieldRightOfWay = gameObject.GetComponent<Rule_YieldRightOfWay>();
	}




	void OnDrawGizmos()
	{
		if(rootgo != null && root != null && gameObject.active)
		{
			switch(waypoint.lane) 
			{
				case laneType.LanePedestrian:
					Gizmos.color = Color.yellow;
					break;
			
				case laneType.LaneLeft:
					Gizmos.color = lane_left;
					break;
				
				case laneType.LaneRight:
					Gizmos.color = lane_right;
					break;
			
				default:				
					Gizmos.color = Color.blue;
					break;
			}

			if(root.use_raycast)
			{
				RaycastHit rayinfo;
				Vector3 pos = transform.position;
				
				// The ray starts at height 50 and reaches 100 units down, so only ground between y
				// = 50 and y = -50 is found.
				pos.y = 50.0f;

				if(Physics.Raycast(pos, - Vector3.up, out rayinfo, 100.0f, root.rayMask.value))
				{
					hit_it = true;

					// Example: a hit at y = 2 with a ground offset of 0.3 puts the waypoint at y =
					// 2.3; x and z stay unchanged.
					pos.y = rayinfo.point.y + root.waypoint_ground_offset;
					// Assigning the transform inside a gizmo callback moves the waypoint itself in
					// edit mode, not just its drawing.
					transform.position = pos;
				}
				else
				{
					hit_it = false;
				}
			}





			if(root.show_nodes)
			{
				// A waypoint without a predecessor gets its own icon; any other waypoint shows
				// whether its last ground raycast hit.
				if(waypoint.previousWayPoint == null)
				{
					Gizmos.DrawIcon(transform.position, "GameObject.png");
				} 
				else
				{
					if(hit_it == true)
						Gizmos.DrawIcon(transform.position, "Prefab.png");
					else 
						Gizmos.DrawIcon(transform.position, "error.tiff");
				}
			}



		
			// Drawn in the lane colour chosen by the switch above.
			Gizmos.DrawCube(transform.position, Vector3.one * 0.5f);

			
			Gizmos.color = Color.cyan;
			// The cyan wire cube marks a waypoint that has no predecessor.
			if(waypoint.previousWayPoint == null)
				Gizmos.DrawWireCube(transform.position, Vector3.one * 0.75f);


			
			


			Gizmos.color = Color.yellow;
			if(root.show_connections && waypoint)
			{
				// Draw point linking
				if(waypoint.wayPoints.Length > 0)
				{
					foreach(WayPoint way in waypoint.wayPoints)
					{
						if(way != null) Gizmos.DrawLine(transform.position, way.transform.position);
					}
				}
				
				// Entry Point
				Gizmos.color = Color.green;
				// Entry and exit cubes are the same size as the lane cube, so they paint over it;
				// if a waypoint is both, magenta wins because it is drawn last.
				if(waypoint.isEntryPoint) Gizmos.DrawCube(transform.position, Vector3.one * 0.5f);
				
				// Exit Point
				Gizmos.color = Color.magenta;
				if(waypoint.isExitPoint) Gizmos.DrawCube(transform.position, Vector3.one * 0.5f);
			}
		}
	}


	void OnDrawGizmosSelected()
	{
		switch(waypoint.lane) 
		{
			case laneType.LanePedestrian:
				Gizmos.color = Color.yellow;
				break;
			
			case laneType.LaneLeft:
				Gizmos.color = lane_left;
				break;
				
			case laneType.LaneRight:
				Gizmos.color = lane_right;
				break;
			
			default:				
				Gizmos.color = Color.blue;
				break;
		}

		// Selection colours: yellow marks this node, white marks its predecessor with a link line,
		// red marks its next waypoints, and orange lines lead to the yield watch points.
		if(rootgo && root)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawCube(transform.position, Vector3.one * 0.5f);
			Gizmos.DrawWireCube(transform.position, Vector3.one * 1.0f);
			
			Gizmos.color = Color.white;
			
			if(waypoint.previousWayPoint != null)
			{
				Gizmos.DrawWireCube(waypoint.previousWayPoint.transform.position, Vector3.one * 0.75f);
				Gizmos.DrawLine(transform.position, waypoint.previousWayPoint.transform.position);
			}
			
			
			Gizmos.color = Color.red;
			if(waypoint.wayPoints != null)
			{
				foreach(WayPoint way in waypoint.wayPoints)
				{
					// Empty slots in the link array are skipped.
					if(way == null) continue;
					Gizmos.DrawWireCube(way.transform.position, Vector3.one * 0.75f);
				}
			}
			
			
			if(yieldRightOfWay != null && yieldRightOfWay.watchPoints.Length > 0)
			{
				Gizmos.color = orange;
				
				foreach(WayPoint watch in yieldRightOfWay.watchPoints)
				{
					if(watch != null)  Gizmos.DrawLine(transform.position, watch.transform.position);
				}
			}
		}
	}
}
