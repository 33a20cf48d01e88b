/*
 * Editor tool component that holds only settings: a raycast layer mask, toggles for showing nodes
 * and connections and for using raycasts, and a ground offset for waypoints of 0.25 by default.
 */
using UnityEngine;
using Pathfinding;


[AddComponentMenu("Traffic System/Tools/Tile Builder")]
public class TileBuilder : MonoBehaviour
{
	public LayerMask rayMask;
	public bool show_nodes = true;
	public bool show_connections = true;
	public bool use_raycast = true;
	public float waypoint_ground_offset = 0.25f;
}
