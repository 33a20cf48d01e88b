/*
 * Builds the level's actors. Each spawn method instantiates a truck or tow prefab and links it to
 * its hangar entry, definition, parking lot or dock. It then registers the vehicle in
 * LevelManager.SpawnedVehicles and usually in an area's vehiclesInArea, initializes it and places
 * it. Placement goes through MoveVehicleToPosition, which turns a marker pose into a recovery pose
 * for VehiclePhysics. Player paths also create the ActorPlayer and initialize the camera on its
 * transform, so the player must exist before those steps. The static properties forward straight
 * to LevelManager's fields.
 */
using UnityEngine;

public static class VehicleSpawning
{
	public static ActorPlayer Player
	{
		get { return LevelManager.player; }
		set { LevelManager.player = value;}
	}
	public static CameraControl Camera
	{
		get { return LevelManager.Camera; }
		set { LevelManager.Camera = value;}
	}
	public static Transform transform
	{
		get { return LevelManager.Current.transform; }
	}
	public static LevelArea[] LevelAreas
	{
		get { return LevelManager.LevelAreas; }
		set { LevelManager.LevelAreas = value; }
	}
	
	
	public static void MoveVehicleToPosition(Vehicle vehicle, Transform marker)
	{
		MoveVehicleToPosition(vehicle, marker.position, marker.eulerAngles, false);
	}
	public static void MoveVehicleToPosition(Vehicle vehicle, Transform marker, bool backwards)
	{
		MoveVehicleToPosition(vehicle, marker.position, marker.eulerAngles, backwards);
	}
    /// <summary>
    /// The marker pose is the target for the vehicle's front or back marker. Only the yaw of rot is
    /// used, and the vehicle is lifted 2 units above pos.
    /// </summary>
    public static void MoveVehicleToPosition(Vehicle vehicle, Vector3 pos, Vector3 rot, bool backwards)
	{
		VehiclePhysics physics = (VehiclePhysics)vehicle.GetComponent(typeof(VehiclePhysics));

		Vector3 recoverPosition_F;
		Quaternion orientation;
		
		Vector3 p = pos;
		p.y += 2;
		
		// Backwards: the vehicle keeps the marker's yaw and shifts so its back marker lands on p.
		// With yaw 0 and markerBack z = -4, recover = p - (0,0,1)*(-4) = p + (0,0,4), putting the
		// back marker 4 units behind, at p. The rotated hatch offset is then added.
		if (backwards) {
			// model space offset
			Vector3 offset = vehicle.markerBack.localPosition;
			// Zeroing y leaves the height to p alone.
			offset.y = 0;

			orientation = Quaternion.Euler(new Vector3(0, rot.y, 0));
			recoverPosition_F = p - orientation * Vector3.forward * offset.z;
			
			// since you're sitting in the middle at this point
			recoverPosition_F += orientation * Truck.Truck_HatchOffset;
		}
		else {
			// model space offset
			Vector3 offset = vehicle.markerFront.localPosition;
			offset.y = 0;

			// Forwards: yaw is turned 180 degrees so the front marker lands on p. With yaw 0 and
			// markerFront z = 3, forward is (0,0,-1) and recover = p + (0,0,3). The front marker,
			// 3 units along that forward, is then at p.
			orientation = Quaternion.Euler(new Vector3(0, rot.y + 180, 0));
			recoverPosition_F = p - orientation * Vector3.forward * offset.z;
		}

		// Without a VehiclePhysics component the vehicle is not moved at all.
		if (physics != null) {
			// Both branches hand over the same pose through SetRecover. A vehicle not yet
			// positioned gets RecoverAfterInitialisation; one already positioned is recovered at
			// once via Recover.
			if (!physics.isPositioned)
			{
				Debug.LogWarning("VehicleSpawning.MoveVehicleToPosition() " + vehicle.name);
				physics.SetRecover(recoverPosition_F, orientation);
				physics.RecoverAfterInitialisation();
			} else {
				Debug.LogWarning("VehicleSpawning.MoveVehicleToPosition() already positioned " + vehicle.name);
				physics.SetRecover(recoverPosition_F, orientation);
				physics.Recover();
			}
		}
	}

