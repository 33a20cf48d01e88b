/*
 * Runtime left-turn rule: each update sets hasToWait when the waypoint was passed less than a
 * second ago by an object whose next waypoint is not on the left lane.
 */
using UnityEngine;
using Pathfinding;

public class RuleRuntime_LeftTurning : RuleRuntime
{
	public bool hasToWait;
	public float waitTime;
	public bool usePreviousWaypoint;

	public RuleRuntime_LeftTurning()
	{
	}

	public override void DoUpdate ()
	{
		if(wayPoint==null){return;}

		if(
			(Time.timeSinceLevelLoad - wayPoint.lastDriveByTime < 1.0f) 
			&& wayPoint.lastDriveByObject!=null
			&& wayPoint.lastDriveByObject.nextWaypoint!=null
			&& wayPoint.lastDriveByObject.nextWaypoint.lane != laneType.LaneLeft
		){
			hasToWait = true;
		} else {
			hasToWait = false;
		}
	}
}
