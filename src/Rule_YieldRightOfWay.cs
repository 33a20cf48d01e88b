/*
 * Give-way rule component holding editor watch and crossing waypoints and wait settings; Awake
 * sets its type, in edit mode as well.
 */
using UnityEngine;
using Pathfinding;

[ExecuteInEditMode]
[AddComponentMenu("Traffic System/Rule YieldRightOfWay")]
public class Rule_YieldRightOfWay : Rule
{
	public bool hasToWait;
	public float waitTime;
	public WayPoint[] watchPoints;
	public WayPoint[] crossingPoints;
	public bool usePreviousWaypoint;


	public Rule_YieldRightOfWay()
	{
	}

	void Awake()
	{
		this.ruleType = ruleType.YieldRightOfWay;
	}
}
