/*
 * Links dock components in the scene to registered DockInfo entries, keyed by a path made of the
 * parent's name and the dock's own name. Initialize either binds the dock to its entry or removes
 * the dock or its whole object when no entry exists. A bound dock whose path matches the current
 * mission dock is enabled, and every other bound dock is deactivated. InitializeAll runs
 * Initialize and then SetDetails on each dock under a location, and subclasses override the
 * virtual hooks. The static ActivePathID selects the dock that Active returns.
 */
using UnityEngine;

[AddComponentMenu("Game World/Dock")]
public class Dock : MonoBehaviour {
	[HideInInspector]
	public DockInfo			info;
	
	// parameter
	public DockRole			role;				
	public DockType			type;
	
	
	/// <summary>
	/// An empty ActivePathID means no dock is active, so Active returns null; otherwise Active
	/// looks up the registered entry and returns its dock.
	/// </summary>
	public static string	ActivePathID = "";
	public static Vector3	ActiveActionPosition = Vector3.zero;
	public static Dock		Active {
	get {
		if (ActivePathID == "") return null;
		return DockInfo.ByPathID[ActivePathID].dock;
	}}
	
	protected GameObject	_myGameObject;
	protected Vector3		_position;
	
	[HideInInspector]
	public bool				isEnabledForMission;
	
	
	
	

	/// <summary>
	/// Caches gameObject on first access.
	/// </summary>
	public GameObject myGameObject {
	get {
		if (_myGameObject == null)	
			_myGameObject = this.gameObject;
			
		return _myGameObject;	
	}}
	
	
	public void GetName (int id)
	{
		// For example, a Depot dock with role Incoming and id 3 gets the name "dock_depot_in_03",
		// because "d2" pads the id to two digits.
		this.name = "dock_"+type.ToString().ToLower() +
			"_" + 
			(role == DockRole.Both ? "both" : role == DockRole.Incoming ? "in" : "out") +
			"_"+
			id.ToString("d2");
	}
	
	
	/// <summary>
	/// Needs a parent transform, and changes whenever the dock is renamed, for example by GetName,
	/// so renaming must happen before the DockInfo lookup.
	/// </summary>
	public string PathID {
	get {
		return this.transform.parent.name+"."+this.name;
	}}
	
	
	
	public virtual void SetType ()
	{
	}
	
	/// <summary>
	/// Sets up the docks below a location's level object for the running mission (or hides them).
	/// </summary>
	public static void InitializeAll (Component location)
	{
		// Passing true includes inactive children, so docks deactivated by an earlier pass are
		// still found.
		foreach (Dock dock in location.GetComponentsInChildren<Dock>(true))
		{
			dock.Initialize();
			// Initialize may remove the dock or its object.
			if (dock)
			{
				dock.SetDetails(dock.isEnabledForMission);
			}
		}
	}
	
	public virtual void Initialize ()
	{
		if (DockInfo.ByPathID.ContainsKey(PathID)) {
			
			// Exist as reference
			info 		= DockInfo.ByPathID[PathID];
			DockInfo.ByPathID[PathID].dock = this;
			
			_position = transform.position;

			// check if part of current mission
			if (Mission.Active && Mission.CurrentDockPath == PathID) {
				// Mission - Start
				EnableForMission();
			} else {
				// No Mission
				gameObject.SetActiveRecursively(false);
				isEnabledForMission = false;
			}
		}else{
			// Simple, Hidden, Pump, Silo and Depot docks lose their whole object, while any other
			// type loses only this component and keeps the object.
			if (type == DockType.Simple || type == DockType.Hidden || type == DockType.Pump || type == DockType.Silo) {	
				DestroyImmediate(this.gameObject);
			}else if (type == DockType.Depot){
				DestroyImmediate(this.gameObject);
			}else{
				DestroyImmediate(this);
			}
			info = null;
		}
	}
	
	
	public virtual void SetDetails (bool details)
	{
	}
	
	
	public virtual void SetActionMarkMode ()
	{
	}
	
	public virtual void EnableForMission()
	{
		// Makes repeated calls do nothing once the dock is enabled.
		if (isEnabledForMission) return;
		
		Debug.LogWarning("Dock.EnableForMission() setup part of mission "+PathID);
		gameObject.SetActiveRecursively(true);
		isEnabledForMission = true;
	}
	
	public virtual void DisableForMission()
	{
		Debug.Log("Dock.DisableForMission()");
		// Stops coroutines and clears the flag but leaves the object active.
		StopAllCoroutines();

		isEnabledForMission = false;
	}
}
