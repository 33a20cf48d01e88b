/*
 * Runtime traffic-light rule holding its light; start only logs a warning when no light is
 * assigned, and update does nothing.
 */
using UnityEngine;
using Pathfinding;

public class RuleRuntime_TrafficLight : RuleRuntime
{
	public TrafficLight trafficLight;


	public RuleRuntime_TrafficLight()
	{
	}

	public override void DoStart ()
	{
		if(this.trafficLight==null){
			Debug.Log("WARNING: Rule_Trafficlight has no trafficLight assigned!");
		}
	}


	public override void DoUpdate ()
	{
		// nothing
	}
}
