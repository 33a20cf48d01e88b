using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StreetSegmentRuntime
{

	public static bool debug = false;
	public static float clipDistance;

	public int areaID;
	public int segmentID;
	public bool isMotorWay;
	public bool isOneWay;
	public bool allowSpawning;
	public bool allowOvertaking;
	public bool hasBoardwalk;
	public float speedLimit;
	public StreetSegmentRuntime[] adjacentSegments;
	public WaypointRuntime[] wayPoints;
	public WaypointRuntime[] entryPoints;
	public RuleRuntime[] waypointRules;
	public Vector3 center;

	/// <summary>
	/// Coroutine: waits for the traffic manager and the running game, starts every rule once, and
	/// then updates one rule per frame while near the player.
	/// </summary>
	public IEnumerator DoUpdate(){
		while(!TrafficManager.isInitialized || !StateMachine.GameRunning){yield return 0;}

		// Segments without rules end the coroutine at once.
		if(this.waypointRules.Length>0){
			for(int i=0; i<this.waypointRules.Length; i++){
				if(this.waypointRules[i]!=null){
					this.waypointRules[i].DoStart();
				}
			}
		} else {
			yield break;
		}

		while(StateMachine.GameRunning){
			// do not do updates when segment is not within clipDistance
			while(Vector3.Distance(Actor.Position_2D,this.center)>clipDistance || StateMachine.GamePaused){
				yield return 0;
			}
			bool updated = false;
			for(int i=0; i<this.waypointRules.Length; i++){
				if(this.waypointRules[i]!=null){
					updated = true;
					this.waypointRules[i].DoUpdate();
					// Yields after each rule, so a full pass takes as many frames as there are
					// non-null rules.
					yield return 0;
				}
			}
			if(!updated){
				yield return 0;
			}
		}

	}

	public void DrawGizmos(){
		// Red cubes mark waypoints, blue cubes mark overtake checks and white lines link to
		// previous waypoints.
		for(int i=0; i<this.wayPoints.Length; i++){
			Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
			Gizmos.DrawCube(
				this.wayPoints[i].position,						// Position
				new Vector3(1,1,1)	// Scale
			);
			
			if(this.wayPoints[i].overTakeCheck!=null){
				Gizmos.color = new Color(0, 0, 1f, 0.5f);
				Gizmos.DrawCube(
					this.wayPoints[i].overTakeCheck.position,			// Position
					new Vector3(1.5f, 1.5f, 1.5f)		// Scale
				);
			}

			if((this.wayPoints[i].previousWayPoint!=null)){
				Debug.DrawLine(wayPoints[i].position,wayPoints[i].previousWayPoint.position, Color.white);
			}
		}
		Gizmos.color = Color.yellow;
		Gizmos.DrawIcon(this.center,"Scene.png");
	}
}