	public static void MovePlayerToStartMark(int id)
	{
		// An id outside the LevelAreas array throws here.
		Transform marker = LevelAreas[id].playerStart;
		Vector3 pos = marker.transform.position;
		pos.y += 1; // body world space center
		
		Actor.SetPlayerPosition(pos);
		
		Player.transform.position = pos;  // because freshly spawned as a disabled gameobject, doesn't update until actor is enabled

	}
	
	
	//
	// SPAWNING
	//
	[System.Obsolete]
	public static void CreatePlayerInVehicleFromHangar(VehicleHangarEntry vehicle, Transform marker)
	{
		// Instantiates the truck, makes it ActorPlayer's vehicle with the new player as driver,
		// and initializes it with player details and no tow. It then aims an orbital camera at the
		// player and places the truck at the marker.
		Debug.Log("VehicleSpawning.CreatePlayerInVehicleFromHangar() with LevelMarker");

		// instantiate vehicle
		GameObject o = RuntimeUtil.InstantiateGameObject(vehicle.definition.mainPrefab);
		Truck t = (Truck)o.GetComponent(typeof(Truck));
		ActorPlayer.Vehicle = t;
		t.hangarVehicle = vehicle;
		t.definition = vehicle.definition;
		
		// Must come before the driver assignment and Camera.Initialize below, which both use
		// Player.
		Player = ActorPlayer.Create(ActorPlayer._InitialPosition);

		// register vehicle as 'spawned'
		LevelManager.SpawnedVehicles.Add(t);
		
		// player in vehicle..
		t.driver = Player;
		t.Initialize(VehicleDetails.AllDetails_Player, null);
		
		Camera.Initialize(CameraMode.Orbital, Player.transform, LevelAreas[ActorPlayer.AreaID].ambientLoop);
		
		MoveVehicleToPosition(t, marker);
	}
	
	/// <summary>
	/// Same sequence as the marker overload, but the truck is placed at the dock's pose, honouring
	/// its backwards flag.
	/// </summary>
	[System.Obsolete]
	public static void CreatePlayerInVehicleFromHangar(VehicleHangarEntry vehicle, DockInfo dock)
	{
		Debug.Log("VehicleSpawning.CreatePlayerInVehicleFromHangar() with CargoDockInfo");
		
		// instantiate vehicle
		GameObject o = RuntimeUtil.InstantiateGameObject(vehicle.definition.mainPrefab);
		Truck t = (Truck)o.GetComponent(typeof(Truck));
		ActorPlayer.Vehicle = t;
		t.hangarVehicle = vehicle;
		t.definition = vehicle.definition;
		
		// register vehicle as 'spawned'
		LevelManager.SpawnedVehicles.Add(t);
		
		Player = ActorPlayer.Create(ActorPlayer._InitialPosition);
		
		// player in vehicle..
		t.driver = Player;
		t.Initialize(VehicleDetails.AllDetails_Player, null);
		
		Camera.Initialize(CameraMode.Orbital, Player.transform, LevelAreas[ActorPlayer.AreaID].ambientLoop);
		
		MoveVehicleToPosition(t, dock.markerPosition, dock.markerRotation, dock.markerIsBackwards);
	}
	
	/// <summary>
	/// Same sequence, but the parking lot named by parkinglotID supplies the position. Lot and
	/// truck are linked both ways before the move.
	/// </summary>
	[System.Obsolete]
	public static void CreatePlayerInVehicleFromHangar(VehicleHangarEntry vehicle)
	{
		Debug.Log("VehicleSpawning.CreatePlayerInVehicleFromHangar() with CargoDockInfo");

		// instantiate vehicle
		GameObject o = RuntimeUtil.InstantiateGameObject(vehicle.definition.mainPrefab);
		Truck t = (Truck)o.GetComponent(typeof(Truck));
		ActorPlayer.Vehicle = t;
		t.hangarVehicle = vehicle;
		t.definition = vehicle.definition;
		
		Player = ActorPlayer.Create(ActorPlayer._InitialPosition);
		
		// register vehicle as 'spawned'
		LevelManager.SpawnedVehicles.Add(t);
		
		// player in vehicle..
		t.driver = Player;
		t.Initialize(VehicleDetails.AllDetails_Player, null);
		
		Camera.Initialize(CameraMode.Orbital, Player.transform, LevelAreas[ActorPlayer.AreaID].ambientLoop);
		
		VehicleParkinglot parking = VehicleParkinglotInfo.ByName[vehicle.parkinglotID].parkinglot;
		parking.vehicle = t;
		t.parkinglot = parking.PathID;
		MoveVehicleToPosition(t, parking.transform);
	}

