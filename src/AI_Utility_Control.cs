using System.Collections;
using UnityEngine;

/// <summary>
/// AI control of a utility vehicle such as a bus (VehicleBus_NPC). It drives like the other AI
/// cars (set up and steered as AI_Car_Control does); placed in a level area, it joins the area's
/// traffic at the waypoint nearest to it once the traffic manager runs. At a waypoint with a bus
/// stop rule it stops, starts the stop's timer and waits until the timer has run out.
/// </summary>
[AddComponentMenu("Traffic System/AI Utility Control")]
public class AI_Utility_Control : AI_Car_Control
{
	/// <summary>
	/// Waits for the traffic manager, then starts at the waypoint of its area nearest to it.
	/// </summary>
	IEnumerator Start()
	{
		while (!TrafficManager.isInitialized) { yield return null; }

		LevelArea area = (LevelArea)myTransform.root.GetComponent(typeof(LevelArea));
		WaypointRuntime nearest = null;
		foreach (WaypointRuntime waypoint in area.waypointsRuntime)
		{
			if (nearest == null || Vector3.Distance(waypoint.position, myTransform.position) < Vector3.Distance(nearest.position, myTransform.position))
			{
				nearest = waypoint;
			}
		}
		Activate(nearest);
		Debug.Log("AI_Utility_Control.Start() " + name + " starts at " + nearest.position);
	}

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
				debug = "bus stop";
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
