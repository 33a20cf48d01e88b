/*
 * Sets up and tears down the streamed level from a scene component that keeps its state in static
 * fields, so other code reaches it through Current and the static lists. Awake clears the debug
 * options outside the editor. Initialize, run as a coroutine, then queues the areas, builds the
 * loaders and waits for population loading before handing off to gameplay creation, reporting load
 * stages along the way. SetViewDistance recomputes the clipping ranges used by the streaming code,
 * and Remove stops the coroutines and unregisters the areas.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("Level/Level Manager")]
public partial class LevelManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, Start and Initialize; Active and IsParent test it for null.
	/// </summary>
	public static LevelManager Current;

	public static CameraControl Camera;
	public static GameObject LevelBounds;
	public static Environment environment;
	public static GameObject trafficManager;
	public static PlantManager plantManager;
	public static InstanceManager instanceManager;
	
	//-------------------

	
	[HideInInspector]
	public static ActorPlayer player;


	//-------------------
	
	public static LevelArea[] LevelAreas;
	public static GameObject[] areaPrefabs;	
	public static Renderer[] levelAreaMaps;	

	public static LevelLoader[] loaders;


	//-------------------
	// NOTE: area positions and ranges as in 'designers world'. not unity
	
	public Vector3[] areaPositions; // areas as positioned within the designers world. used for initial origin of the Level Areas

	public static Bounds[] areaBounds;		// bounds of the levelarea game object, used to determine clipping
	public static Bounds[] areaLoadBounds;	// area where area will be loaded. a bit larger than areaBounds

	/// <summary>
	/// Initialize fills it with every index from 0 to areaCount - 1, so with the default of 23 it
	/// holds 0 to 22.
	/// </summary>
	public static List<int> processList_Areas; // {level_ID} list of areas to process in some way
	public static List<LevelArea_Clipzone> processList_Clips; // list of clipzones to process in some way
	public static List<LevelArea_Clipzone> process_load;

	
	public static List<Vehicle> SpawnedVehicles;
		
	//-------------------
	//  debug settings

	public bool useDebug = false;
    public string debug_CreateTruck = "";
    public bool debug_CreateTruckTow = false;
    public bool debug_CreateCollector = false;
    public bool debug_CreateGarbageItems = false;


	public bool debug_AutoMountTruck = false;
	public bool debug_StartWithMission = false;
	public int debug_StartArea = -1;

	static public bool isDriveRange = false;
	
	
	public static string areaBasePath = "Levels/area";
		
	public static float distance_LoadClip = 300.0f;
	public static float distance_UnloadClip = 300.0f;
	public static float distance_showClip_Props = 300.0f;
	public static float distance_showClip_Buildings = 300.0f;
	public static float distance_showAreas = 400.0f;
	
	public static bool useShadowMaps = true;
	
	/// <summary>
	/// Set in Initialize just before create_Gameplay starts, so code waiting on it can run while
	/// gameplay is still being built.
	/// </summary>
	public static bool loadingDone = false;
	public static int loadingProgress = 0;
	public static int loadingMaximum = 1;
	
	public static bool isReady = false;
	
	/// <summary>
	/// Number of area indices queued when Initialize runs.
	/// </summary>
	public static int areaCount = 23;
	
	public static HideFlags clipState = HideFlags.NotEditable;
	
	static List<int> loaderCache = new List<int>();

	//--------------------

	public static bool Active { get { return Current != null; } }

    //-------------

    static void SetClippingRanges()
    {
        distance_LoadClip = MathS.LerpUnclamped(300, 600, SettingsManager.Settings.viewDistance / 3.0f);
        // The unload range sits 50 beyond the load range, so a clip just past the load edge is not
        // loaded and dropped again on small camera moves.
        distance_UnloadClip = distance_LoadClip + 50f;

        distance_showClip_Props = MathS.LerpUnclamped(130, 180, SettingsManager.Settings.viewDistance / 3.0f);
        distance_showClip_Buildings = MathS.LerpUnclamped(200, 300, SettingsManager.Settings.viewDistance / 3.0f);

        distance_showAreas = MathS.LerpUnclamped(380, 550, SettingsManager.Settings.viewDistance / 3.0f);
    }
    //-------------	

    public static bool IsParent(GameObject go)
	{
		if (Current == null)
		{
			Debug.LogError("[LevelManager] no instance in scene. Add a GameObject with a component 'LevelManager' attached");	
			return false;
		}
			
		
		// Only the direct parent is compared, so a grandchild of the manager gives false.
		return (go.transform.parent == Current.transform);
	}

    //-------------

    public static void SetViewDistance(int level)
	{
        // The same level goes to camera culling and the environment, then the ranges are
        // recomputed from the stored setting.
        SettingsManager.Settings.viewDistance = level;
        CameraControl.CullingDistanceLevel = level;
        Environment.DistanceLevel = level;
        SetClippingRanges();
    }
	
	//---
	
	public IEnumerator Initialize(bool allowDebug)
	{
        // A valid debug profile overrides the caller, so the debug options are kept even when
        // allowDebug is false.
        if (GameProfile.IsValidDebugMode())
            allowDebug = true;

		if (!allowDebug) // no debug in release mode
		{
			useDebug = false;
			debug_AutoMountTruck = false;
			debug_CreateCollector = false;
			debug_CreateTruck = "";
			debug_CreateTruckTow = false;
			debug_StartWithMission = false;
			debug_CreateGarbageItems = false;
		}					
 		
		//-------------------------
		
		Current = this;
			
		// Applied before anything loads, so streaming starts with ranges taken from the saved
		// setting.
		SetViewDistance(SettingsManager.Settings.viewDistance);


		SpawnedVehicles = new List<Vehicle>();
		
		//----
		
		setLoadProgress(4);
		
		Gameplay.GetStartInfo();		
		
		
		///////////////////////////////////////////
		// setup run time list
		
		// show all areas
		processList_Areas = new List<int>();
		for (int t=0; t<areaCount; t++)
			processList_Areas.Add(t);
		
			
		WorldMap.Refresh();
		
		
		
		///////////////////////////////////////////
		// load start areas, promptly!

		string levelPath = areaBasePath + processList_Areas[0].ToString("D3"); // three digits (000, 001, ... 022), as LevelSystem.CreateArea
		
		
		GameObject go = (GameObject)Resources.Load(levelPath, typeof(GameObject));
		// Area 000 is loaded as a prefab and instantiated, then the instance is dropped and
		// UnloadUnusedAssets releases assets that are no longer referenced.
		go = Instantiate(go) as GameObject;
		


		// The instance is destroyed right away.
		go.BetterDestroy();		
		Application.SetStreamedLevelPriority(1);		
		Resources.UnloadUnusedAssets();


		///////////////////////////////////////////
		//
		
		setLoadProgress(6);




		{ var ienumerator1 = create_LevelLoaders(); while (ienumerator1.MoveNext()) yield return ienumerator1.Current; }


		// Reached only after create_LevelLoaders has run to its end inside this coroutine, with
		// each of its yields passed on to Unity in turn.
		setLoadProgress(7);
		
		LevelNavigation.Invalidate();	
				
		if (SettingsManager.Settings.showMinimap) // let SimpleMiniMapIcons do their init before TrafficManager
		 	yield return StartCoroutine(SimpleMiniMapIcons.Initialize());
	
		// Waits a tenth of a second, then polls WorldPop once per frame until it reports the
		// queued areas as loaded.
		yield return new WaitForSeconds(0.1f);
		while (WorldPop.LoadProgress(processList_Areas) == false) yield return 0;

		setLoadProgress(8);
		
		loadingDone = true;	
		yield return StartCoroutine(create_Gameplay());
	}


	public static void CheckAndCreateTow()
	{
		// A tow is made only when the start info asks for one and the dock's area is among the
		// processed areas; the hangar entry must hold a Truck, or the cast throws.
		if (Gameplay.StartInfo_Tow == true && processList_Areas.Contains(DockInfo.ByPathID[Gameplay.StartInfo_TowDock].Location.areaID))
		{
	
			var truck = (Truck)Profile.Current.vehicleHangar[Gameplay.StartInfo_Vehicle].vehicle;
			VehicleSpawning.CreateTow(truck.definition.simpleTow,  Gameplay.StartInfo_TowDock);
		}
	
	}




	public static int FindLoader(Vector3 pos)
	{	

		var index = -1;
		// A loader 100000 units or more away is never chosen, so with none closer the result stays
		// -1.
		var mindist = 100000f;

		// find closest, which we've loaded
		for (int t=0; t<loaders.Length; t++)
		{
			if (Vector3.Distance(pos, loaders[t].transform.position) < mindist)
			{
				index = t;
				mindist = Vector3.Distance(pos, loaders[t].transform.position);
			}
		}
		Debug.LogWarning("LevelManager.FindLoader() loderID="+index);
		return index;
	}
	
	//---
	
	public static void Remove()
	{
		// Coroutines, including a running Initialize, are stopped first, so loading does not carry
		// on against areas that are being cleared.
		Current.StopAllCoroutines();
		TrafficManager.Remove();
			
		foreach (var a in LevelAreas)		
			if (a != null)
				a.Unregister();
			
		// Null entries were skipped above; the array itself is cleared afterwards.
		LevelAreas = null;
	}

    //---

    void Start()
    {
        Current = this;
    }
	//---
	
	void Awake()
	{
		Current = this;
		
		// Outside the editor useDebug is forced off, which in turn clears every debug option
		// below.
		if (Application.isEditor == false)
			useDebug = false;
		
		if (useDebug == false)
		{
			debug_AutoMountTruck = false;
			debug_CreateCollector = false;
			debug_CreateTruck = "";
			debug_CreateTruckTow = false;
			debug_StartWithMission = false;
			debug_CreateGarbageItems = false;
		}
	}

    //---

    void OnDrawGizmos()
	{		
		Gizmos.color = Color.gray;
		
		// Traffic debug drawing runs only while its flag is on.
		if (TrafficManager.debug) 
		    TrafficManager.DrawDebug();
		 
	}		
	
}
