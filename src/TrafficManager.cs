/*
 * Pools and spawns the AI traffic around the player (driving cars, trucks, pedestrians, parked
 * cars and parked trucks) and sews waypoints together across neighbouring areas. Initialize loads
 * the prefabs and traffic-light assets, applies the quality preset and starts DoStart. DoStart
 * registers the player's area, builds spawn-point lists for a distance ring around the player,
 * instantiates inactive pools up to the global maxima, activates a first batch and then hands over
 * to the DoUpdate loop. DoUpdate follows the player into new areas, rebuilds the spawn points and
 * reactivates at most one object of each kind per 1.5 second tick. All state lives in static
 * fields, so Initialize has to run before any member that reads the lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public static class TrafficManager
{

	// Public variables
	public static bool debug = false;
	/// <summary>
	/// Gates the trace messages in DoUpdate and DoUpdateSpawnPoints; the activation and area-change
	/// messages are logged regardless of it.
	/// </summary>
	public static bool log = false;
	public static bool useRigidBodies = false;
	
	/// <summary>
	/// Parent of every pooled instance. Kill and Remove destroy it together with all pooled
	/// children, and DoUpdate keeps looping only while its game object is active.
	/// </summary>
	public static Transform container;

	/// <summary>
	/// Each max/cur pair is a target and a running count for the current area. The Activate methods
	/// increment the count, and DoStart and DoUpdate spawn only while it is below the target.
	/// SetAICounts recomputes maxCars, maxPassants and maxParkingCars for each area.
	/// </summary>
	public static int maxCars = 10;
	public static int curCars = 0;
	public static int maxPassants = 10;
	public static int curPassants = 0;
	public static int maxParkingCars = 10;
	public static int curParkingCars = 0;
	public static int maxTrucks = 10;
	public static int curTrucks = 0;
	public static int maxParkingTrucks = 10;
	public static int curParkingTrucks = 0;

	/// <summary>
	/// Multiplier on the area's AI limits in SetAICounts; ApplySettings sets it to 1 or 1.4.
	/// </summary>
	public static float aiFactor = 1f;
	/// <summary>
	/// Pool sizes. DoStart instantiates this many objects of each kind, and the Activate methods
	/// only draw from those pools, so these cap how many of each kind can be active at once.
	/// ApplySettings overwrites these defaults before the pools are filled.
	/// </summary>
	public static int maxGlobalCars = 50;
	public static int maxGlobalTrucks = 20;
	public static int maxGlobalPassants = 50;
	public static int maxGlobalParkingCars = 50;
	public static int maxGlobalParkingTrucks = 20;
	public static float allowedSpeed = 5;
	/// <summary>
	/// Spawn candidates must lie strictly between spawnRange and activeRange from the player, a
	/// ring from 75 to 130 units with the defaults. SetGameSpawnRange narrows it while the game is
	/// not yet running.
	/// </summary>
	public static float spawnRange = 75f;
	public static float activeRange = 130f;
	/// <summary>
	/// Seconds that DoUpdate waits between ticks.
	/// </summary>
	private const float RemainingTimeUntilUpdate = 1.5f;

	public static readonly float k_MotorwaySpeed = 13;
	public static readonly float k_IntercitySpeed = 10;
	public static readonly float k_CitySpeed = 5;
	public static readonly float k_ResidentialSpeed = 3;
	public static readonly float k_AISpeedFactor = 1.27f;
	
	public static int stat_numWayPoints;
	public static int stat_numStreetSegments;
	public static int stat_numTrafficLights;
	public static int stat_numSOWaypoints;
	public static int stat_numSORules;
	/// <summary>
	/// When this is a motorway segment, DoUpdateSpawnPoints takes spawn points from its waypoints
	/// only and ignores activeSpawningSegments; Reset clears it.
	/// </summary>
	public static StreetSegmentRuntime curStreetSegment;
	/// <summary>
	/// Concatenation of the spawning segments of the areas added by AddTrafficForZone. Each area
	/// stores where its block starts, so RemoveTrafficForZone can cut the block out again with
	/// RemoveRange.
	/// </summary>
	public static List<StreetSegmentRuntime> activeSpawningSegments;
	public static List<ParkingSlot> activeParkinglots;
	public static List<int> activeAreas;
	public static bool respawnAtLevelBorder = true;
	/// <summary>
	/// DrivingCars, DrivingCarsGO and DrivingCarsT are parallel lists kept in step by AddDrivingCar
	/// and RemoveDrivingCar, so index i in each refers to the same vehicle as long as nothing else
	/// edits them.
	/// </summary>
	public static List<AI_Car_Control> DrivingCars;
	public static List<GameObject> DrivingCarsGO;
	public static List<Transform> DrivingCarsT;
	/// <summary>
	/// Rebuilt by DoUpdateSpawnPoints; each Activate method removes the point it used from its own
	/// list before the next pick. Motorway points go into both the car and truck lists, and using
	/// one removes it only from the list of its kind.
	/// </summary>
	public static List<WaypointRuntime> currentCarSpawnPoints = new List<WaypointRuntime>();
	public static List<WaypointRuntime> currentTruckSpawnPoints = new List<WaypointRuntime>();
	public static List<WaypointRuntime> currentPassantSpawnPoints = new List<WaypointRuntime>();
	public static List<ParkingSlot> currentFreeParkinglots_Car = new List<ParkingSlot>();
	public static List<ParkingSlot> currentFreeParkinglots_Truck = new List<ParkingSlot>();
	
	/// <summary>
	/// Pools filled in DoStart. An entry whose active flag is false is free for the matching
	/// Activate method, which takes the first such entry.
	/// </summary>
	public static List<AI_Car_Control> carsOnRetainer;
	public static List<AI_Car_Control> trucksOnRetainer;
	public static List<Pedestrian> passantsOnRetainer;
	public static List<AI_ParkedCarControl> parkingCarsOnRetainer;
	public static List<AI_ParkedCarControl> parkingTrucksOnRetainer;
	
	public static bool isInitialized = false;
	private static GameObject curInstance = null;
	
	private static LayerMask streetMask;
	public static int curAreaID = 0;

	/// <summary>
	/// Scratch values for DoUpdateSpawnPoints. That coroutine yields only after its loops finish,
	/// so two rebuilds never interleave on these fields.
	/// </summary>
	private static float tmpDistance;
	private static float tmpDistance_B;
	private static WaypointRuntime tmpCar;

	/// <summary>
	/// Mirrors the length of the DrivingCars lists; AddDrivingCar and RemoveDrivingCar change it by
	/// one on each call.
	/// </summary>
	public static int DrivingCarsCount = 0;
	public static void AddDrivingCar(AI_Car_Control car)
	{
		DrivingCars.Add(car);
		DrivingCarsGO.Add(car.myGameObject);
		DrivingCarsT.Add(car.myTransform);
		DrivingCarsCount++;
	}
	/// <summary>
	/// Decrements the counter even when the car was not in the lists, so it must be paired with an
	/// earlier AddDrivingCar for the same car. List.Remove drops only the first matching entry.
	/// </summary>
	public static void RemoveDrivingCar(AI_Car_Control car)
	{
		DrivingCars.Remove(car);
		DrivingCarsGO.Remove(car.myGameObject);
		DrivingCarsT.Remove(car.myTransform);
		DrivingCarsCount--;
	}
	
	
	// Trafficlight assets
	public static Material trafficlightMat;
	public static Mesh[] trafficlightMeshs;
	
	/// <summary>
	/// Loads the traffic-light material and meshes by key from the "TrafficAssets" container.
	/// Indices 0 to 2 hold the three "main_" meshes and 3 to 4 the two "foot_" meshes, so code that
	/// reads trafficlightMeshs depends on this order. As a side effect, it also hands the
	/// "carflares" material to VehicleCar_NPC.
	/// </summary>
	public static void GetTrafficlightAssets()
	{
		ResourceContainer RC = ResourceContainer.LoadContainer("TrafficAssets");
		trafficlightMat = (Material)RC.GetAsset("mat");
		
		trafficlightMeshs = new Mesh[5];
		
		trafficlightMeshs[0] = (Mesh)RC.GetAsset("main_r");
		trafficlightMeshs[1] = (Mesh)RC.GetAsset("main_o");
		trafficlightMeshs[2] = (Mesh)RC.GetAsset("main_g");
		
		trafficlightMeshs[3] = (Mesh)RC.GetAsset("foot_r");
		trafficlightMeshs[4] = (Mesh)RC.GetAsset("foot_g");
		
		VehicleCar_NPC.lightsMaterial = (Material)RC.GetAsset("carflares");
	}
	
	
	// Prefabs arrays
	public static GameObject[] prefabs_Car;
	public static GameObject[] prefabs_Truck;
	public static GameObject[] prefabs_Passant;
	public static GameObject[] prefabs_Car_parked;
	public static GameObject[] prefabs_Truck_parked;
	
	public static bool useVariation;
	/// <summary>
	/// For each kind, collects the prefabs of its "_Base" resource folder and, when high vehicle
	/// variation is on, appends those of its "_Extra" folder, base ones first. The round-robin
	/// cursors are reset first, so the first instance of each kind uses the first base prefab. Each
	/// kind must end with at least one prefab, otherwise its New getter throws on the empty array.
	/// </summary>
	public static void GetPrefabs()
	{
		useVariation = SettingsManager.Settings.useHighVehicleVariation;
		lastPrefab_Passant = lastPrefab_Car = lastPrefab_Truck = lastPrefab_Car_parked = lastPrefab_Truck_parked = 0;
		List<GameObject> prefabs = new List<GameObject>();

		Object[] objects = Resources.LoadAll("Cars_Base", typeof(GameObject));
		foreach (GameObject i in objects)
		{
			prefabs.Add(i);
		}
		if (useVariation)
		{
			objects = Resources.LoadAll("Cars_Extra", typeof(GameObject));
			foreach (GameObject i in objects)
			{
				prefabs.Add(i);
			}
		}
		prefabs_Car = prefabs.ToArray();
		// ToArray copied the entries, so clearing the list for the next kind leaves prefabs_Car
		// intact.
		prefabs.Clear();
		
		objects = Resources.LoadAll("Cars_Parked_Base", typeof(GameObject));
		foreach (GameObject i in objects)
		{
			prefabs.Add(i);
		}
		if (useVariation)
		{
			objects = Resources.LoadAll("Cars_Parked_Extra", typeof(GameObject));
			foreach (GameObject i in objects)
			{
				prefabs.Add(i);
			}
		}
		prefabs_Car_parked = prefabs.ToArray();
		prefabs.Clear();
		
		objects = Resources.LoadAll("Truck_Base", typeof(GameObject));
		foreach (GameObject i in objects)
		{
			prefabs.Add(i);
		}
		if (useVariation)
		{
			objects = Resources.LoadAll("Truck_Extra", typeof(GameObject));
			foreach (GameObject i in objects)
			{
				prefabs.Add(i);
			}
		}
		prefabs_Truck = prefabs.ToArray();
		prefabs.Clear();

		objects = Resources.LoadAll("Truck_Parked_Base", typeof(GameObject));
		foreach (GameObject i in objects)
		{
			prefabs.Add(i);
		}
		if (useVariation)
		{
			objects = Resources.LoadAll("Truck_Parked_Extra", typeof(GameObject));
			foreach (GameObject i in objects)
			{
				prefabs.Add(i);
			}
		}
		prefabs_Truck_parked = prefabs.ToArray();
		prefabs.Clear();

		// Each prefab load switches the AI bus setting off, whatever it was before.
		SettingsManager.Settings.useAIBusses = false;
		objects = Resources.LoadAll("Passants_Base", typeof(GameObject));
		foreach (GameObject i in objects)
		{
			prefabs.Add(i);
		}
		if (useVariation)
		{
			objects = Resources.LoadAll("Passants_Extra", typeof(GameObject));
			foreach (GameObject i in objects)
			{
				prefabs.Add(i);
			}
		}
		prefabs_Passant = prefabs.ToArray();
		prefabs.Clear();
	}
	
	/// <summary>
	/// After this, the New getters throw until GetPrefabs fills the arrays again.
	/// </summary>
	public static void ClearPrefabs()
	{
		prefabs_Car = null;
		prefabs_Truck = null;
		prefabs_Passant = null;
		prefabs_Car_parked = null;
		prefabs_Truck_parked = null;
	}
	
	public static int lastPrefab_Passant = 0;
	public static int lastPrefab_Car = 0;
	public static int lastPrefab_Truck = 0;
	public static int lastPrefab_Car_parked = 0;
	public static int lastPrefab_Truck_parked = 0;
	
	/// <summary>
	/// Round-robin over prefabs_Car: returns the prefab at the cursor, then advances and wraps the
	/// cursor. With 3 prefabs the sequence is 0, 1, 2, 0, and so on, so filling a pool of 40 cars
	/// gives 14 of the first prefab and 13 of each of the others. The other New getters work the
	/// same way on their own arrays and cursors.
	/// </summary>
	public static GameObject NewCar
	{
		get
		{
			GameObject pref = prefabs_Car[lastPrefab_Car]; lastPrefab_Car++;
			lastPrefab_Car %= prefabs_Car.Length;
			return pref;
		}
	}
	public static GameObject NewTruck
	{
		get
		{
			GameObject pref = prefabs_Truck[lastPrefab_Truck]; lastPrefab_Truck++;
			lastPrefab_Truck %= prefabs_Truck.Length;
			return pref;
		}
	}
	public static GameObject NewPassant
	{
		get
		{
			GameObject pref = prefabs_Passant[lastPrefab_Passant]; lastPrefab_Passant++;
			lastPrefab_Passant %= prefabs_Passant.Length;
			return pref;
		}
	}
	public static GameObject NewParkedCar
	{
		get
		{
			GameObject pref = prefabs_Car_parked[lastPrefab_Car_parked]; lastPrefab_Car_parked++;
			lastPrefab_Car_parked %= prefabs_Car_parked.Length;
			return pref;
		}
	}
	public static GameObject NewParkedTruck
	{
		get
		{
			GameObject pref = prefabs_Truck_parked[lastPrefab_Truck_parked]; lastPrefab_Truck_parked++;
			lastPrefab_Truck_parked %= prefabs_Truck_parked.Length;
			return pref;
		}
	}

	// Init and Reset traffic system
	public static void Kill()
	{
		// Destroying the container takes every pooled instance with it. The retainer lists still
		// hold the destroyed components until DoStart replaces them, and clearing isInitialized
		// makes DoUpdate's loop condition false.
		Object.DestroyImmediate(container.gameObject);
		Reset();
		isInitialized = false;
	}
	/// <summary>
	/// Returns early, leaving isInitialized false and the lists null, when debug mode runs without
	/// AI. ApplySettings must run before DoStart, because SetAICounts reads aiFactor and the pool
	/// fill reads the global maxima.
	/// </summary>
	public static void Initialize(Transform transform)
	{
		if (DebugManager.isEnabled && !DebugManager.useAI) { return; }
		
		activeParkinglots = new List<ParkingSlot>();
		activeSpawningSegments = new List<StreetSegmentRuntime>();
		
		activeSpawningSegments = new List<StreetSegmentRuntime>();
		activeAreas = new List<int>();
		
		// The capacity uses the global maxima from before ApplySettings has run. It is only an
		// initial size, and the lists grow if more vehicles are added.
		DrivingCars = new List<AI_Car_Control>(maxGlobalCars+maxGlobalTrucks);
		DrivingCarsGO = new List<GameObject>(maxGlobalCars+maxGlobalTrucks);
		DrivingCarsT = new List<Transform>(maxGlobalCars+maxGlobalTrucks);
		DrivingCarsCount = 0;
		
		curAreaID = ActorPlayer.AreaID;
		GetPrefabs();
		GetTrafficlightAssets();
		
		VehicleCar_NPC.ResetAtlasMeshs();
		ActorPassant.ResetAtlasMeshs();
		
		container = transform;
		// SetAICounts also zeroes the passant target for each area when this setting is off.
		if (!SettingsManager.Settings.useAIPassants) { maxPassants = 0; }
		
		streetMask = LayerManager.CreateInclusiveMask(new int[1] { 10 });
		
		ApplySettings();
		// Computed from the full activeRange, 130 + 10 = 140 with the default, even though
		// SetGameSpawnRange later halves activeRange for a while.
		StreetSegmentRuntime.clipDistance = activeRange + 10;
		isInitialized = true;
		
		// A static class has no StartCoroutine of its own, so every coroutine here is started
		// through LevelManager.Current.
		LevelManager.Current.StartCoroutine(DoStart());
	}
	/// <summary>
	/// Zeroes the counters and drops the area lists; the spawn-point lists, retainer lists and
	/// prefab arrays are left as they are.
	/// </summary>
	private static void Reset()
	{
		curCars = 0;
		curParkingCars = 0;
		curParkingTrucks = 0;
		curPassants = 0;
		curStreetSegment = null;
		curTrucks = 0;
		activeAreas = null;
		activeParkinglots = null;
		activeSpawningSegments = null;
		curStreetSegment = null;
	}
	/// <summary>
	/// Two presets for the global pool sizes and aiFactor. With the lesser preset an area limit of
	/// 10 yields 10 cars; otherwise it yields 14.
	/// </summary>
	private static void ApplySettings()
	{
		if (SettingsManager.Settings.useLesserVehicles)
		{
			aiFactor = 1;
			maxGlobalCars = 25;
			maxGlobalParkingCars = 25;
			maxGlobalPassants = 25;
			maxGlobalTrucks = 25;
			maxGlobalParkingTrucks = 15;
		}
		else
		{
			aiFactor = 1.4f;
			maxGlobalCars = 40;
			maxGlobalParkingCars = 75;
			maxGlobalPassants = 40;
			maxGlobalTrucks = 20;
			maxGlobalParkingTrucks = 35;
		}
	}
	
	private static IEnumerator DoStart()
	{
		// Create active segments and spawnpoints
		curAreaID = ActorPlayer.AreaID;
		
		// Uses the aiFactor set by ApplySettings in Initialize, so the limits reflect the chosen
		// preset.
		SetAICounts();

		// At level load spawn points get cleaned out		
		currentFreeParkinglots_Car = new List<ParkingSlot>();		
		currentFreeParkinglots_Truck = new List<ParkingSlot>();
		currentCarSpawnPoints = new List<WaypointRuntime>();
		currentTruckSpawnPoints = new List<WaypointRuntime>();
		currentPassantSpawnPoints = new List<WaypointRuntime>();
		
		// New empty pools; the objects of an earlier run went with the destroyed container.
		carsOnRetainer = new List<AI_Car_Control>();
		trucksOnRetainer = new List<AI_Car_Control>();
		passantsOnRetainer = new List<Pedestrian>();
		parkingCarsOnRetainer = new List<AI_ParkedCarControl>();
		parkingTrucksOnRetainer = new List<AI_ParkedCarControl>();
		
		AddTrafficForZone(ActorPlayer.AreaID);
	
		// A start area without spawning segments builds no spawn points; DoUpdate adds the next
		// area's segments once the player drives there.
		while (activeSpawningSegments == null) { yield return null; }
		
		// Runs alongside this coroutine. Before its first yield it has already set spawnRange to 0
		// and halved activeRange, so the rebuild below uses a ring of 0 to 65 units with the
		// defaults while the game is not yet running.
		LevelManager.Current.StartCoroutine(SetGameSpawnRange());
		yield return null;
		
		// Waits until the first spawn-point rebuild has finished, so the activations below see
		// filled lists.
		yield return LevelManager.Current.StartCoroutine(DoUpdateSpawnPoints());


		// Each Create call takes the next prefab in round-robin order and adds one inactive entry,
		// so each pool ends exactly at its global maximum.
		while (carsOnRetainer.Count < maxGlobalCars) { CreateCar(); }
		while (passantsOnRetainer.Count < maxGlobalPassants) { CreatePassant(); }
		while (parkingCarsOnRetainer.Count < maxGlobalParkingCars) { CreateParkingCar(); }
		while (trucksOnRetainer.Count < maxGlobalTrucks) { CreateTruck(); }
		while (parkingTrucksOnRetainer.Count < maxGlobalParkingTrucks) { CreateParkingTruck(); }

		// Cars
		int carsNeeded = maxCars - curCars;
		// Makes carsNeeded attempts, not carsNeeded spawns. ActivateCar returns without spawning
		// when the random point saw a drive-by in the last 2 seconds or when the pool has no
		// inactive car, and DoUpdate tops up the rest later. Each spawn removes its point from the
		// list before the next attempt.
		for (int i = 0; i < carsNeeded; i++)
		{
			if (currentCarSpawnPoints.Count > 0)
			{
				ActivateCar(GetCarSpawnPoint());
			}
		}
		
		// Passants
		carsNeeded = maxPassants - curPassants;
		for (int i = 0; i < carsNeeded; i++)
		{
			if (currentPassantSpawnPoints.Count > 0)
			{
				ActivatePedestrian(GetPassantSpawnPoint());
			}
		}
		
		// Parking cars
		carsNeeded = maxParkingCars - curParkingCars;
		// ActivateParkingCar picks its own free slot, so this check only stops the calls once the
		// free list is empty.
		for (int i = 0; i < carsNeeded; i++)
		{
			if (currentFreeParkinglots_Car.Count > 0)
			{
				ActivateParkingCar();
			}
		}
		
		// Parking trucks
		carsNeeded = maxParkingTrucks - curParkingTrucks;
		for (int i = 0; i < carsNeeded; i++)
		{
			if (currentFreeParkinglots_Truck.Count > 0)
			{
				ActivateParkingTruck();
			}
		}
		
		// Trucks
		carsNeeded = maxTrucks - curTrucks;
		for (int i = 0; i < carsNeeded; i++)
		{
			if (currentTruckSpawnPoints.Count > 0)
			{
				ActivateTruck(GetTruckSpawnPoint());
			}
		}
		
		// Start the update routine
		LevelManager.Current.StartCoroutine(DoUpdate());
	}
	
	/// <summary>
	/// Starts another DoUpdate loop; if one is still running, both tick alongside each other.
	/// </summary>
	public static void Restart()
	{
		LevelManager.Current.StartCoroutine(DoUpdate());
	}
	
	/// <summary>
	/// Like Kill, but leaves isInitialized as it is, also drops the area match table, and then
	/// forces a garbage collection.
	/// </summary>
	public static void Remove()
	{
		AreaMatches = null;
		
		Object.DestroyImmediate(container.gameObject);
		Reset();
		
		System.GC.Collect(4);
	}
	
	/// <summary>
	/// Appends the area's spawning segments and parking lots to the active lists and records the
	/// index where each block starts. With 5 active segments and an area of 8, for example, the
	/// area's start ID becomes 5 and the list grows to 13. The area is listed in activeAreas even
	/// when it has neither.
	/// </summary>
	public static void AddTrafficForZone(int areaID)
	{
		// add segments within area to active segments
		LevelArea area = LevelManager.LevelAreas[areaID];
		if (area.spawningSegments != null)
		{
			area.spawningSegmentsActiveStartID = activeSpawningSegments.Count;
			activeSpawningSegments.AddRange(area.spawningSegments);
	
			stat_numStreetSegments = activeSpawningSegments.Count;
		}
		activeAreas.Add(areaID);
			
		if (area.parkingLots != null)
		{
			area.parkingLotsActiveStartID = activeParkinglots.Count;
			activeParkinglots.AddRange(area.parkingLots);
		}
		
		Debug.Log("TrafficManager.AddTrafficForZone() area"+areaID.ToString("D3"));
	}
	/// <summary>
	/// Cuts the area's blocks out by the recorded start index and length, then marks them with -1.
	/// It must follow an AddTrafficForZone for the same area, and the recorded index must still
	/// point at that block. DoUpdate removes the old area before adding the new one, so on that
	/// path the list holds a single area's block.
	/// </summary>
	public static void RemoveTrafficForZone(int areaID)
	{
		LevelArea area = LevelManager.LevelAreas[areaID];
		if (area.spawningSegments != null)
		{
			activeSpawningSegments.RemoveRange(area.spawningSegmentsActiveStartID, area.spawningSegments.Length);
			area.spawningSegmentsActiveStartID = -1;
	
			stat_numStreetSegments = activeSpawningSegments.Count;
		}
		if (area.parkingLots != null)
		{
			activeParkinglots.RemoveRange(area.parkingLotsActiveStartID, area.parkingLots.Length);
			area.parkingLotsActiveStartID = -1;
		}	
		activeAreas.Remove(areaID);
		Debug.Log("TrafficManager.RemoveTrafficForZone() area"+areaID.ToString("D3"));
	}

	/// <summary>
	/// Derives this area's targets from its aiLimits: index 0 for cars, 1 for passants and 2 for
	/// parked cars. Each is multiplied by aiFactor and truncated, so a limit of 12 with aiFactor
	/// 1.4 gives 16. The truck targets are not touched here. Without a player area, the three
	/// targets become 0 and nothing of those kinds spawns.
	/// </summary>
	private static void SetAICounts()
	{
		if (ActorPlayer.Area == null)
		{
			Debug.LogError("setAICounts(): ActorPlayer.area == null");
			
			maxCars = 0;
			maxParkingCars = 0;
			maxPassants = 0;
			
			return;
		}
		
		maxCars = (int)(ActorPlayer.Area.aiLimits[0] * aiFactor);
		if (SettingsManager.Settings.useAIPassants)	{ maxPassants = (int)(ActorPlayer.Area.aiLimits[1] * aiFactor); }
		else										{ maxPassants = 0; }

		maxParkingCars = (int)(ActorPlayer.Area.aiLimits[2] * aiFactor);
	}
	
	
	/// <summary>
	/// Draws each active spawning segment's center with a line to the player. Gizmo calls only draw
	/// from gizmo callbacks, and curStreetSegment must be set.
	/// </summary>
	public static void DrawDebug()
	{
		Gizmos.color = Color.red;
		for (int i = 0; i < activeSpawningSegments.Count; i++)
		{
			Gizmos.DrawCube(activeSpawningSegments[i].center, Vector3.one);
			Gizmos.DrawLine(Actor.Position_2D, activeSpawningSegments[i].center);
		}
		Gizmos.DrawCube(curStreetSegment.center, Vector3.one * 1f);
	}
	
	/// <summary>
	/// Keeps the real spawnRange in a local and sets the ring to 0 through half of activeRange
	/// until the state machine reports the game running, then restores both. With the defaults, the
	/// ring is 0 to 65 before and 75 to 130 after.
	/// </summary>
	private static IEnumerator SetGameSpawnRange()
	{
		float TrueSpawnRange = spawnRange;
		spawnRange = 0;
		activeRange /= 2;
		while(StateMachine.GameRunning == false) { yield return null; }
		activeRange *= 2;
		spawnRange = TrueSpawnRange;
	}
	
	/// <summary>
	/// Each tick waits out a pause and follows the player into a new area. Then, unless respawning
	/// is off or Actor.ControlCollector or Mission.TaskRunning holds, it rebuilds the spawn points
	/// and tries to activate one object of each kind that is below its target. With a target of 16
	/// cars and 10 active, refilling takes at least 6 ticks, about 9 seconds.
	/// </summary>
	public static IEnumerator DoUpdate()
	{
		while (container.gameObject.active && isInitialized)
		{
			while (StateMachine.GamePaused == true) { yield return null; }

			if (log) { Debug.Log("TrafficManager.DoUpdate()");}
			
			if (curAreaID != ActorPlayer.AreaID)
			{
				Debug.Log("TrafficManager.DoUpdate(): changing focus area to "+ActorPlayer.AreaID);
				
				// The old area must be removed while curAreaID still names it. SetAICounts then
				// sets the targets for the new area, and objects already active above a lower new
				// target are not removed here.
				RemoveTrafficForZone(curAreaID);	// remove previous zone traffic from the pool
				
				curAreaID = ActorPlayer.AreaID;
				AddTrafficForZone(curAreaID);		// add current zone traffic to the pool				

				SetAICounts();
			}

       		// Respawn points update
			if (respawnAtLevelBorder && !(Actor.ControlCollector || Mission.TaskRunning))
			{
				// Rebuilding right before the respawns makes the ring distances match the player's
				// current position.
				yield return LevelManager.Current.StartCoroutine(DoUpdateSpawnPoints());

				// Despawned cars spawn again
				if (curCars < maxCars)
				{
					// GetCarSpawnPoint returns null when the list is empty, and ActivateCar then
					// returns without spawning.
					ActivateCar(GetCarSpawnPoint());
				}
				// Despawned Trucks spawn again
				if (curTrucks < maxTrucks)
				{
					ActivateTruck(GetTruckSpawnPoint());
				}
				// Despawned passants spawn again
				if (curPassants < maxPassants)
				{
					ActivatePedestrian(GetPassantSpawnPoint());
				}
				// Despawned parking cars spawn again
				if (curParkingCars < maxParkingCars)
				{
					ActivateParkingCar();
				}
				// Despawned parking trucks spawn again
				if (curParkingTrucks < maxParkingTrucks)
				{
					ActivateParkingTruck();
				}
			}
			
			// Wait a little
			yield return new WaitForSeconds(RemainingTimeUntilUpdate);
		}
	}
	
	/// <summary>
	/// Rebuilds every spawn list within one frame, in two modes. On a motorway segment only its own
	/// waypoints count. Otherwise every active segment is scanned, where a non-motorway segment
	/// yields at most one car point and any number of passant points. Trucks get points only from
	/// motorway waypoints, and parking slots are then filtered by the same ring.
	/// </summary>
	public static IEnumerator DoUpdateSpawnPoints()
	{
		if (log){Debug.Log("TrafficManager.DoUpdateSpawnPoints()");}
		// Store spawn waypoints to be used by distant cars and passants
		
		// Make a new list with possible spawn points for cars within range
		currentCarSpawnPoints.Clear();
		currentTruckSpawnPoints.Clear();
		currentPassantSpawnPoints.Clear();

		if (curStreetSegment != null && curStreetSegment.isMotorWay)
		{
			tmpCar = null;
			for (int c =0; c< curStreetSegment.wayPoints.Length ;c++)
			{
				if (curStreetSegment.wayPoints[c] == null) { continue; }
				tmpDistance = Vector3.Distance(Actor.Position_2D, curStreetSegment.wayPoints[c].position);
				// A candidate needs lane 0, at least one successor, no null successor and a
				// distance strictly inside the ring. It becomes both a car and a truck point, and
				// this mode makes no passant points.
				if (curStreetSegment.wayPoints[c].wayPoints.Length > 0 && curStreetSegment.wayPoints[c].lane == 0 
				&& tmpDistance > spawnRange && tmpDistance < activeRange)
				{
					tmpCar = curStreetSegment.wayPoints[c];
					for (int w = 0; w < curStreetSegment.wayPoints[c].wayPoints.Length; w++) 
					{ 
						if(curStreetSegment.wayPoints[c].wayPoints[w]==null){tmpCar=null;}
					}
					if (tmpCar != null)
					{
						currentCarSpawnPoints.Add(tmpCar);
						currentTruckSpawnPoints.Add(tmpCar);
					}
				}
			}
		}
		else
		{
			for (int i = 0; i < activeSpawningSegments.Count; i++)
			{
				// Let's honour all segments that are motorways regardless of distance
				tmpDistance = Vector3.Distance(Actor.Position_2D, activeSpawningSegments[i].center);
				
				if (!activeSpawningSegments[i].isMotorWay)
				{
					// With the default ring, a segment whose center is at 50 units is skipped and
					// one at 100 is kept. Motorway segments skip this test and are checked per
					// waypoint below.
					if (tmpDistance < spawnRange || tmpDistance > activeRange) { continue; }
				}
				
				tmpCar = null;
				
				if (activeSpawningSegments[i].isMotorWay)
				{
					for (int c =0; c< activeSpawningSegments[i].wayPoints.Length ;c++)
					{
						if (activeSpawningSegments[i].wayPoints[c] == null) { continue; }
						tmpDistance_B = Vector3.Distance(Actor.Position_2D, activeSpawningSegments[i].wayPoints[c].position);
						if (activeSpawningSegments[i].wayPoints[c].wayPoints.Length > 0 && activeSpawningSegments[i].wayPoints[c].lane == 0 
						&& tmpDistance_B > spawnRange && tmpDistance_B < activeRange)
						{
							tmpCar = activeSpawningSegments[i].wayPoints[c];
							for (int w = 0; w < activeSpawningSegments[i].wayPoints[c].wayPoints.Length; w++) 
							{ 
								if(activeSpawningSegments[i].wayPoints[c].wayPoints[w]==null){tmpCar=null;}
							}
							if (tmpCar != null)
							{
								currentCarSpawnPoints.Add(tmpCar);
								currentTruckSpawnPoints.Add(tmpCar);
							}
						}
					}
				}
				else
				for (int j = 0; j < activeSpawningSegments[i].entryPoints.Length; j++)
				{
					// Right-lane entry points with successors compete for the single car point of
					// this segment. The winner's own distance is not tested against the ring; only
					// the segment center was.
					if (activeSpawningSegments[i].entryPoints[j].lane == laneType.LaneRight 
						&& activeSpawningSegments[i].entryPoints[j].wayPoints.Length > 0)
					{
						tmpDistance_B = Vector3.Distance(Actor.Position_2D, activeSpawningSegments[i].entryPoints[j].position);
						
						// if there is no previous tmpCar then make the current point  - OR -
						// if the current waypoint is further away than the saved new spawn point
						// then overwrite tmpCar with the current waypoint
						if (tmpCar == null) 
						{ 
							tmpCar = activeSpawningSegments[i].entryPoints[j];
						}
						else
						if (Vector3.Distance(Actor.Position_2D, tmpCar.position) < tmpDistance_B)
						{ 
							tmpCar = activeSpawningSegments[i].entryPoints[j]; 
						}
					}
					else
					if (activeSpawningSegments[i].entryPoints[j].lane == laneType.LanePedestrian
					|| activeSpawningSegments[i].entryPoints[j].lane == laneType.LanePublicPlace)
					{
						// Every pedestrian or public-place entry point with a successor becomes a
						// passant point, with no distance test of its own.
						if (activeSpawningSegments[i].entryPoints[j].wayPoints.Length > 0) 
						{
							currentPassantSpawnPoints.Add(activeSpawningSegments[i].entryPoints[j]); 
						}
					}
				}
				
				// And if there is still one, add it to the spawn waypoint list
				if (tmpCar != null)		{ currentCarSpawnPoints.Add(tmpCar); }
			}
		}
		
		// Parking places
		currentFreeParkinglots_Car.Clear();
		currentFreeParkinglots_Truck.Clear();
		for (int i = 0; i < activeParkinglots.Count; i++)
		{
			if (activeParkinglots[i] == null) { continue; }
			tmpDistance = Vector3.Distance(Actor.Position_2D, activeParkinglots[i].position);
			// A slot qualifies only if it is free, not dynamicOnly and strictly inside the ring.
			// forLongVehicle slots go to trucks and all others to cars.
			if (!activeParkinglots[i].isOccupied  && !activeParkinglots[i].dynamicOnly
			&& tmpDistance > spawnRange && tmpDistance < activeRange)
			{
				if (activeParkinglots[i].forLongVehicle) { currentFreeParkinglots_Truck.Add(activeParkinglots[i]); }
				else { currentFreeParkinglots_Car.Add(activeParkinglots[i]); }
			}
		}
		
		// The single yield comes after all lists are rebuilt, so callers that yield on this
		// coroutine resume one frame later with complete lists.
		yield return null;
	}
	
	
	/// <summary>
	/// Uniform pick. Unity's integer Random.Range excludes the upper bound, so any index from 0 to
	/// Count-1 can come up. The point stays in the list until an Activate method removes it.
	/// </summary>
	public static WaypointRuntime GetCarSpawnPoint()
	{
		if (currentCarSpawnPoints.Count > 0) 
		{
			return currentCarSpawnPoints[Random.Range(0, currentCarSpawnPoints.Count)];
		}
		return null;
	}
	
	public static WaypointRuntime GetTruckSpawnPoint()
	{
		if (currentTruckSpawnPoints.Count > 0) 
		{
			return currentTruckSpawnPoints[Random.Range(0, currentTruckSpawnPoints.Count)];
		}
		return null;
	}
	public static ParkingSlot GetParkedCarSpawnPoint()
	{
		if (currentFreeParkinglots_Car.Count > 0) 
		{
			return currentFreeParkinglots_Car[Random.Range(0, currentFreeParkinglots_Car.Count)];
		}
		return null;
	}
	public static ParkingSlot GetParkedTruckSpawnPoint()
	{
		if (currentFreeParkinglots_Truck.Count > 0) 
		{
			return currentFreeParkinglots_Truck[Random.Range(0, currentFreeParkinglots_Truck.Count)];
		}
		return null;
	}

	public static WaypointRuntime GetPassantSpawnPoint()
	{
		// Get the waypoint where a passant should spawn, but only if there is a spawnpoint around
		if (currentPassantSpawnPoints.Count > 0) 
		{
			return 	currentPassantSpawnPoints[Random.Range(0, currentPassantSpawnPoints.Count)];
		}
		return null;
	}
	
	
	// Create a clone of the prototype AI car, set it's position and rotation, 
	// make it a child of the container and store it in a pool in holder for later use
	public static void CreateCar()
	{
		// Instantiates the next round-robin prefab at the origin under the container and adds the
		// control component that the pool tracks. It then deactivates the whole hierarchy so the
		// entry counts as free.
		curInstance = (GameObject)Object.Instantiate(NewCar, Vector3.zero, Quaternion.identity);
		curInstance.name = "AI_Car";
		curInstance.tag = "Car";
		curInstance.transform.parent = container;
		
		carsOnRetainer.Add(curInstance.AddComponent<AI_Car_Control>());
		
		curInstance.SetActiveRecursively(false);
	}
	public static void CreateParkingCar()
	{
		curInstance = (GameObject)Object.Instantiate(NewParkedCar, Vector3.zero, Quaternion.identity);
		curInstance.name = "AI_ParkingCar";
		curInstance.tag = "Car";
		curInstance.transform.parent = container;
		
		parkingCarsOnRetainer.Add(curInstance.AddComponent<AI_ParkedCarControl>());
		
		curInstance.SetActiveRecursively(false);
	}
	public static void CreateParkingTruck()
	{
		curInstance = (GameObject)Object.Instantiate(NewParkedTruck, Vector3.zero, Quaternion.identity);
		curInstance.name = "AI_ParkingTruck";
		curInstance.tag = "Car";
		curInstance.transform.parent = container;
		
		parkingTrucksOnRetainer.Add(curInstance.AddComponent<AI_ParkedCarControl>());
		// Sets the truck flag on the freshly added component, which is the last pool entry.
		parkingTrucksOnRetainer[parkingTrucksOnRetainer.Count-1].isTruck = true;
		
		curInstance.SetActiveRecursively(false);
	}
	
	public static void CreatePassant()
	{
		curInstance = (GameObject)Object.Instantiate(NewPassant, Vector3.zero, Quaternion.identity);
		curInstance.name = "AI_Passant";
		curInstance.tag = "Passant";
		curInstance.transform.parent = container;
		
		passantsOnRetainer.Add(curInstance.AddComponent<Pedestrian>());
		
		curInstance.SetActiveRecursively(false);
	}
	public static void CreateTruck()
	{
		curInstance = (GameObject)Object.Instantiate(NewTruck, Vector3.zero, Quaternion.identity);
		curInstance.name = "AI_Car";
		curInstance.tag = "Car";
		curInstance.transform.parent = container;
		trucksOnRetainer.Add(curInstance.AddComponent<AI_Car_Control>());
		// Follows the same path as cars but uses the truck prefabs, and the flag marks the
		// component as a truck.
		trucksOnRetainer[trucksOnRetainer.Count-1].isTruck = true;
		curInstance.SetActiveRecursively(false);
	}
	
	public static void ActivateCar(WaypointRuntime pWayPoint)	// pooling
	{
		// Skips null points and points whose last drive-by was 2 seconds ago or less. With
		// lastDriveByTime 100.0, a call at 101.5 returns and one at 102.1 spawns. The first
		// inactive pool entry is used, and when none is free nothing happens. Activate runs before
		// the hierarchy is switched on, and the car joins the driving lists.
		if (pWayPoint == null || Time.timeSinceLevelLoad - pWayPoint.lastDriveByTime <= 2) { return; }

		// check for retaining active inactive cars
		int retainingID = -1;
		for (int i = 0; i < carsOnRetainer.Count; i++)
		{
			if (carsOnRetainer[i].active == false)
			{
				retainingID = i;
				break;
			}
		}
		// nothing free to use
		if (retainingID < 0) { return; }
		
		// Activation
		carsOnRetainer[retainingID].Activate(pWayPoint);
		currentCarSpawnPoints.Remove(pWayPoint);

		curCars++;
		
		carsOnRetainer[retainingID].myGameObject.SetActiveRecursively(true);
		AddDrivingCar(carsOnRetainer[retainingID]);
		Debug.Log("TrafficManager.ActivateCar() segment " + pWayPoint.streetSegmentID + " " + pWayPoint.lane + " at " + pWayPoint.position);
	}
	
	public static void ActivateParkingCar()
	{
		// Parked cars get no drive-by check. The slot is drawn at random from the free list and
		// removed from it before the next draw.
		curInstance = null;
		ParkingSlot pWayPoint = null;
		pWayPoint = GetParkedCarSpawnPoint();
		if (pWayPoint == null) { return; }
		// check for retaining active inactive cars
		int retainingID = -1;
		for (int i = 0; i < parkingCarsOnRetainer.Count; i++)
		{
			if (parkingCarsOnRetainer[i].active == false)
			{
				retainingID = i;
				break;
			}
		}
		if (retainingID == -1) { return; }
		
		// Activation
		parkingCarsOnRetainer[retainingID].Activate(pWayPoint);
		currentFreeParkinglots_Car.Remove(pWayPoint);

		curParkingCars++;
		parkingCarsOnRetainer[retainingID].myGameObject.SetActiveRecursively(true);
		Debug.Log("TrafficManager.ActivateParkingCar() slot at " + pWayPoint.position);
	}	
	public static void ActivateParkingTruck()
	{
		curInstance = null;
		ParkingSlot pWayPoint = null;
		pWayPoint = GetParkedTruckSpawnPoint();
		if (pWayPoint == null) { return; }
		// check for retaining active inactive cars
		int retainingID = -1;
		for (int i = 0; i < parkingTrucksOnRetainer.Count; i++)
		{
			if (parkingTrucksOnRetainer[i].active == false)
			{
				retainingID = i;
				break;
			}
		}
		if (retainingID == -1) { return; }
		
		// Activation
		parkingTrucksOnRetainer[retainingID].Activate(pWayPoint);
		currentFreeParkinglots_Truck.Remove(pWayPoint);

		curParkingTrucks++;
		parkingTrucksOnRetainer[retainingID].myGameObject.SetActiveRecursively(true);
		Debug.Log("TrafficManager.ActivateParkingTruck() slot at " + pWayPoint.position);
	}
	
	
	/// <summary>
	/// Follows the same steps as ActivateCar but for pedestrians, which are not added to the
	/// driving lists.
	/// </summary>
	public static void ActivatePedestrian(WaypointRuntime pWayPoint)	// pooling
	{
		// don't spawn within 2 seconds of the last drive-by at this point
		if (pWayPoint == null || Time.timeSinceLevelLoad - pWayPoint.lastDriveByTime <= 2) { return; }
		
		// check for retaining active inactive cars
		int retainingID = -1;
		for (int i = 0; i < passantsOnRetainer.Count; i++)
		{
			if (passantsOnRetainer[i].active == false)
			{
				retainingID = i;
				break;
			}
		}
		// nothing free to use
		if (retainingID < 0) { return; }
		
		// Activation
		passantsOnRetainer[retainingID].Activate(pWayPoint);
		currentPassantSpawnPoints.Remove(pWayPoint);
		curPassants++;
		
		passantsOnRetainer[retainingID].myGameObject.SetActiveRecursively(true);
		Debug.Log("TrafficManager.ActivatePedestrian() segment " + pWayPoint.streetSegmentID + " " + pWayPoint.lane + " at " + pWayPoint.position);
	}
	
	/// <summary>
	/// Follows the same steps as ActivateCar for trucks, which also join the driving lists.
	/// </summary>
	public static void ActivateTruck(WaypointRuntime pWayPoint)	// pooling
	{
		// don't spawn within 2 seconds of the last drive-by at this point
		if (pWayPoint == null || Time.timeSinceLevelLoad - pWayPoint.lastDriveByTime <= 2) { return; }

		// check for retaining active inactive cars
		int retainingID = -1;
		for (int i = 0; i < trucksOnRetainer.Count; i++)
		{
			if (trucksOnRetainer[i].active == false)
			{
				retainingID = i;
				break;
			}
		}
		// nothing free to use
		if (retainingID < 0) { return; }
		
		// Activation
		trucksOnRetainer[retainingID].Activate(pWayPoint);
		currentTruckSpawnPoints.Remove(pWayPoint);

		curTrucks++;
		
		trucksOnRetainer[retainingID].myGameObject.SetActiveRecursively(true);
		AddDrivingCar(trucksOnRetainer[retainingID]);
		Debug.Log("TrafficManager.ActivateTruck() segment " + pWayPoint.streetSegmentID + " " + pWayPoint.lane + " at " + pWayPoint.position);
		// move as last entry in the retainer
		AI_Car_Control truck = trucksOnRetainer[retainingID];
		// Because the scan takes the first inactive entry, rotating the used truck to the end
		// favours trucks that have been idle longest. With [A, B, C] all free, activating A gives
		// [B, C, A], and once A is free again the next activation still picks B.
		trucksOnRetainer.RemoveAt(retainingID);
		trucksOnRetainer.Add(truck);
	}
	
	// See what waypointruntimes match exactly with each other and return lookup indexes.
	// Used for sewing roads together in the traffic system.
	public static int[] FindMatchingWaypoints(int sourceID, int lookupID, WaypointRuntime[] source, WaypointRuntime[] lookup)
	{
		// For each source point, the first lookup point closer than 2 units is matched. Its index
		// is stored, the source's last successor slot is pointed at it, and it links back to the
		// source. Unmatched points keep -1. With source[0] at (0,0,0) and lookup[3] at (1.5,0,0),
		// matchIDs[0] becomes 3. Each source point needs at least one successor slot, since the
		// last one is overwritten.
		if (source == null || lookup == null) { return null; }

		int[] matchIDs = new int[source.Length];
		for (int i = 0; i < source.Length; i++)
		{
			matchIDs[i] = -1;
			for (int j = 0; j < lookup.Length; j++)
			{
				if (Vector3.Distance(source[i].position, lookup[j].position) < 2f) 
				{ 
					matchIDs[i] = j;

					source[i].wayPoints[source[i].wayPoints.Length-1] = lookup[j];
					lookup[j].previousWayPoint = source[i];
					
					break; 
				}
			}
		}
		return matchIDs;
	}
	public static void ConnectArea(int id)
	{
		// AreaMatches must be assigned; Remove sets it to null.
		if (!AreaMatches.ContainsKey(id))
		{
			Debug.LogError("TrafficManager.ConnectArea() ID not in AreaMatches: "+id.ToString("d3"));
			return;
		}
		
		// for every lookuparea-sourcearea match for the current area, siphon up the traffic waypoint matches
		foreach(TrafficAreaMatchSet set in AreaMatches[id])
		{
			if (set.lookupArea == null) 
			{ 
				Debug.LogWarning("TrafficManager.ConnectArea() "+id.ToString("d3")+ " lookup area == null");
				continue; 
			}
			// A missing source area is skipped without a message, unlike a missing lookup area.
			if (set.sourceArea == null) { continue; }
			
			// Cars
			SetMatchingWaypoints(set.carTargets, set.sourceArea.carExits, set.lookupArea.carEntrys);
			
			// Passants
			SetMatchingWaypoints(set.passantTargets, set.sourceArea.passantExits, set.lookupArea.passantEntrys);
		}
	}
	
	// Go through the matches array about waypoints that match distance wise in two areas,
	// connect the matching waypoints and move both to their common center
	public static void SetMatchingWaypoints(int[] matches, WaypointRuntime[] source, WaypointRuntime[] lookup)
	{
		// Each index i must be valid in source, and each stored match must be valid in lookup.
		// Points at (0,0,0) and (1.5,0,0) both end at (0.75,0,0), the 0.5 lerp.
		for (int i = 0; i < matches.Length; i++)
		{
			if (matches[i] < 0) { continue; }
			
			int j = matches[i];
			
			source[i].wayPoints[source[i].wayPoints.Length-1] = lookup[j];
			lookup[j].previousWayPoint = source[i];
			
			Vector3 posCenter = Vector3.Lerp(source[i].position, lookup[j].position, 0.5f);
			source[i].position = posCenter;
			lookup[j].position = posCenter;
		}
	}
	
	/// <summary>
	/// Keyed by area ID. ConnectArea reads the match sets of one area, and Remove sets it to null.
	/// </summary>
	public static Dictionary<int, List<TrafficAreaMatchSet>> AreaMatches;
}
