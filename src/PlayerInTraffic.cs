/*
 * Static holder for the player's truck, its optional tow and their cached physics, objects and
 * transforms, together with shared traffic state such as the surface flags, the current street
 * segment, the last passed waypoint and violation flags. Set fills or clears the vehicle
 * references, and DrawGizmos visualizes the last passed waypoint.
 */
using UnityEngine;

public static class PlayerInTraffic
{
	public const float k_StreetLaneWidth = 3.0f;
	public const float k_StreetLaneWidth_Half = 1.3f;

	public static bool isActive = false;

	public static Vehicle Main;
	public static bool hasTow;
	public static Vehicle Tow;

	public static Truck Truck;
	public static TruckTow TruckTow;
	public static VehiclePhysics TruckPhysics;
	public static VehiclePhysics TowPhysics;
	public static GameObject TruckGO;
	public static GameObject TruckTowGO;
	public static Transform TruckT;
	public static Transform TruckTowT;

	static RaycastHit hit;

	static GameObject hitObject;
	static Transform hitObjectT;


	public static bool IsOnSolidGround = false;
	public static bool IsOnStreetSurface = false;
	public static bool IsOnDirtSurface = false;
	public static bool IsOnStreetTile = false;

	public static bool isVerySlow{
		// Reads ActorPlayer.Truck rather than the Truck field here; it is true below 30 in
		// Engine_DrivingSpeed units.
		get{return ActorPlayer.Truck.Engine_DrivingSpeed<30.0f;}
	}

	public static StreetSegmentRuntime InStreetSegment = null;
	public static Transform InStreetSegmentT = null;

	public static StreetSegmentRuntime LastStreetSegment = null;
	public static Transform LastStreetSegmentT = null;

	public static Transform GroundObject = null;

	public static Transform LastPassedWaypointT = null;
	public static WaypointRuntime LastPassedWaypoint = null;
	public static Quaternion LastPassedWaypointRotation = Quaternion.identity;
	public static float LastPassedWaypointAngleY = 0;

	static TrafficLight trafficLight;
	public static bool redLightViolation = false;
	public static TrafficLight redLightViolation_TrafficLight = null;
	public static float speedLimitViolation=0.0f;
	public static float ignoreRedLightViolationTime = 0;
	public static bool wrongLaneViolation=false;

	public static bool IsBeingOvertaken;


	// speedlimit
	public static float CurrentSpeedlimit=50.0f;
	/// <summary>
	/// Allowed overspeed: the larger of 5 and 10% of the limit, e.g. 50 gives 5, 80 gives 8 and 120
	/// gives 12.
	/// </summary>
	public static float speedLimitTolerance{
		get{
			return Mathf.Max(5.0f, CurrentSpeedlimit*0.1f);
		}
	}

	/// <summary>
	/// Resets the speed limit to 50 on every call. A non-null vehicle is cast to Truck, which
	/// throws InvalidCastException for any other vehicle type. When there is no tow, the tow fields
	/// keep whatever they held before, so only hasTow tells whether they apply.
	/// </summary>
	public static void Set(Vehicle v){

		CurrentSpeedlimit = 50.0f;

		if(v==null){
			PlayerInTraffic.isActive = false;
			PlayerInTraffic.Main = null;

			PlayerInTraffic.hasTow = false;
			PlayerInTraffic.Tow = null;

			PlayerInTraffic.Truck = null;
			PlayerInTraffic.TruckTow = null;
			PlayerInTraffic.TruckPhysics = null;
			PlayerInTraffic.TowPhysics = null;
			PlayerInTraffic.TruckGO = null;
			PlayerInTraffic.TruckTowGO = null;
			PlayerInTraffic.TruckT = null;
			PlayerInTraffic.TruckTowT = null;
		} else {
			PlayerInTraffic.isActive = true;

			PlayerInTraffic.Main = v;
			PlayerInTraffic.TruckPhysics = v.physics;
			PlayerInTraffic.Truck = (Truck)v;
			PlayerInTraffic.TruckGO = PlayerInTraffic.Truck.gameObject;
			PlayerInTraffic.TruckT = PlayerInTraffic.Truck.transform;

			PlayerInTraffic.hasTow = (PlayerInTraffic.Truck.attachedTow!=null);
			if(PlayerInTraffic.hasTow){
				PlayerInTraffic.Tow = PlayerInTraffic.Truck.attachedTow;
				PlayerInTraffic.TruckTow = PlayerInTraffic.Truck.attachedTow;

				PlayerInTraffic.TowPhysics = PlayerInTraffic.Tow.physics;

				PlayerInTraffic.TruckTowGO = PlayerInTraffic.Tow.gameObject;
				PlayerInTraffic.TruckTowT = PlayerInTraffic.Tow.transform;
			}
		}
	}

	/// <summary>
	/// Needs TruckT to be set, and the last passed waypoint needs a successor that has a successor
	/// of its own, because both are read through wayPoints[0].
	/// </summary>
	public static void DrawGizmos(){
		Gizmos.color = Color.yellow;
		if(LastPassedWaypoint!=null){
			// Line from truck to waypoint
			Gizmos.DrawLine(PlayerInTraffic.TruckT.position, LastPassedWaypoint.position);

			// forward Waypoint
			Vector3 p0 = LastPassedWaypoint.wayPoints[0].position;
			// The cube's size vector is the lane width, 0.5 and 1 rotated by the waypoint's
			// direction.
			Quaternion rot0 = Quaternion.LookRotation(LastPassedWaypoint.wayPoints[0].direction);
			Vector3 scale0 = new Vector3(PlayerInTraffic.k_StreetLaneWidth, 0.5f, 1);
			Gizmos.DrawCube(p0, rot0 * scale0);

			// backward Waypoint
			Vector3 p1 = LastPassedWaypoint.wayPoints[0].wayPoints[0].position;
			// The same kind of marker, one waypoint further along.
			Quaternion rot1 = Quaternion.LookRotation(LastPassedWaypoint.wayPoints[0].wayPoints[0].direction);
			Vector3 scale1 = new Vector3(PlayerInTraffic.k_StreetLaneWidth, 0.5f, 1);
			Gizmos.DrawCube(p1, rot1 * scale1);
		}
	}
}