	public static Transform CreateHangarVehicleInParkinglot(VehicleHangarEntry vehicle)
	{
		// Entries without a parking lot spawn nothing and return null.
		if (vehicle.parkinglotID == GameplayLibrary.parkinglotNone) { return null; }
		
		Debug.Log("VehicleSpawning.CreateHangarVehicleInParkinglot() " + vehicle.name);

		// instantiate vehicle
		GameObject o = RuntimeUtil.InstantiateGameObject(vehicle.definition.mainPrefab);
		Truck t = (Truck)o.GetComponent(typeof(Truck));
		t.hangarVehicle = vehicle;
		t.definition = vehicle.definition;
		// Links the hangar entry back to its spawned truck.
		vehicle.vehicle = t;
		
		// move truck into 'parking slot'
		VehicleParkinglot parking = VehicleParkinglotInfo.ByName[vehicle.parkinglotID].parkinglot;
		parking.vehicle = t;
		t.parkinglot = parking.PathID;
		// Positioned before Initialize here, whereas the player paths above initialize first.
		MoveVehicleToPosition(t, parking.transform);
		
		LevelManager.SpawnedVehicles.Add(t);
		// Uses the parking lot's area, not the player's current area.
		LevelAreas[VehicleParkinglotInfo.ByName[vehicle.parkinglotID].areaID].vehiclesInArea.Add(t);
		
		t.Initialize(VehicleDetails.AllDetails_Player, null);
		
		return o.transform;
	}
	
	public static void CreateVehiclesInArea(LevelArea area)
	{
		// No profile loaded means no hangar and nothing to spawn.
		if(Profile.Current == null) { return; }
		
		foreach (VehicleHangarEntry vhe in Profile.Current.vehicleHangar)
		{
			if (vhe.parkinglotID == GameplayLibrary.parkinglotNone) { continue; }

			// Only entries parked in this area are spawned, each through
			// CreateHangarVehicleInParkinglot.
			if (VehicleParkinglotInfo.ByName[vhe.parkinglotID].areaID != area.areaID) { continue; }
			
			CreateHangarVehicleInParkinglot(vhe);
		}
	}
	
	public static void CreatePlayerInVehicleBasedOnResource(string vehicle, bool tow, Transform marker)
	{
		Debug.LogWarning("VehicleSpawning.CreatePlayerInVehicleBasedOnResource()");
		
		// An unknown name throws on this lookup. A fresh hangar entry is then created and added to
		// the current profile, which must exist.
		VehicleDefinition def = VehicleDefinition.VehiclesByName[vehicle];
		GameObject o = RuntimeUtil.InstantiateGameObject(def.mainPrefab);
		Truck t = (Truck)o.GetComponent(typeof(Truck));
		
		t.hangarVehicle = new VehicleHangarEntry(vehicle);
		t.definition = def;
		Profile.Current.vehicleHangar.Add(t.hangarVehicle);
		
		Player = ActorPlayer.Create(ActorPlayer._InitialPosition);
		
		Player.transform.position = marker.transform.position - marker.forward; // behind marker, will be recover anyway
		Player.transform.rotation = marker.transform.rotation;
		
		// register vehicle as 'spawned'
		LevelManager.SpawnedVehicles.Add(t);
		LevelAreas[ActorPlayer.AreaID].vehiclesInArea.Add(t);
		
		// The tow is built and attached before Initialize so the truck receives it; otherwise
		// Initialize gets null.
		TruckTow _tow = (!tow) ? null : CreateTow_AndConnect(t);
		
		t.Initialize(VehicleDetails.AllDetails_Player, _tow);
		
		// Walking third-person camera: the player starts on foot beside the truck rather than as
		// its driver.
		Camera.Initialize(CameraMode.Walking3rd, Player.transform, LevelAreas[ActorPlayer.AreaID].ambientLoop);
		
		
		MoveVehicleToPosition(t, marker);
		
		// if in DEV mode, hack the vehicle onto player
		if(LevelManager.isDriveRange || LevelManager.Current.useDebug) {
			if (LevelManager.Current.debug_AutoMountTruck) {
				Debug.LogError("VehicleSpawning.isDriveRange: enter truck");
				Player.StartCoroutine(Player.EnterTruck(t, true));
			}
		}
	}
	
