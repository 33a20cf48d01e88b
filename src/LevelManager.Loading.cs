using System.Collections;
using UnityEngine;

public partial class LevelManager
{
	/// <summary>
	/// Sets the loading step shown by the loading screen (UILoading reads loadingProgress
	/// against loadingMaximum). A level start goes through the steps 4 to 8 of Initialize and
	/// ends with 9 when the level is ready.
	/// </summary>
	static void setLoadProgress(int progress)
	{
		loadingMaximum = 9;
		loadingProgress = progress;
		Debug.Log("LevelManager.setLoadProgress() " + progress);
	}

	/// <summary>
	/// Prepares the areas and starts loading them: the area slots and their bounds (centred on
	/// areaPositions, the origin when none is given, with the size of LevelArea.bounds; the load
	/// bounds reach distance_LoadClip further), the level loaders placed under the level manager
	/// and the one nearest the start area, whose load zones become the areas to load, the traffic
	/// matches between areas and the instance pool. LevelSystem.Initialize then creates the areas
	/// while Initialize waits for them through WorldPop.LoadProgress.
	/// </summary>
	IEnumerator create_LevelLoaders()
	{
		LevelAreas = new LevelArea[areaCount];
		areaBounds = new Bounds[areaCount];
		areaLoadBounds = new Bounds[areaCount];
		for (int t = 0; t < areaCount; t++)
		{
			Vector3 origin = (areaPositions != null && t < areaPositions.Length) ? areaPositions[t] : Vector3.zero;
			areaBounds[t] = new Bounds(origin, new Vector3(LevelArea.bounds.width, 1000f, LevelArea.bounds.height));
			areaLoadBounds[t] = areaBounds[t];
			areaLoadBounds[t].Expand(new Vector3(distance_LoadClip * 2f, 0f, distance_LoadClip * 2f));
		}

		loaders = GetComponentsInChildren<LevelLoader>(true);
		LevelSystem.currentLoader = FindLoader(areaBounds[Gameplay.StartInfo_Area].center);
		if (LevelSystem.currentLoader > -1 && !DebugManager.loadAllAreas)
		{
			processList_Areas.Clear();
			processList_Areas.AddRange(loaders[LevelSystem.currentLoader].loadZones);
		}
		Debug.Log("LevelManager.create_LevelLoaders() loaders: " + loaders.Length + ", areas to load: " + processList_Areas.Count);

		TrafficSerializer.ReadMatches();

		instanceManager = (InstanceManager)FindObjectOfType(typeof(InstanceManager));
		if (InstanceManager.isUsed && instanceManager != null)
			yield return StartCoroutine(instanceManager.Initialize());

		StartCoroutine(LevelSystem.Initialize());
	}

	/// <summary>
	/// Finishes the level start once the areas are loaded: the map (the player's map markers go
	/// into it), the game camera and the environment of the scene, the player on foot at the
	/// start mark of his area with the camera on him, the profile's vehicles in the parking lots
	/// of the loaded areas and the tow of the start info, the plants, the traffic, the bus stops with
	/// their waiting people and the area updates (LevelSystem.Update, which waits for the game to
	/// run). Then the level is ready.
	/// </summary>
	IEnumerator create_Gameplay()
	{
		UIMap.Initialize();

		Camera = CameraControl.current;
		environment = Environment.current;
		environment.Initialize(CameraControl.Camera);

		VehicleSpawning.CreatePlayerInLevel();
		foreach (int id in processList_Areas)
			VehicleSpawning.CreateVehiclesInArea(LevelAreas[id]);
		CheckAndCreateTow();

		plantManager = (PlantManager)FindObjectOfType(typeof(PlantManager));
		if (plantManager != null)
			plantManager.Initialize();

		trafficManager = new GameObject("TrafficManager");
		trafficManager.transform.parent = transform;
		TrafficManager.Initialize(trafficManager.transform);
		// The bus stops, kept inactive in the areas' waiting point containers, open with their
		// waiting people, who are made from the traffic's pedestrian prefabs.
		foreach (int id in processList_Areas)
		{
			if (TrafficManager.isInitialized && LevelAreas[id].waitingpointContainer)
			{
				foreach (WaitingPoint stop in LevelAreas[id].waitingpointContainer.GetComponentsInChildren<WaitingPoint>(true))
					stop.SetActive(true);
			}
		}

		StartCoroutine(LevelSystem.Update(false));

		yield return null;

		setLoadProgress(9);
		isReady = true;
		Debug.Log("LevelManager.create_Gameplay() level ready, area " + ActorPlayer.AreaID.ToString("D3") + ", clip zones: " + processList_Clips.Count + ", instances placed: " + (InstanceManager.InstancesFree != null ? InstanceManager.MaxInstanceCount - InstanceManager.InstancesFree.Count : 0));
	}
}
