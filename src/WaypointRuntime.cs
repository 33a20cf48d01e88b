/*
 * Serializable runtime waypoint holding direct links to other waypoints and rules, plus index
 * fields that lazily resolve to its street segment and parking slot through the level data.
 */
using UnityEngine;
using System;

[Serializable()]
public class WaypointRuntime
{
	public int areaID;
	public bool special1;
	public bool special2;
	
	public WaypointRuntime[] wayPoints;
		
	private StreetSegmentRuntime _streetSegment;
	public StreetSegmentRuntime StreetSegment
	{
		get 
		{ 
			// A streetSegmentID of -1 means no segment. A found segment is cached, while a null
			// result repeats the lookup on the next access.
			if (_streetSegment == null && streetSegmentID != -1) _streetSegment = LevelArea.GetStreetSegement(areaID, streetSegmentID);
			return _streetSegment;
		}
	}
	
	public int streetSegmentID = -1;
	
	public WaypointRuntime previousWayPoint;
	
	public Vector3 position;
	
	public Vector3 direction;

	public Vector2 Position2D
	{
		get 
		{
			// Drops the height: position (3, 5, 7) gives (3, 7).
			Vector2 pos = new Vector2(position.x,position.z);
			return pos;
		}
	}
	
	public float lastDriveByTime  = 0;
	public AI_Control lastDriveByObject;
	
	public bool isEntryPoint;
	public bool isExitPoint;
				
	public WaypointRuntime overTakeCheck;
	
	public laneType lane;

    public int ruleParkingSlot = -1;
    public ParkingSlot parkingSlot
    {
        // Uses the segment's area, not areaID, so a parking slot index needs a street segment. A
        // value of -1 gives null.
        get { return ruleParkingSlot > -1 ? LevelManager.LevelAreas[this.StreetSegment.areaID].parkingLots[ruleParkingSlot] : null; }
    }

    public int ruleStopNode = -1;
	public int ruleTrafficLight = -1;
    public RuleRuntime_UtilityStop ruleBusStop;
    public RuleRuntime_LeftTurning ruleLeftTurning;

    public bool ruleReverse;
	
    
    
    public RuleRuntime_YieldRightOfWay ruleYieldRightOfWay;
}
