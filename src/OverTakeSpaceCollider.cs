using UnityEngine;

/// <summary>
/// The trigger space an AI car needs for overtaking (children "OverTakeSpace" and, on motorways,
/// "OverTakeSpaceMW"). It counts the vehicles inside. When the only one is a slower AI car that can
/// be overtaken, and on a motorway the left lane is free, the car starts overtaking it along that
/// car's overtake waypoints (Entry to Exit); AI_Control ends the overtake at the Exit point.
/// </summary>
[AddComponentMenu("Traffic System/Overtake Space Collider")]
public class OverTakeSpaceCollider : MonoBehaviour
{
	/// <summary>
	/// Number of vehicles inside the space; the car resets it when it is activated.
	/// </summary>
	public int collidingObjectsCount;

	private AI_Control control;

	private void OnTriggerEnter(Collider other)
	{
		if (OverTakeSpaceColliderSide.IsVehicle(transform, other))
		{
			collidingObjectsCount++;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (OverTakeSpaceColliderSide.IsVehicle(transform, other))
		{
			collidingObjectsCount = Mathf.Max(0, collidingObjectsCount - 1);
		}
	}

	private void OnTriggerStay(Collider other)
	{
		// Only the car to overtake may be in the space.
		if (collidingObjectsCount != 1 || !OverTakeSpaceColliderSide.IsVehicle(transform, other))
		{
			return;
		}
		// The control is added to the car after its children woke up, so it is looked up here.
		if (control == null)
		{
			control = (AI_Control)transform.parent.GetComponent(typeof(AI_Control));
		}
		if (control == null || control.isOvertaking || control.isBeingOvertaken || !control.overtakingPossible)
		{
			return;
		}
		// Only on a motorway or a street that allows overtaking; the motorway space can still be
		// active on another street right after the car was placed.
		StreetSegmentRuntime segment = control.curWaypoint.StreetSegment;
		if (segment == null || !(segment.isMotorWay || segment.allowOvertaking))
		{
			return;
		}
		if (control.isOnMotorway && !control.isFreeLeft)
		{
			return;
		}

		AI_Control slower = (AI_Control)other.GetComponent(typeof(AI_Control));
		if (slower == null || slower == control || slower.isOvertaking || slower.isBeingOvertaken || slower.isParking)
		{
			return;
		}
		if (slower.overTakeEntry == null || slower.overTakeEntry.wayPoints == null || slower.overTakeEntry.wayPoints.Length < 1 || slower.overTakeExit == null || !slower.canBeOvertaken)
		{
			return;
		}
		// A standing car (at a light, in a jam) is not overtaken, nor one that keeps the limit.
		if (slower.speed <= 0 || slower.speed >= control.curSpeedLimit)
		{
			return;
		}

		control.isOvertaking = true;
		control.AI_CarToOvertake = slower;
		slower.isBeingOvertaken = true;

		control.overtakeBeginWP = control.curWaypoint;
		control.lastWaypoint = control.curWaypoint;
		control.curWaypoint = slower.overTakeEntry;
		control.nextWaypoint = control.ChooseRandomWP(ref control.curWaypoint.wayPoints);
	}

	private void OnDisable()
	{
		collidingObjectsCount = 0;
	}
}
