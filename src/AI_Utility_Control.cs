using UnityEngine;

/// <summary>
/// AI control of a utility vehicle such as a bus (VehicleBus_NPC). It drives like the other AI
/// cars; at a waypoint with a bus stop rule it stops, starts the stop's timer and waits until the
/// timer has run out.
/// </summary>
[AddComponentMenu("Traffic System/AI Utility Control")]
public class AI_Utility_Control : AI_Control
{
	/// <summary>
	/// Handles the bus stop of the current waypoint before the rules every AI car obeys.
	/// </summary>
	public override void CheckForCurTriggerObjects()
	{
		RuleRuntime_UtilityStop stop = curWaypoint.ruleBusStop;
		if (stop != null)
		{
			// The bus brakes to the stop; once it stands there it starts the stop's timer.
			if (stop.lastBus != this)
			{
				DoBrake(curWaypoint.position, -1, false, 1.0f);
				if (speed == 0)
				{
					stop.SetTimer(this);
				}
				return;
			}
			// It stays until the timer has run out.
			if (stop.remainingTime > 0)
			{
				DoBrake(curWaypoint.position, -1, false, 1.0f);
				return;
			}
		}

		base.CheckForCurTriggerObjects();
	}

	/// <summary>
	/// Takes the vehicle out of the traffic; utility vehicles are not counted by the traffic
	/// manager.
	/// </summary>
	public override void Deactivate()
	{
		gameObject.SetActiveRecursively(false);
		myTransform.position = Vector3.zero;
	}
}
