/*
 * Reverse rule component; Awake sets its type in edit mode and in play.
 */
using UnityEngine;
using Pathfinding;

[AddComponentMenu("Traffic System/Rule Reverse")]
[ExecuteInEditMode]
public class Rule_Reverse : Rule
{
	public Rule_Reverse()
	{
	}

	void Awake()
	{
		this.ruleType = ruleType.Reverse;
	}
}
