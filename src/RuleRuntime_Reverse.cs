/*
 * Runtime reverse rule whose update does nothing; it carries only the base waypoint and type.
 */
using UnityEngine;
using Pathfinding;

public class RuleRuntime_Reverse : RuleRuntime
{
	public RuleRuntime_Reverse()
	{
	}

	public override void DoUpdate ()
	{

	}
}
