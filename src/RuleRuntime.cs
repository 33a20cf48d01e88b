/*
 * Runtime rule attached to one waypoint; subclasses override DoStart for setup and DoUpdate for
 * repeated checks.
 */
using UnityEngine;
using Pathfinding;

public class RuleRuntime
{
	public WaypointRuntime wayPoint;

	public ruleType ruleType = ruleType.Undefined;

	public virtual void DoStart()
	{

	}
	public virtual void DoUpdate()
	{

	}

	public RuleRuntime()
	{
	}
}
