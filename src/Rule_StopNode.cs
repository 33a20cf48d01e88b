/*
 * Stop-node rule component referencing a waiting node; Awake sets its type in play.
 */
using UnityEngine;
using Pathfinding;

[AddComponentMenu("Traffic System/Rule StopNode")]
public class Rule_StopNode : Rule
{
	public WaitingPointNode node;


	public Rule_StopNode()
	{
	}

	void Awake()
	{
		this.ruleType = ruleType.StopNode;
	}
}
