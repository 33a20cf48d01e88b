/*
 * Runtime give-way rule that recomputes hasToWait on each update from the drive-by times of its
 * watch and crossing waypoints. DoStart caches both array lengths and must run first, otherwise
 * the lengths stay zero and nothing is checked.
 */
using UnityEngine;
using Pathfinding;

public class RuleRuntime_YieldRightOfWay : RuleRuntime
{
	public bool hasToWait;
	public float waitTime;
	public WaypointRuntime[] watchPoints;
	private int watchPointsLength;
	public bool usePreviousWaypoint;
	public WaypointRuntime[] crossingPoints;
	private int crossingPointsLength;
	private int numOccupied;

	public RuleRuntime_YieldRightOfWay()
	{
	}

	public override void DoUpdate ()
	{
		hasToWait = false;
		numOccupied = 0;

		// Motorway segments overwrite waitTime with 2 on every update.
		if(this.wayPoint.StreetSegment.isMotorWay){
			waitTime = 2;
		}

		if(this.watchPoints!=null){
			for(int i=0; i<watchPointsLength; i++){
				if(this.watchPoints[i]==null){continue;}
				// Any watch point passed within the last second means wait.
				if(Time.timeSinceLevelLoad - watchPoints[i].lastDriveByTime < 1.0f){
					hasToWait = true;
					numOccupied++;
				}
			}
			// Null entries are never counted. The wait is lifted only when every watch point and
			// every crossing point is busy (crossings within waitTime) and this waypoint has not
			// been passed for over 5 s; e.g. 2 busy watch points plus 1 busy crossing gives 3 = 2
			// + 1.
			if(numOccupied==watchPointsLength){
				for(int i=0; i<crossingPointsLength; i++){
					if(this.crossingPoints[i]==null){continue;}
					if(Time.timeSinceLevelLoad - crossingPoints[i].lastDriveByTime < waitTime){
						numOccupied++;
					}
				}
				if(numOccupied == watchPointsLength+crossingPointsLength){
					if(Time.timeSinceLevelLoad - wayPoint.lastDriveByTime > 5.0f){
						hasToWait = false;
					}
				}
			}
		}
	}

	public override void DoStart ()
	{
		base.DoStart ();
		this.watchPointsLength = this.watchPoints!=null?this.watchPoints.Length:0;
		this.crossingPointsLength = this.crossingPoints!=null?this.crossingPoints.Length:0;
	}

}
