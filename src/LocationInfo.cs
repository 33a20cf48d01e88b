/*
 * Base component for game-world locations and the holder of the shared location registries. Load
 * creates those registries with preset Depot and Logistics lists in ByType; the subclass loaders
 * then fill them. Each instance carries in and out dock arrays with lookup helpers, and Initialize
 * fills the localized location and area names; subclasses call it first and then set their own
 * type.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Game World/Location Info (base)")]
public class LocationInfo : MonoBehaviour {
	
	public static Dictionary<string, LocationInfo> ByName;
	public static Dictionary<LocationType, List<LocationInfo>> ByType;
	public static List<LocationInfo> WithTow;
	public static List<LocationInfo> All;
	
	///////////////////////////////////////////////////////
	// general
	[HideInInspector] public LocationType type;
	[HideInInspector] public string LocalisedName;
	public int areaID;
	[HideInInspector] public string AreaName;
	public bool targetOnly;
	public Texture2D Icon;
	
	///////////////////////////////////////////////////////
	// mission related
	public Vector3 position;
	public bool hasTowDock;
	private DockInfo _TowDock;
	public DockInfo[] DocksIn;
	public DockInfo[] DocksOut;
	
	///////////////////////////////////////////////////////
	// utility functions
	
	public static void Load(){
		ByName = new Dictionary<string, LocationInfo>();
		ByType = new Dictionary<LocationType, List<LocationInfo>>();
		ByType.Add(LocationType.Depot, new List<LocationInfo>());
		ByType.Add(LocationType.Logistics, new List<LocationInfo>());
		WithTow = new List<LocationInfo> ();
		All = new List<LocationInfo>();
	}
	
	/// <summary>
	/// Scans every in dock, so the last tow dock wins; if none is found it returns whatever an
	/// earlier call cached, or null.
	/// </summary>
	public DockInfo TowDock {
		get{
		for( int i = 0; i < DocksIn.Length; i++ ) {
			if (DocksIn[i].type == DockType.Tow) { 
				_TowDock = DocksIn[i];
			}
		}
		return _TowDock;}
	}
	
	public bool hasDocksIn {get {return DocksIn.Length > 0;}}
	public bool hasDocksOut { get { return DocksOut.Length > 0; } }
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so any index from 0 to Length-1
	/// can come back; an empty array gives null.
	/// </summary>
	public DockInfo GetRandomDockIn() { return (DocksIn.Length>=1)?DocksIn[Random.Range(0, DocksIn.Length)]:null; }
	public DockInfo GetRandomDockOut(){ return (DocksOut.Length>=1)?DocksOut[Random.Range(0, DocksOut.Length)]:null;	}
	/// <summary>
	/// Returns the first dock of the requested type in array order, or null.
	/// </summary>
	public DockInfo GetDockInOfType(DockType t) {
		if (hasDocksIn == false){return null;}
		for( int i = 0; i < DocksIn.Length; i++ ) {
			if (DocksIn[i].type == t) { return DocksIn[i]; }
		}
		return null;
	}
	
	public DockInfo GetDockOutOfType(DockType t) {
		if (hasDocksOut == false){return null;}
		for( int i = 0; i < DocksOut.Length; i++ ) {
			if (DocksOut[i].type == t) {
				return DocksOut[i];
			}
		}
		return null;
	}
	
	public bool HasOutDockOfType (DockType t) {
		for( int i = 0; i < DocksOut.Length; i++ ) {
			if (DocksOut[i].type == t) {
				return true;
			}
		}
		return false;
	}
	public bool HasInDockOfType (DockType t) {
		for( int i = 0; i < DocksIn.Length; i++ ) {
			if (DocksIn[i].type == t) {
				return true;
			}
		}
		return false;
	}
	
	public virtual void Initialize(){
		// In beta mode the raw object name is used instead of a localized lookup.
		LocalisedName = BuildManager.IsBetaMode==false?LocManager.loc["location."+name]: name;
		// The area ID is padded to three digits, e.g. area 7 looks up "area_007".
		AreaName = LocManager.loc["area_"+this.areaID.ToString("d3")];
		// Only in the editor, the first string of an attached LocStringContainer is filled from
		// the localization table when it is empty or equal to the object name.
		if(Application.isEditor){
			LocStringContainer c = this.GetComponent<LocStringContainer>();
			if(c){
				if(c.strings[0].content=="" || c.strings[0].content==name){ c.strings[0].content=LocManager.loc["location."+name]; }
			}
		}
	}
	
}
