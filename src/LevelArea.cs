/*
 * Holds one level area's content containers, traffic runtime data and water state as a Unity
 * component. Initialize copies the water bounds, loads traffic data from a per-area file when it
 * exists, builds the segment object list and starts segment and traffic-light update coroutines on
 * this component; Unregister stops those coroutines and destroys the area's vehicles other than
 * the player's vehicle and tow. SetState shows or hides the area's surfaces, containers and clips
 * gradually, one child per frame in each coroutine. Static helpers find traffic lights and street
 * segments through LevelManager.LevelAreas by area index and id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Level/Components/Area")]
public class LevelArea : MonoBehaviour {
	public static float clipDistance_surfaces = 400f;
	/// <summary>
	/// Only its width and height are used here, as the gizmo size in OnDrawGizmos; the gizmo is
	/// centred on this area's transform, not on the rect's position.
	/// </summary>
	public static Rect bounds = new Rect(-1104f, -1236f, 1536f, 2048f);
	public static Color streetLightColor = new Color(1f, 0.8588235f, 0.7607843f, 1);
	public string lastBuild;
	public int areaID;
	/// <summary>
	/// the areas id's connected to this area
	/// </summary>
	public int[] adjacentAreas;
	public BoardwalkMode boardwalks = BoardwalkMode.None;
	public CityArea cityArea = CityArea.None;
	public float waterLevel = -8.5f;
	[HideInInspector]
	public float currentWaterLevel = -8.5f;
	[HideInInspector]
	public bool isInitialized;
	public int[] aiLimits;
	/// <summary>
	/// Copied from waterMarker's collider bounds in Initialize and tested against the actor
	/// position in Update.
	/// </summary>
	Bounds waterBounds;
	public Collider waterMarker;
	Bounds areaBounds;
	Bounds areaLoadBounds;
	public LevelArea_Clipzone[] clips;
	public bool isDummy = false;
	[HideInInspector]
	public bool isActive = true;
	public GameObject streetContainer;
	public GameObject surfaceContainer;
	public GameObject waitingpointContainer;
	public GameObject staticContainer;
	public LevelArea_Clipzone staticClip;
	public GameObject dynamicContainer;
	public GameObject[] gameplayContainer;
	public GameObject borderContainer;
	public LevelArea_Clipzone borderClip;
	public GameObject shadowMap;
	public GameObject lightMap;
	public Material[] surfaceMats;
	[HideInInspector]
	public Transform uiMap;
	public GameObject[] uiIcons;

	/// <summary>
	/// for edit
	/// </summary>
	public Transform playerStart;

	/// <summary>
	/// for edit
	/// </summary>
	public AudioClip ambientLoop;

	/// <summary>
	/// for edit
	/// </summary>
	public Transform[] streetSegmentObjects;

	[HideInInspector]
	public List<Transform> streetSegmentObjectList;

	public TrafficLight[] trafficLights;

	[HideInInspector]
	public bool hasTrafficData = false;
	public StreetSegmentRuntime[] streetSegments;
	public StreetSegmentRuntime[] spawningSegments;
	public int spawningSegmentsActiveStartID;
	[HideInInspector]
	public WaypointRuntime[] waypointsRuntime;
	public RuleRuntime[] ruleObjects;
	[HideInInspector]
	public WaypointRuntime[] carEntrys;
	[HideInInspector]
	public WaypointRuntime[] carExits;
	[HideInInspector]
	public WaypointRuntime[] passantEntrys;
	[HideInInspector]
	public WaypointRuntime[] passantExits;
	public int parkingLotsActiveStartID;
	public TextMesh[] texts;
	[HideInInspector]
	public ParkingSlot[] parkingLots;
	public static int waitingpointLocID = 0;
	public List<Vehicle> vehiclesInArea = new List<Vehicle>();
	Transform t;
	Transform uiIconsTransform;

	public void SetLastBuild() {
		// Local time, formatted day-month-year then 24-hour hours-minutes.
		lastBuild = System.DateTime.Now.ToString("dd-MM-yyyy :: HH-mm");
	}

	public bool hasContent {
		// True only when clips is non-null and holds at least one entry.
		get { return (clips != null && clips.Length>0); }
	}
	public static TrafficLightState GetTrafficLightState(int area, int id)
	{
		// Looks up the area by its index in LevelManager.LevelAreas, then the light by its index
		// in that area's trafficLights.
		return LevelManager.LevelAreas[area].trafficLights[id].state;
	}
	public static bool GetTrafficLightPassantGo(int area, int id)
	{
		return LevelManager.LevelAreas[area].trafficLights[id].passantGo;
	}
	public static StreetSegmentRuntime GetStreetSegement(int area, int id)
	{
		return LevelManager.LevelAreas[area].streetSegments[id];
	}
	public static StreetSegmentRuntime GetStreetSegement(LevelArea area, int id)
	{
		return area.streetSegments[id];
	}
	IEnumerator DestroyBorder(GameObject go) {
		// Waits one frame before destroying the object.
		yield return null;
		DestroyImmediate(go);
		
	}
	void Update() {
		// Outside the water bounds the level drops to -40, so with the default waterLevel of -8.5
		// the value reads -8.5 inside and -40 outside.
		currentWaterLevel = !waterBounds.Contains(Actor.Position_2D) ? -40f : waterLevel;
	}
	/// <summary>
	/// Sets the area up after it was loaded: the water zone, its traffic data read from
	/// BuildManager.LevelPath + "traffic/area" + three-digit areaID + ".trf" (when the file is
	/// there), the street segment objects in the order of streetSegments (the object of a segment
	/// is streetSegmentObjects[segmentID]), and the update loops of its street segments and traffic
	/// lights, which run on this area until it is unregistered.
	/// </summary>
	public void Initialize() {
		t = transform;
		currentWaterLevel = waterLevel;
		if(waterMarker) {
			waterBounds = waterMarker.bounds;
		}
		// "d3" pads the id to at least three digits, so areaID 7 reads "traffic/area007.trf".
		string trafficPath = BuildManager.LevelPath + "traffic/area" + areaID.ToString("d3") + ".trf";
		if(System.IO.File.Exists(trafficPath)) {
			TrafficSerializer.ReadDataForArea(this, trafficPath);
			hasTrafficData = true;
		}
		streetSegmentObjectList = new List<Transform>();
		if(streetSegments != null) {
			foreach (StreetSegmentRuntime segment in streetSegments) {
				// Adds exactly one entry per segment, so index i here matches streetSegments[i];
				// the entry is null when streetSegmentObjects is null or segmentID falls outside
				// it.
				streetSegmentObjectList.Add(streetSegmentObjects != null && segment.segmentID >= 0 && segment.segmentID < streetSegmentObjects.Length ? streetSegmentObjects[segment.segmentID] : null);
				// Started on this component, so StopAllCoroutines in Unregister ends these loops.
				StartCoroutine(segment.DoUpdate());
			}
		}
		if(trafficLights != null) {
			foreach (TrafficLight trafficLight in trafficLights) {
				if(trafficLight != null) {
					StartCoroutine(trafficLight.DoUpdate());
				}
			}
		}
		isInitialized = true;
	}
	public void Register() {
	}
	public void Unregister() {
		// Instances are removed before the coroutines stop and the vehicles are destroyed.
		InstanceManager.RemoveInstancesForAreaClips(this);
		StopAllCoroutines();
		foreach (var v in vehiclesInArea) {
			// The player's vehicle and tow are kept; every other vehicle is removed from
			// LevelManager.SpawnedVehicles before its object is destroyed.
			if(v == ActorPlayer.Vehicle || v == ActorPlayer.Tow) {
			} else {
				LevelManager.SpawnedVehicles.Remove(v);
				DestroyImmediate(v.gameObject);
			}
		}
	}
	public void SetState(bool state) {
		// Returning on an unchanged state keeps a second call from starting another set of
		// coroutines.
		if(isActive == state) {
			return;
		}
		isActive = state;
		// All coroutines run side by side, each handling one child per frame, so a container with
		// 30 children finishes after 30 frames.
		this.StartCoroutine(ChangeSurface(surfaceContainer, isActive));
		this.StartCoroutine(ChangeContainer(dynamicContainer, isActive));
		this.StartCoroutine(ChangeContainer(staticContainer, isActive));
		if(borderContainer) {
			this.StartCoroutine(ChangeContainer(borderContainer, isActive));
		}
		if(waitingpointContainer) {
			this.StartCoroutine(ChangeContainer(waitingpointContainer, isActive));
		}
		this.StartCoroutine(ChangeClips(isActive));
	}
	IEnumerator ChangeClips(bool state) {
		for (int i = 0; i < clips.Length; i++) {
			// One clip per frame, like the containers.
			clips[i].Activated = state;
			yield return null;
		}
	}
	
	public static IEnumerator ChangeContainer(GameObject target, bool state) {
		for (int i = 0; i < target.transform.childCount; i++) {
			if(target == null)
				break;
			// Switches the whole child object on or off.
			target.transform.GetChild(i).gameObject.active = state;
			yield return null;
		}
	}

	public static IEnumerator ChangeSurface(GameObject target, bool state) {
		for (int i = 0; i < target.transform.childCount; i++) {
			if(target == null)
				break;
			// Only the renderer is toggled, so surface children stay active and keep their other
			// components running.
			target.transform.GetChild(i).renderer.enabled = state;
			yield return null;
		}
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.grey;
		Vector3 center = this.transform.position, size = new Vector3(bounds.width, 0f, bounds.height);
		Gizmos.DrawWireCube(center, size);
	}
}
