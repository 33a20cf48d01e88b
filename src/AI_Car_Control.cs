/*
 * Drives one AI traffic vehicle on each physics step. Awake runs once to cache child markers,
 * wheels, overtaking waypoints and trigger colliders, and removes the rigidbody when the traffic
 * manager has them turned off. FixedUpdate runs the base class's DoUpdate, then turns the body
 * toward the current waypoint and rolls the chassis into turns. Deactivate frees any parking lot
 * the car holds, hides it and lowers the manager's car or truck count.
 */
using UnityEngine;


[AddComponentMenu("Traffic System/AI Car Control")]
public class AI_Car_Control : AI_Control
{
	public bool isTruck = false;
	
	void Awake ()
	{
		myTransform = transform;
		
		if (isTruck){
			// Trucks replace the base top speed with a fixed 10, scaled by the global AI speed
			// factor.
			maxSpeed = 10.0f * TrafficManager.k_AISpeedFactor;
		}
		
		MoveWaypoints(gameObject, ref overtakepoints, ref overtakepointOffsets);
		
		frontPos = myTransform.FindChild("markerFront");
		rearPos=myTransform.FindChild("markerBack");
		// Floor height in world units: the marker's local y times the vertical scale. FixedUpdate
		// uses it to raise the aim point.
		floorPos=myTransform.FindChild("markerFloor").localPosition.y * myTransform.localScale.y;
		
		vehicleCar=(GetComponent(typeof(VehicleCar_NPC))) as VehicleCar_NPC;
		
		// If more than one point carries a flag, the last one in the array wins.
		for (int i=0; i<overtakepoints.Length; i++){
			if (overtakepoints[i].special1==true){
				overTakeEntry=overtakepoints[i];
			}
			if (overtakepoints[i].special2==true){
				overTakeExit=overtakepoints[i];
			}
		}
		wheels[0] = myTransform.FindChild("wheel0");
		wheels[1] = myTransform.FindChild("wheel1");
		wheels[2] = myTransform.FindChild("wheel2");
		wheels[3] = myTransform.FindChild("wheel3");
		wheels[4] = myTransform.FindChild("wheel4");
		wheels[5] = myTransform.FindChild("wheel5");
		
		if (!TrafficManager.useRigidBodies){
			DestroyImmediate(gameObject.rigidbody);
		}
		
		carCollider=(myTransform.FindChild("CarColliderBox").GetComponent(typeof(CarCollider))) as CarCollider;
		overtakeSpaceCollider=(myTransform.FindChild("OverTakeSpace").GetComponent(typeof(OverTakeSpaceCollider)))  as OverTakeSpaceCollider;
		overtakeSpaceColliderMW=(myTransform.FindChild("OverTakeSpaceMW").GetComponent(typeof(OverTakeSpaceCollider)))  as OverTakeSpaceCollider;
		overtakeSpaceColliderLeft=(myTransform.FindChild("OverTakeSpaceLeft").GetComponent(typeof(OverTakeSpaceColliderSide)))  as OverTakeSpaceColliderSide;
		overtakeSpaceColliderRight=(myTransform.FindChild("OverTakeSpaceRight").GetComponent(typeof(OverTakeSpaceColliderSide))) as OverTakeSpaceColliderSide;
	}
	
	
	void FixedUpdate()
	{
		if (!TrafficManager.isInitialized || !StateMachine.GameRunning || StateMachine.GamePaused) {
			return;
		}
		
		DoUpdate();
		
		if (curWaypoint == null) {
			return;
		}
		
		
		if (!isParking) {
			// look at the target
			targetDirection = Quaternion.LookRotation((curWaypoint.position + new Vector3(0, (Mathf.Abs(floorPos)-0.1f), 0)) - myTransform.position);
			
			// Overtaking, or a speed above 90, snaps straight to the target. Otherwise the turn
			// rate grows with speed.
			if (isOvertaking || speed > 90){
				myTransform.rotation = targetDirection;
			}else{
				myTransform.rotation = Quaternion.Slerp(myTransform.rotation, targetDirection, (speed)*Time.fixedDeltaTime);
			}
		}
		
		if (vehicleCar.Chassis) 
		{
			if (vehicleCar._lod < 2){
				// The y of the cross product is the waypoint's signed sideways offset. It is
				// scaled by 1/18 and clamped to a roll of ±5 degrees.
				tmpTarget = Mathf.Clamp( ((1.0f/18.0f)) * (Vector3.Cross(myTransform.forward,curWaypoint.position-myTransform.position).y * Mathf.Rad2Deg), -5.0f, 5.0f);
				if (tmpTarget < 0.0f){
					// When the chassis roll is stored wrapped above 300, the target is shifted by
					// 360 as well. For example, a target of -3 with a roll of 358 becomes 357, so
					// the roll moves one degree instead of most of a circle.
					if (vehicleCar.Chassis.localEulerAngles.z > 300.0f){
						tmpTarget = 360.0f + tmpTarget;
						
					}	
				}
				else if (tmpTarget > 0.0f){
					if (vehicleCar.Chassis.localEulerAngles.z > 300.0f){
						tmpTarget = 360.0f + tmpTarget;
					}
				}
				
				// The blend is capped at 0.075. With a 0.02 s step, 10*dt is 0.2, so 0.075 is
				// used.
				vehicleCar.Chassis.localEulerAngles = Vector3.Slerp(new Vector3(0, 0, vehicleCar.Chassis.localEulerAngles.z), new Vector3(0, 0, tmpTarget), Mathf.Min(10.0f*Time.fixedDeltaTime, 0.075f));
			}
		}
	}
	
	public override void Deactivate ()
	{
		Debug.Log("AI_Car_Control.Deactivate() " + name + " at " + myTransform.position);
		
		if (isParking){
			// The parking slot index is read from the waypoint two steps back from the current
			// one.
			LevelManager.LevelAreas[curWaypoint.StreetSegment.areaID].parkingLots[curWaypoint.previousWayPoint.previousWayPoint.ruleParkingSlot].isOccupied = false;
		}
		
		
		
		gameObject.SetActiveRecursively (false);
		myTransform.position = Vector3.zero;
		
		if (isTruck){
			TrafficManager.curTrucks -= 1;
		}else{
			TrafficManager.curCars -= 1;
		}
	}
	

}
