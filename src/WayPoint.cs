/*
 * Scene component holding a waypoint's links to other WayPoint components, its entry and exit
 * flags, its lane and overtake check, plus hidden runtime and drive-by fields.
 */
using UnityEngine;

[AddComponentMenu("Traffic System/Way Point")]

public class WayPoint : MonoBehaviour
{
	
	[HideInInspector]
	public WaypointRuntime wayPointRuntime;
	[HideInInspector]
	public int wayPointRuntimeID;
	
	
	public WayPoint[] wayPoints;
	
	public WayPoint previousWayPoint;
	
	[HideInInspector]
	public float lastDriveByTime  =  0;
	[HideInInspector]
    public AI_Control lastDriveByObject;
	
	public bool isEntryPoint;
	public bool isExitPoint;
	
	[HideInInspector]
	public StreetSegment streetSegment;
	
	public WayPoint overTakeCheck;
	
	public laneType lane;
	

}
