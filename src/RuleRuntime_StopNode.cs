/*
 * Runtime stop-node rule; its start and update hooks are both empty.
 */
using UnityEngine;
using Pathfinding;

public class RuleRuntime_StopNode : RuleRuntime
{
	public RuleRuntime_StopNode()
	{
	}

	public override void DoStart ()
	{
	}

	public override void DoUpdate ()
	{
	}
}
