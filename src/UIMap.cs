/*
 * Tracks map icons and markers in static lists and flags, while each UIMap component is one area's
 * map that localizes its text meshes on Start. Initialize resets the flags and lists, loads the
 * level's map prefab, hides every area map, sets up the map camera and line, and loads the product
 * icon prefabs, sorting their children into the service or location lists. The Show properties
 * switch the matching GameObjects on or off only when the value changes. TakeMissionTour drives
 * UICamera through each mission item's marker in turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/UI Map")]
public class UIMap : MonoBehaviour {				// GameObject Collection for 2D and 3D Indicators on the UI Map

    /// <summary>
    /// Holds whichever UIMap ran Start last.
    /// </summary>
    public static UIMap Current;
    public static Transform uiMapContainer;

    /// <summary>
    /// These lists are shared by every map. Reset empties them without destroying the GameObjects
    /// they hold.
    /// </summary>
    public static List<GameObject> iconsDepot = new List<GameObject>();
    public static List<GameObject> iconsService = new List<GameObject>();
    public static List<GameObject> iconsLocations = new List<GameObject>();
    public static List<GameObject> loadingZones = new List<GameObject>();

    public static UIMap[] uiMaps;

    public static int waypointID = 0;

    public string assignedArea;
    private TextMesh title;


    private static bool _ShowDepots = true;
    public static bool ShowDepots { get { return _ShowDepots; } set{
        // Setting the current value does nothing. A change applies only to icons already in the
        // list, so icons added later need the flag applied by whoever adds them, as
        // InitializeIcons_Product does.
        if(_ShowDepots!=value){	_ShowDepots = value;
            foreach(GameObject icons in iconsDepot){icons.active = _ShowDepots;}
        }
    }}

    private static bool _ShowService = true;
    public static bool ShowService { get { return _ShowService; } set{
        if(_ShowService!=value){_ShowService = value;
            foreach(GameObject icons in iconsService){icons.active = _ShowService;}
        }
    }}

    private static bool _ShowLocations = true;
    public static bool ShowLocations { get { return _ShowLocations; } set{
        if(_ShowLocations!=value){_ShowLocations = value;
            foreach(GameObject icons in iconsLocations){icons.active = _ShowLocations;}
        }
    }}

    private static bool _ShowVehicles = true;
    /// <summary>
    /// Only stores the flag; nothing in this class acts on it.
    /// </summary>
    public static bool ShowVehicles { get { return _ShowVehicles; } set{
        if(_ShowVehicles!=value){_ShowVehicles = value;
        }
    }}

    private static bool _ShowMissionMarkers = true;
    public static bool ShowMissionMarkers { get { return _ShowMissionMarkers; } set{
        if (_ShowMissionMarkers != value)
        {
            _ShowMissionMarkers = value;
            // Also hides or shows the route line, which needs UILine3D to have run Start. Markers
            // are touched only while a mission is active.
            UILine3D.Enabled = value;
            if(Mission.Active )
                foreach(MissionItem mItem in Mission.Items)
                    mItem.UIMarker.gameObject.active = _ShowMissionMarkers;
        }
    }}
	
    public static bool _ShowMissionDetails = true;
    public static bool ShowMissionDetails { get { return _ShowMissionDetails; } set {
        if (_ShowMissionDetails != value)
        {
            _ShowMissionDetails = value;
            if (Mission.Active)
                SwitchMissionDetails(_ShowMissionDetails );
        }
    } }
    public static void SwitchMissionDetails(bool value)
    {
        // Items without a UIIcon are skipped; the change is applied to the icon and all its
        // children.
        foreach (MissionItem mItem in Mission.Items) if (mItem.UIIcon) mItem.UIIcon.SetActiveRecursively(value);
    }


    private static bool _ShowLoadingZones = false;
    public static bool ShowLoadingZones {
        get { 
            return _ShowLoadingZones; 
        } 
        set{
            if(_ShowLoadingZones!=value){_ShowLoadingZones = value;
                foreach(GameObject loadingZone in loadingZones){ loadingZone.active = _ShowLoadingZones; }
            }
        }
    }

    /// <summary>
    /// Assigns the backing fields directly, so no icon is switched on or off; the lists are emptied
    /// afterwards anyway.
    /// </summary>
    public static void Reset()
    {
        _ShowDepots = true;
        _ShowService = true;
        _ShowLocations = true;
        _ShowVehicles = true;
        _ShowMissionMarkers = true;
        _ShowMissionDetails = true;
        _ShowLoadingZones = false;
        iconsDepot.Clear();
        iconsLocations.Clear();
        iconsService.Clear();
        loadingZones.Clear();
    }


    void Start()
    {
        if (renderer)
        {
            renderer.castShadows = false;
            renderer.receiveShadows = false;
        }

        Current = this;
        // Passing true also returns inactive children. A mesh named "title" shows the localized
        // assignedArea key, and every other mesh uses its own GameObject name as the key.
        TextMesh[] markers = gameObject.GetComponentsInChildren<TextMesh>(true);
        if (markers.Length > 0)
        {
            foreach (TextMesh marker in markers)
            {
                if (marker.gameObject.name == "title") {
					marker.text = LocManager.loc[assignedArea]; 
					title = marker;
				
				}
                else
                    marker.text = LocManager.loc[marker.gameObject.name];
                    
            }
        }
    }

    public static bool TourActive = false;
    public static void TakeMissionTour()
    {
        // TourActive stays true until the coroutine finishes, which lets callers tell that a tour
        // is running.
        TourActive = true;
        // Mission tour - move the camera to each objective in turn
        LevelManager.Current.StartCoroutine(_TakeMissionTour());
    }
    static IEnumerator _TakeMissionTour()
    {
        // Camera interaction stays locked for the whole tour and is released only at the end.
        UICamera.lockInteraction = true;
        UICamera.Focus();
        yield return new WaitForSeconds(0.7f);
        for (int i = 0; i < Mission.Items.Count; i++)
        {
            UICamera.jumpToTarget = false;
            // After setting each target, it waits first for the camera to start moving and then
            // for it to stop, so it does not skip ahead on the frame before movement begins.
            UICamera.SetTarget(Mission.Items[i].UIMarker.transform.position);
            while (!UICamera.isMoving) yield return null;
            while (UICamera.isMoving) yield return null;
        }

        yield return new WaitForSeconds(1.25f);
        UICamera.Focus();
        UICamera.lockInteraction = false;
        UIMap.TourActive = false;
    }

    public static bool uiMapsEnabled = false;

	public static void Initialize(){
        Reset();
        uiMapContainer = RuntimeUtil.InstantiateFromResource("UIMap" + GameplaySettings.LevelSuffix).transform;
		// Passing true also finds inactive maps; all of them are then switched off so none shows
		// until chosen.
		uiMaps = uiMapContainer.GetComponentsInChildren<UIMap>(true);

		for(int i=0; i<uiMaps.Length; i++){
			uiMaps[i].gameObject.active = false;
		}
        uiMapContainer.GetComponentInChildren<UICamera>().Initialize();
        // The line instance is assigned here already; its Start later sets Line to itself again.
        UILine3D.Line = (UILine3D)RuntimeUtil.InstantiateFromResourceWithComponent("UILineRenderer", typeof(UILine3D));


        // Both calls load from the same folder; if a prefab is missing, the call only logs a
        // warning and adds no icons.
        InitializeIcons_Product( Product.shared,  GameplaySettings.LevelCount );
        InitializeIcons_Product( BuildManager.BaseProduct,  GameplaySettings.LevelCount );
	}

    public static void InitializeIcons_Product(Product p, int count)
    {
        // The prefab name is the product's lower-cased text plus the count, e.g. a product whose
        // ToString gives "Foo" with count 3 loads "UIIcons/foo_3".
        string prefabID = p.ToString().ToLower() + "_" + count;
        Debug.LogWarning(prefabID);
        GameObject iconsFile = RuntimeUtil.InstantiateFromResource("UIIcons/" + prefabID);
        if (iconsFile == null)
        {
            Debug.LogWarning("UIMap.InitializeIcons_Product() not found for " + prefabID);
            return;
        }

        Transform iconInst = iconsFile.transform;
        iconInst.parent = UIMap.uiMapContainer;
        // Each child is filed by name: a name containing "tanking" or "repair" makes a service
        // icon, and all others are location icons. Each takes the current flag as its active
        // state.
        for (int i = 0; i < iconInst.childCount; i++)
        {
            Transform icon = iconInst.GetChild(i);
            if (icon.name.Contains("tanking") || icon.name.Contains("repair"))
            {
                UIMap.iconsService.Add(icon.gameObject);
                icon.gameObject.active = UIMap.ShowService;
            }
            else
            {
                UIMap.iconsLocations.Add(icon.gameObject);
                icon.gameObject.active = UIMap.ShowLocations;
            }
        }
    }
}
