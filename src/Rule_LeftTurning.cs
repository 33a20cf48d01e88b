/*
 * Left-turn rule component; Awake tags it LeftTurning, in edit mode as well as in play.
 */
using UnityEngine;
using Pathfinding;

[ExecuteInEditMode]
[AddComponentMenu("Traffic System/Rule LeftTurning")]
public class Rule_LeftTurning : Rule
{
	public WayPoint wayPoint;
	public bool hasToWait;
	public float waitTime;
	public bool usePreviousWaypoint;




	public Rule_LeftTurning()
	{
	}

	void Awake()
	{
		this.ruleType = ruleType.LeftTurning;
	}
}