	public static void CreateTow(TowDefinition tow, string dockPathID)
	{
		Debug.LogWarning("VehicleSpawning.CreateTow()");
		
		// The path id must exist in DockInfo.ByPathID; the tow remembers it along with the dock's
		// area.
		DockInfo dock = DockInfo.ByPathID[dockPathID];
		
		TruckTow t = CreateTow_AndPark(tow, dock.markerPosition, dock.markerRotation, dock.markerIsBackwards);
		t.towDockPathID = dockPathID;
		t.createdInArea = dock.Location.areaID;
		t.Initialize(null);
	}

	private static TruckTow CreateTow_AndConnect(Truck truck)
	{
		Debug.LogWarning("VehicleSpawning.CreateTow_AndConnect()");
		
		// instantiate tow
		TruckTow twr = null;
		// Prefab and definition come from the truck's simpleTow. No position is set here; the tow
		// is initialized against the truck and registered under the player's current area.
		GameObject o = RuntimeUtil.InstantiateGameObject(truck.definition.simpleTow.towPrefab);
		twr = (TruckTow)o.GetComponent(typeof(TruckTow));
		twr.towDefinition = truck.definition.simpleTow;
		twr.Initialize(truck);
		
		twr.createdInArea = ActorPlayer.AreaID;

		// register vehicle as 'spawned'
		LevelManager.SpawnedVehicles.Add(twr);
		LevelAreas[ActorPlayer.AreaID].vehiclesInArea.Add(twr);

		return twr;
	}
	
	private static TruckTow CreateTow_AndPark(TowDefinition tow, Vector3 pos, Vector3 rot, bool backwards)
	{
		Debug.LogWarning("VehicleSpawning.CreateTow_AndPark() pos.y=" + pos.y.ToString());
		
		// instantiate tow
		TruckTow twr = null;
		GameObject o = RuntimeUtil.InstantiateGameObject(tow.towPrefab);
		twr = (TruckTow)o.GetComponent(typeof(TruckTow));
		twr.towDefinition = tow;
		
		// Placed with the same front/back marker rules as trucks, before Initialize and
		// registration under ActorPlayer.AreaID.
		MoveVehicleToPosition(twr, pos, rot, backwards);
		
		twr.Initialize(null);

		// register vehicle as 'spawned'
		LevelManager.SpawnedVehicles.Add(twr);
		LevelAreas[ActorPlayer.AreaID].vehiclesInArea.Add(twr);

		return twr;
	}
	
	public static void CreatePlayerInLevel()
	{
		Debug.Log("VehicleSpawning.CreatePlayerInLevel()");
		// Setting Ego first makes VehicleSoundSet.Effect route clips to the inside player.
		StateMachine.GameMode = GameMode.Ego;
		
		Player = ActorPlayer.Create(ActorPlayer._InitialPosition);
		MovePlayerToStartMark(ActorPlayer.AreaID);
		
		Camera.Initialize(CameraMode.Walking3rd, Player.transform, LevelAreas[ActorPlayer.AreaID].ambientLoop);

		// D3 pads the id to three digits, so area 7 logs as 007.
		Debug.Log("VehicleSpawning.CreatePlayerInLevel() Area " + ActorPlayer.AreaID.ToString("D3"));
	}
}
