/*
 * Parking-slot rule component that links a parking-lot object; Awake sets its type in edit mode
 * and in play.
 */
using System;

using UnityEngine;
using Pathfinding;

[ExecuteInEditMode]
[AddComponentMenu("Traffic System/Rule Parkingslot")]
public class Rule_ParkingSlot : Rule
{
	public GameObject parkinglot;
	[NonSerialized]
	public int plID;	// used during compilation


	public Rule_ParkingSlot()
	{
	}

	void Awake()
	{
		this.ruleType = ruleType.ParkingSlot;
	}
}
