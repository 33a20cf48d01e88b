/*
 * Keeps static registries of dock descriptions, indexed by path ID, by dock type and by every
 * cargo good class a dock can handle. Load must run before RegisterDock, because it creates the
 * empty collections that RegisterDock fills. The depot and logistics loaders call RegisterDock for
 * each dock of each location they accept. Instance properties derive the owning location from the
 * path ID and cast the runtime dock to its specific dock class.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DockInfo {
	public static Dictionary<string, DockInfo> ByPathID;
	public static Dictionary<DockType,List<DockInfo>> ByType;
	/// <summary>
	/// A dock appears once in the list of each class returned by GetCompatibleGoodClasses, so one
	/// dock can sit in several lists.
	/// </summary>
	public static Dictionary<CargoGoodClass,List<DockInfo>> ByGoodClass;
	public static List<DockInfo> All;
	
	public string PathID;
	public DockType type;
	public Vector3 markerPosition;
	public Vector3 markerRotation;
	public bool markerIsBackwards;
	public int metaParam;
	/// <summary>
	/// Runtime dock object; it stays null until something assigns it, which is what loaded checks.
	/// </summary>
	[HideInInspector] public Dock dock;
	public static int Count{get{return All.Count;}}
	
	public static void Load(){
		ByPathID = new Dictionary<string, DockInfo>();
		ByType = new Dictionary<DockType, List<DockInfo>>();
		ByGoodClass = new Dictionary<CargoGoodClass, List<DockInfo>>();
		All = new List<DockInfo>();
	}
	
	public static void RegisterDock(DockInfo cdi, bool forceLoad) {
		// Duplicate path IDs are ignored, so the first registration wins and later ones are not
		// added to any index.
		if (ByPathID.ContainsKey(cdi.PathID)) return;
		// Docks whose type is not in loadDockTypes are skipped unless forceLoad is set or the dock
		// is a tow dock; depots pass true, logistics locations pass false.
		if (GameplaySettings.loadDockTypes.Contains(cdi.type)==false && forceLoad==false && cdi.type != DockType.Tow) return;
		
		All.Add(cdi);
		ByPathID.Add(cdi.PathID, cdi);
		if (ByType.ContainsKey(cdi.type)==false) { ByType.Add(cdi.type, new List<DockInfo>()); }
		ByType[cdi.type].Add(cdi);
		// For example, a Pump dock is added to both the Fluid and the Gas list; types with an
		// empty class array are indexed only by path ID and type.
		foreach (CargoGoodClass gc in GetCompatibleGoodClasses(cdi)) {
			if (ByGoodClass.ContainsKey (gc) == false) { ByGoodClass.Add(gc, new List<DockInfo>()); }
			ByGoodClass[gc].Add (cdi);
		}
	}
	
	/// <summary>
	/// Builds a new array on every call; any type not matched below yields an empty array.
	/// </summary>
	public static CargoGoodClass[] GetCompatibleGoodClasses(DockInfo cdi) {
		if (cdi.type == DockType.Cargo) { return new CargoGoodClass[4]{CargoGoodClass.Bulk, CargoGoodClass.Pallet, CargoGoodClass.Trash, CargoGoodClass.SemiTow}; }
		if (cdi.type == DockType.Simple) { return new CargoGoodClass[4]{CargoGoodClass.Bulk, CargoGoodClass.Pallet, CargoGoodClass.Trash, CargoGoodClass.SemiTow}; }
		// Garbage reaches a depot through the depot's GarbageDump dock: a Depot dock (Dock_Cargo) moves pallets only.
		if (cdi.type == DockType.Depot) { return new CargoGoodClass[3]{CargoGoodClass.Bulk, CargoGoodClass.Pallet, CargoGoodClass.SemiTow}; }
		if (cdi.type == DockType.Tow) { return new CargoGoodClass[0]; }
		if (cdi.type == DockType.Discount) { return new CargoGoodClass[1]; }
		if (cdi.type == DockType.Pump) { return new CargoGoodClass[2]{CargoGoodClass.Fluid, CargoGoodClass.Gas}; }
		if (cdi.type == DockType.Silo) { return new CargoGoodClass[1]{CargoGoodClass.Silo}; }
		if (cdi.type == DockType.TankCluster) { return new CargoGoodClass[2]{CargoGoodClass.Fluid, CargoGoodClass.Gas}; }
		if (cdi.type == DockType.GarbageCluster) { return new CargoGoodClass[1]{CargoGoodClass.Trash}; }
		if (cdi.type == DockType.GarbageDump) { return new CargoGoodClass[1]{CargoGoodClass.Trash}; }
		if (cdi.type == DockType.GarbageContainer) { return new CargoGoodClass[1]{CargoGoodClass.TrashContainer}; }
		if (cdi.type == DockType.Vehicle) { return new CargoGoodClass[2]{CargoGoodClass.Trash, CargoGoodClass.TrashContainer}; }
		return new CargoGoodClass[0];
	}
	
	/// <summary>
	/// Drops everything from the last dot on, e.g. "Harbor.Dock1" gives "Harbor"; PathID needs a
	/// dot, since LastIndexOf returns -1 and Remove(-1) throws.
	/// </summary>
	public string LocationID{ get{ return PathID.Remove( PathID.LastIndexOf(".") ); } }
	// these quickaccess methods are inherently risky, but they work for a vanilla game
	public LocationInfo Location { get { 
		// Logs an error and returns null when the derived location was never registered in
		// LocationInfo.ByName.
		if (LocationInfo.ByName.ContainsKey(LocationID)==false) {
			Debug.LogError("CargoDockInfo.LocationID not found: "+this.PathID);
			return null;
		}
		return LocationInfo.ByName[LocationID]; 
	}}
	public bool IsInDepot { get {return LocationDepotInfo.DepotsByName.ContainsKey(this.LocationID); }}
	/// <summary>
	/// These casts throw InvalidCastException when dock holds a different dock class, and return
	/// null while dock is null.
	/// </summary>
	public Dock_Cargo dockCargo { get { return (Dock_Cargo) dock ;}}
	public Dock_Fluid dockFluid { get { return (Dock_Fluid) dock ;}}
	public Dock_Silo dockSilo { get { return (Dock_Silo) dock ;}}
	public Dock_TankCluster dockCluster { get { return (Dock_TankCluster) dock ;}}
	public Dock_Tow dockTow { get { return (Dock_Tow) dock ;}}
	public bool loaded { get {return this.dock!=null; } }
}
