/*
 * Editor-side street segment holding its settings, waypoints and neighbour segments, linked to a
 * runtime counterpart. It shows a parking icon for generic car parks and provides a static helper
 * that normalizes tile object names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

[AddComponentMenu("Traffic System/Street Segment")]
public class StreetSegment : MonoBehaviour
{
	public StreetSegmentRuntime streetSegmentRuntime;
	public bool isGenericCarpark;
	public bool isEnd = false;
	public bool isOneWay = false;
	public StreetType type;
	[HideInInspector]
	public bool removeBoardwalk = false;
	[HideInInspector]
	public bool hasBoardwalk = false;
	public bool disableSpawning = false;
	public bool allowOvertaking = false;
	public WayPoint checkPoint1 = null;
	public WayPoint checkPoint2 = null;
	public float speedLimit = -1;
	[HideInInspector]
	public List<WayPoint> wayPoints = null;
	[HideInInspector]
	public List<StreetSegment> adjacentSegments = new List<StreetSegment>();

	
	void OnDrawGizmos(){
		if(this.isGenericCarpark){
			Gizmos.DrawIcon(this.transform.position,"trf_park.psd");
		}
	}
	
	/// <summary>
	/// Example: "stop_small#Cross__2.FBX" becomes "cross__2.fbx", loses its extension to give
	/// "cross__2", gains the prefix to give "str_cross__2", and is cut at "__" to give "str_cross".
	/// The first prefix only matches in its exact case, because lowering happens after it.
	/// </summary>
	public static string GetClearTileName(string objectName){
		objectName = objectName.Replace("stop_small#","").ToLower();
		objectName = objectName.Replace("stop_large#","");
		// Only the text from the last dot onward is removed.
		if(objectName.LastIndexOf(".")!=-1){
			objectName = objectName.Remove (
				objectName.LastIndexOf(".")
			);
		}

		if (objectName.IndexOf("#", 0) > -1)
		{
			// Runs before the "str_" prefix is added, so "a#b" becomes "str_b".
			objectName = objectName.Remove(
				0, objectName.IndexOf("#", 0) + 1
			);
		}

		if(
			objectName.IndexOf("str_",0)==-1
			&& objectName.IndexOf("spec_",0)==-1
			&& objectName.IndexOf("sub_",0)==-1
		){
			objectName = "str_" + objectName;
		}
		
		// Checks with LastIndexOf, but cuts at the first "__".
		if (objectName.LastIndexOf("__") > -1)
		{
			objectName = objectName.Remove(
				objectName.IndexOf("__")
			);
		}
		return objectName;
	}
}
