/*
 * Traffic-light rule component that links a light object; Awake sets its type in edit mode and in
 * play.
 */
using System;
using UnityEngine;
using Pathfinding;

[AddComponentMenu("Traffic System/Rule TrafficLight")]
[ExecuteInEditMode]
public class Rule_TrafficLight : Rule
{
	public GameObject trafficLight;

	[NonSerialized]
	public int transferTL;	// used during compilation


	public Rule_TrafficLight()
	{
	}

	void Awake()
	{
		this.ruleType = ruleType.TrafficLight;
	}

	/// <summary>
	/// When the rule is selected, draws a half-unit red cube at the linked light and a line from
	/// this waypoint to it.
	/// </summary>
	void OnDrawGizmosSelected () {
		Gizmos.color = Color.red;
		if(this.trafficLight!=null){
			// visually link this wayPoint to the TL
			Gizmos.DrawCube(this.trafficLight.transform.position, Vector3.one*0.5f);
			Gizmos.DrawLine(
				this.transform.position,
				this.trafficLight.transform.position
			);
		}
	}
}
