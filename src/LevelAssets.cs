using System.Collections.Generic;
using UnityEngine;

// This class is for data that requires a specific reference to/from, and is only of use during Level Editing time. (Workshop doesn't use this)
[AddComponentMenu("Assets/Level Assets")]
public class LevelAssets : MonoBehaviour
{
	private static LevelAssets _instance;
	
	// The tartget database are data sets containing a lull dataset of all textures used in blocks
	// sorted into mutlitple groups of databases. Each block will be stored into a database 
	// with others that uses the same texture resolution/compression format.
	public TextureDatabaseGrouping[] groupings;
	public TextureDatabase[] textureDatabase;
	
	// each target database contains a set of different atlases. This is a extra set of atlases stored in a database.
	// Atlases stored here are atlases containing variations of textures, in addition to the 
	// originals that are built into each target database automatically as long as it's used in the level.
	public TextureDatabase CollectiveDatabase;
	public AtlasContainer[]	additionalAtlases;
	public bool collectiveDBNeedsUpdate = false;
	
	// materials that do not get included into any atlases
	// used by the shadow-only materials
	public Material[]		nonAtlasMaterials;
	
	// Arrays of prefabs that are used when adding certain blocks to the lvl.
	// these are not required, as miscProperties are using these arrays directly
	// when placing/assigning properties to blocks.
	// These prefabs on the skin sets will be preferred instead as they are
	// included as current theme's custom props when the lvl is loaded in-game.
	public GameObject prefabPineLarge;
	public GameObject prefabPine;
	public GameObject prefabTreeLarge;
	public GameObject prefabTree;
	public GameObject prefabBush;
	public GameObject prefabBushLarge;
	public GameObject prefabBushTree;		// this one is the LOD version of one of the Tree_Lrg prefabs
	public GameObject[] prefabTreeLow;		// three variations of low poly bush model
	
	public Mesh[] nonLevelMeshs;			// excluded mesh's from levels, for example bushTree, tho it is a prop that exist in-game	
	
	public GameObject[] prefabsStreetlights;
	public GameObject[] prefabsAds;
	public GameObject[] prefabContainer;
	
	public GameObject Trafficlight_lrg;
	public GameObject Trafficlight_sml;
	public GameObject[] waitingPointPrefabs;
	public GameObject[] prefabTrafficsigns;
	
	public GameObject parkinglot_Car;
	public GameObject parkinglot_Truck;
	
	// templates for placing parked cars/trucks that are exluded from the prefabs present in the level
	public Mesh templateCar ;
	public Mesh templateTruck;
	
	public static LevelAssets Instance { 
		get {
			if(null == _instance){
				// Lazy lookup by absolute scene path: only a root object named
				// "_LevelBuilderAssets" matches. If none exists, or it has no LevelAssets,
				// Instance stays null and the static accessors below throw.
				GameObject hasinstance = (GameObject)GameObject.Find("/_LevelBuilderAssets");
				
				if(null != hasinstance)	_instance = (LevelAssets)hasinstance.GetComponent(typeof(LevelAssets));
			}
			
			return _instance;
		}
		set {
			_instance = value;
		}
	}
	
	/// <summary>
	/// Unlike the two lists below, this returns the serialized array itself, so edits to it change
	/// the component's data.
	/// </summary>
	public static TextureDatabaseGrouping[] textureDBGroupings { get { return Instance.groupings; } }
	
	public static List<Material> excludeMatsfromAtlasses { 
		get {
			// Returns a fresh copy each call, so callers can edit the list without touching the
			// serialized array. The List constructor throws if the array is null.
			return new List<Material>(Instance.nonAtlasMaterials);
		}
	}
	
	public static List<Mesh> excludedMeshsFromLevelAssets { 
		get {
			// Same copy rule as the material list: a new list per call, and it throws if
			// nonLevelMeshs is null.
			return new List<Mesh>(Instance.nonLevelMeshs);
		}
	}
	
	public Material debugMaterial;
	public ResourceContainer otherAssets;
	
	// Utilties
	
	void Awake() {
		// Reading Instance here may run the scene lookup first, so a second copy finds the first
		// and destroys only its own component, not its GameObject.
		if( Instance != null && Instance != this ) {
			if( this != null ) DestroyImmediate( this );
		}
		else {
			Instance = this;
			
			// Keeps the registered instance across scene loads, so later loads keep reusing this
			// one and their copies are destroyed above.
			DontDestroyOnLoad( this );
			
		}
	}
}
