/*
 * Extends Dock for docks that hold cargo items. Initialize collects the child action marks,
 * decides whether the dock counts as above ground, and then either enables the dock for the
 * mission or hides it. EnableForMission sets the gate sounds and fills cargoItems through GetSpace
 * and CreateCargo. It then starts _DetailUpdate, which switches isIdle by the player's distance,
 * and the isIdle setter swaps between the idle and detailed containers. Open and Close run
 * SetOpenState, which plays the gate animation and shows or hides the cargo around it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[AddComponentMenu("Game World/Dock Cargo")]
public partial class Dock_Cargo : Dock {
	public const int k_DepotDock_MaxCargoItems = 24;
	/// <summary>
	/// Holds 48 ints, read as 24 pairs, one pair for each of k_DepotDock_MaxCargoItems.
	/// </summary>
	public static int[] k_DepotDock_Positions = new int[] {-1,1,  1,1,  -1,2,  1,2,  -1,3,  1,3,  -2,1,  2,1,  -2,2,  2,2,  -1,4,	1,4,  2,3,  -2,3,	2,4,  -2,4,  -1,5,	1,5,  2,5,  -2,5, -1,6,	1,6,  2,6,  -2,6 };
	
	
	/// <summary>
	/// Copies only the four inspector-set fields and no runtime state.
	/// </summary>
	public static void		Copy (Dock_Cargo source, Dock_Cargo target)
	{
		target.detailedVersionContainer 	= source.detailedVersionContainer;
		target.idleVersionContainer 		= source.idleVersionContainer;
		target.anim 						= source.anim;
		target.NineByNinePalletArea 		= source.NineByNinePalletArea;
	}
	
	[HideInInspector]
	public bool						isAboveGround;
	[HideInInspector]
	public List<CargoItem>			cargoItems;
	public GameObject				idleVersionContainer;
	public GameObject				detailedVersionContainer;
	/// <summary>
	/// Backing field for isIdle. Writing it directly skips the container switching, which the code
	/// uses to force a refresh on the next setter call.
	/// </summary>
	bool							_isIdle;
	ActionMark_CargoDock			_marker;
	[HideInInspector]
	public ActionMark_DockOpen		_open;
	[HideInInspector]
	public ActionMark_Delivery		_delivery;
	string 							soundOpen 							= "";
	string 							soundClose 							= "";
	Transform						cargoParent;
	float							_distance;
	[HideInInspector]
	public bool						isOpened;
	[HideInInspector]
	public bool						changingOpenState;
	
	public Animation				anim;
	public MeshRenderer				areaMarker;
	Vector2							size;
	Vector2							createPositions;
	Vector3							origin;
	Vector3							scale;
	Vector3[]						positions;
	
	public bool						NineByNinePalletArea;

	[HideInInspector]
	public bool						CargoState									= false;
	
	public bool isIdle {
	get {
		return _isIdle;
	}set {
		// The setter acts only on a change, so a write of the current value does nothing.
		if (_isIdle != value) {
			_isIdle = value;
			
			if (idleVersionContainer != null) {
				// The idle container shows only within distance_showClip_Props. Before
				// _DetailUpdate first runs, _distance is still 0, so the container shows.
				idleVersionContainer.SetActiveRecursively(_isIdle && _distance < LevelManager.distance_showClip_Props);	
			}
			
			if (detailedVersionContainer != null) {
				detailedVersionContainer.SetActiveRecursively(!_isIdle && isEnabledForMission);
			}
		}
	}}
	
	
	
	public override void Initialize ()
	{
		if (DockInfo.ByPathID.ContainsKey(PathID)) {
			
			// Exist as reference
			info 		= DockInfo.ByPathID[PathID];
			DockInfo.ByPathID[PathID].dock = this;
			
			_delivery 		= GetComponentInChildren<ActionMark_Delivery>();
			_open 			= GetComponentInChildren<ActionMark_DockOpen>();
			_marker 		= GetComponentInChildren<ActionMark_CargoDock>();
			// Depot and Discount docks always count as above ground. Other docks with an area
			// marker compare heights, which needs a _marker child.
			isAboveGround 	= type == DockType.Discount || type == DockType.Depot;
			
			// Simulate Z -Position
			if (!isAboveGround && areaMarker != null) {
				isAboveGround = (areaMarker.transform.position.y > _marker.transform.position.y + 0.3f);
			}
			cargoItems 		= new List<CargoItem>();
			_position = transform.position;
			
			// check if part of current mission
			if (Mission.Active && Mission.CurrentDockPath == PathID) {
				// Mission - Start
				EnableForMission();
			} else {
				// No Mission
				_isIdle = false;
				// _isIdle is reset first so the isIdle assignment below is a real change and
				// updates the containers.
				gameObject.SetActiveRecursively(false);

				if (type == DockType.Depot || type == DockType.Discount) {
					isIdle = true;
				}
				isEnabledForMission = false;
			}
		}else{
			if (type == DockType.Simple || type == DockType.Hidden || type == DockType.Pump || type == DockType.Silo) {	
				DestroyImmediate(this.gameObject);
			}else if (type == DockType.Depot || type == DockType.Discount){
				// Keep the idle version, delete the rest
				idleVersionContainer.transform.parent = transform.parent;
				DestroyImmediate(detailedVersionContainer);
				DestroyImmediate(this.gameObject);
			}else{
				DestroyImmediate(this);
			}
		}	
	}
	
	public override void SetDetails (bool details)
	{
		isIdle = !details;
	}
	
	public override void SetActionMarkMode ()
	{
		_marker.SetMode();
	}
	
	
	public override void EnableForMission()
	{
		if (isEnabledForMission) return;
		
		Debug.LogWarning("CargoDock.EnableForMission() setup part of mission "+PathID);
		gameObject.SetActiveRecursively(true);
		isEnabledForMission = true;
		
		// Set ActiveActionPosition
		if (_delivery) {
			Dock.ActiveActionPosition = _delivery.transform.position;
		}
		// When both marks exist, the open mark wins because it is assigned last.
		if (_open) {
			Dock.ActiveActionPosition = _open.transform.position;	
		}
		
		// Set Sounds
		if (type == DockType.Depot) {
			soundClose 						= "dock_close";
			soundOpen 						= "dock_open";
		}else if (type == DockType.Discount) {
			soundClose						= "discount_gate_close";
			soundOpen 						= "discount_gate_open";
		}

		// Pump and Silo docks get no cargo content.
		if (type == DockType.Simple || type == DockType.Depot || type == DockType.Discount || type == DockType.Hidden ) {
			CreateMissionContent();
		}

		// Resetting _isIdle to false and then setting isIdle to true forces the containers to
		// update even if the dock was already idle.
		_isIdle 						= false;
		isIdle							= true;
		
		
		// Show HUD mark
		SetActionMarkMode 				();
		
		// Start Update Loop
		StartCoroutine(_DetailUpdate());
	}
	
	public override void DisableForMission()
	{
		Debug.Log("CargoDock.DisableForMission()");
		StopAllCoroutines();
		
		isEnabledForMission = false;
		_isIdle				= false;
		gameObject.SetActiveRecursively(false);

		if (type == DockType.Depot || type == DockType.Discount || type == DockType.Pump) {
			isIdle = true;
		}
		
		isOpened			= false;
	}
	
	
	void CreateMissionContent()
	{
		GetSpace();
		
		// Mission.ItemsByPathID must hold this dock's path. Cargo is created only for a pickup.
		if (Mission.ItemsByPathID[PathID].Active.isPickup) {
			// Create Cargo
			CreateCargo(Mission.ItemsByPathID[PathID].Active.Entry.Good, Mission.ItemsByPathID[PathID].Active.Entry.GoodItems);
		}
		
		// Simple docks show their cargo at once, while other types keep it hidden until the dock
		// opens.
		if (type != DockType.Simple) {
			SetCargoState(false);
		}else {
			SetCargoState(true);
		}
	}
	
	public IEnumerator _DetailUpdate ()
	{
		while (true) {
			
			// Do not calculate while not in game
			if (!StateMachine.GameRunning) {
				
				// Waits one frame, then refreshes the cached position before waiting for the game
				// to run again.
				yield return null;
				
				// Combat Hack for false position of dock
				_position = transform.position;
				while (!StateMachine.GameRunning) yield return null;
			}
			
			while (StateMachine.GamePaused) {
				yield return null;
			}
		
			// Calculate Distance to Player
			_distance = Vector3.Distance(Actor.Position_2D, _position);
			
			// For example, a player 120 units away makes the dock idle, and one 80 units away
			// makes it detailed.
			if (_distance > 100f) {
				isIdle = true;
			}else {
				isIdle = false;
			}
			yield return null;
		}
	}
	
	public IEnumerator SetOpenState (bool state)
	{
		Debug.Log("CargoDock.SetOpenState() state="+state);
		// A call that requests the current state, or arrives during a transition, ends at once, so
		// an Open sent during the close animation is dropped.
		if (isOpened == state || changingOpenState) yield break;
		
		changingOpenState = true;
		// Other dock types only flip isOpened, with no animation or cargo change.
		if (type == DockType.Depot || type == DockType.Discount) {
			
			// Animation Asset: open + close (doubled size)
			if (!isOpened) {
				// Cargo is shown before the opening animation plays and hidden only after the
				// closing animation ends.
				SetCargoState(true);
				if (soundOpen != "") SoundManager.Player_Outside(soundOpen);
				AnimationUtil.PlayManualPingPong(anim,anim.clip.name);
				// Waits twice the clip length because the clip holds both the opening and the
				// closing motion.
				yield return new WaitForSeconds(anim.clip.length*2);
			}else{
				if (soundClose != "") SoundManager.Player_Outside(soundClose);
				AnimationUtil.PlayManualPingPongReverse(anim,anim.clip.name);
				yield return new WaitForSeconds(anim.clip.length*2);
				SetCargoState(false);
			}
		}
		
		changingOpenState = false;
		isOpened = state;
	}
	
	public void Open ()
	{
		StartCoroutine(SetOpenState(true));
	}
	
	public void Close ()
	{
		StartCoroutine(SetOpenState(false)); 
	}
	
	
	public void ProcessAutomatially ()
	{
		// Marks the dock open without any animation, sound or cargo change.
		isOpened = true;
	}
	
	public void GetSpace ()
	{
		cargoParent = transform;
		
		if (type == DockType.Depot) {
			
			if (NineByNinePalletArea) {
				
				GetSpace_SquareDock();
				
			}else{
				
				GetSpace_DepotDock();
			}
			
		}else if (type == DockType.Hidden) {
			
			// Hidden docks need no positions because AddCargoItem puts their items at the origin.
			positions = null;
			
		}else if (type == DockType.Discount) {
			
			GetSpace_DiscountDock();
			
		}else{
			
			GetSpace_Normal();
			
		}
	}
	
	void GetSpace_DiscountDock ()
	{
		if (areaMarker == null) return;
		// Each child of the area marker supplies one cargo slot. The child is moved under the dock
		// so its local position becomes relative to the dock, and then the child and the marker
		// component are destroyed.
		GameObject[] items 		= RuntimeUtil.GetChilds(areaMarker.gameObject);
		areaMarker.enabled		= false;
		
		if (items == null) {
			positions 			= null;
			return;
		}
		
		positions				= new Vector3[items.Length];
		
		for (int i=0; i < items.Length; i++) {
			items[i].transform.parent 	= transform;
			positions[i]				= items[i].transform.localPosition;
			DestroyImmediate(items[i]);
		}
		DestroyImmediate(areaMarker);
	}
	
	public string GetMarkers ()
	{
		int count 			= 0;
		
		// Needs GetSpace to have set positions. Spawns one marker per slot, raised 0.5 units, and
		// returns the number of markers as a string.
		while (count < positions.Length) {
			Transform newMarker 				= RuntimeUtil.InstantiateFromResource("CargoMarker").transform;
			newMarker.parent 					= cargoParent;
			newMarker.localPosition 			= positions[count]+(Vector3.up*0.5f);
			newMarker.localEulerAngles 			= Vector3.zero;
			count++;
		}
		return count.ToString();
	}
	
	
	public void SetCargoState (bool state)
	{
		CargoState = state;
		// Applies to every item, including items that AddCargoItem placed beyond the slot count.
		foreach (CargoItem item in cargoItems) {
			item.gameObject.SetActiveRecursively(CargoState);
		}
	}
	
	public void CreateCargo (CargoGood good, int count)
	{
		// A count of zero or less creates nothing.
		for (int i=0; i < count; i++) {
			CargoItem item = RuntimeUtil.InstantiateGameObject(good.RandomItemObject).GetComponent<CargoItem>();
			item.content = good;
			AddCargoItem (item);
		}
	}
	
	public void AddCargoItem (CargoItem item)
	{
		item.transform.parent = cargoParent;
		
		if (type == DockType.Hidden) {
			item.transform.localPosition = Vector3.zero;
			item.gameObject.SetActiveRecursively(false);
		}else{
			// Slots wrap around. With 10 positions, the item added at count 11 takes slot 1, is
			// raised one unit and stays hidden.
			item.transform.localPosition = positions[cargoItems.Count % positions.Length];
			// Random.Range with int bounds yields 0 to 3, giving a yaw of 0, 90, 180 or 270
			// degrees.
			item.transform.localRotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0,4) * 90,item.transform.up);
				
			if (cargoItems.Count >= positions.Length) {
				item.transform.localPosition += Vector3.up;
				item.gameObject.SetActiveRecursively(false);
			}else{
				item.gameObject.SetActiveRecursively(true);
			}
		}
		cargoItems.Add(item);
	}
	
	public void ClearCargo ()
	{
		// Destroys from the front until the list is empty.
		while (cargoItems.Count>0) {
			DestroyImmediate(cargoItems[0].gameObject);
			cargoItems.RemoveAt(0);
		}
	}
}
