using UnityEngine;

[AddComponentMenu ("Game World/Dock Tow")]
public class Dock_Tow : Dock
{
	private ActionMark_TowDock	_marker;
	[HideInInspector]
	public Vector3				ActionPosition;
	public TruckTow				tow;
	
	private void Awake ()
	{
		// Awake sets the type so it is known before Initialize runs from outside.
		SetType ();
	}

	public override void SetType ()
	{
		type = DockType.Tow;
	}
	
	public override void Initialize ()
	{
		base.Initialize ();
		
		// Without mission info there is nothing to set up, so the dock stays as it is.
		if (info == null)
			return;
		
		_marker		= GetComponentInChildren<ActionMark_TowDock> ();
		
		// disable dock if not in a mission
		// we can call SetActiveRecursively() because the component is at the level of the root GameObject
		if (!Mission.Active && Mission.CurrentDockPath == PathID)
		{
			gameObject.SetActiveRecursively (false);
			
			// make sure tow init routine still runs if the contract was generated already
			isEnabledForMission = false;
		}
	}
	
	public override void EnableForMission ()
	{
		// Repeated calls do nothing until DisableForMission clears the flag, so setup runs once
		// per mission.
		if (isEnabledForMission)
		{
			return;
		}
		
		Debug.LogWarning ("Dock_Tow.EnableForMission() setup part of mission " + PathID);
		
		// The dock is activated before the child lookup, since GetComponentInChildren skips
		// inactive children by default.
		gameObject.SetActiveRecursively (true);
		isEnabledForMission = true;
		
		_marker	= GetComponentInChildren<ActionMark_TowDock> ();
		
		////////// PATH NAV MISSION
		
		if (Mission.ItemsByPathID [PathID].Active.type == MissionItemType.TowPickup)
		{
			// On a tow pickup the marker is hidden and the tow joint shown; other item types leave
			// both untouched.
			_marker.gameObject.active			= false;
			tow.towJoint.gameObject.active		= true;
		}
		else if (Mission.ItemsByPathID [PathID].Active.type == MissionItemType.TowDropoff)
		{
			_marker.gameObject.active			= true;
		}
	}
	
	public override void DisableForMission ()
	{
		Debug.Log ("Dock_Tow.DisableForMission()");
		// Routines are stopped before deactivating so none keep running while the dock is hidden.
		StopAllCoroutines ();
		
		isEnabledForMission			= false;
		
		gameObject.SetActiveRecursively (false);
	}
}
