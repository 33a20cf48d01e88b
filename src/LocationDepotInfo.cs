/*
 * Describes a depot location and loads every depot that fits the current gameplay settings.
 * LoadDepots reads prefabs from Resources, filters them, initializes each one, adds it to the
 * depot and the general location registries, registers all its docks with forceLoad set, and adds
 * its parking lots to the parking lot registry. LocationInfo.Load and DockInfo.Load must have run
 * first, since their collections are used here. Per-save state such as open status, parking lot
 * count, gas station and repair shop lives in Profile arrays indexed by depotID, the depot's
 * position in Depots, so loading order fixes those indices. Occupied lots and parked vehicles are
 * kept on the instance at runtime.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Game World/Depot Location Info")]
public class LocationDepotInfo : LocationInfo {
	public static Dictionary<string, LocationDepotInfo> DepotsByName;
	public static List<LocationDepotInfo> Depots;
	public static int Count;
	
	///////////////////////////////////////////////////////
	// various individual required things
	public int selfID;
	public bool isHangar;
	[HideInInspector] public LocationDepot depot;
	public float CostsToOpen;
	public int maxParkinglots;
	public int baseParkinglotsCount;
	public float costForParkinglotExtension;
	public bool canHaveGasstation;public float costsForGasstation;
	public bool canHaveRepairshop;public float costsForRepairshop;
	public VehicleParkinglotInfo[] parkinglots;
	// current state
	[HideInInspector] public List<string> occupiedParkinglots;
	[HideInInspector] public List<VehicleHangarEntry> vehicles;
	[HideInInspector] public GUIContent[] vehicles_UI;
	
	///////////////////////////////////////////////////////
	// utility functions
	public static void LoadDepots(){
		DepotsByName = new Dictionary<string, LocationDepotInfo>();
		Depots = new List<LocationDepotInfo>();
		
		UnityEngine.Object[] conts = Resources.LoadAll("Mission/Depots", typeof(GameObject) );
		foreach (Object cont in conts){
			if(cont.GetType() != typeof(UnityEngine.GameObject)) continue; // skip anything in mission/depots that is not a GameObject
			if(cont.name == "_new")continue;
			LocationDepotInfo ldi = ((GameObject)cont).GetComponent<LocationDepotInfo>();
			// Only depots whose hangar flag matches the current useHangars setting are loaded.
			if (ldi.isHangar != GameplaySettings.Current.useHangars) continue;
			if (!ldi.name.Contains( GameplaySettings.Current.depotPrefix)) continue;
			// Keeps areas 0 to LevelsIncluded-1; with LevelsIncluded 3, areas 0, 1 and 2 load and
			// area 3 is skipped.
			if (ldi.areaID > GameplaySettings.Current.LevelsIncluded-1) continue;
			Debug.LogWarning("LoadDepots() "+ldi.name);
			// A non-empty depotPrices array overrides the prefab's opening cost by selfID, so
			// selfID must be a valid index into it.
			if (GameplaySettings.Current.depotPrices.Length > 0){ ldi.CostsToOpen = GameplaySettings.Current.depotPrices[ldi.selfID];}
			// Must run before registering, because it sets type to Depot, and ByType only has the
			// Depot and Logistics keys.
			ldi.Initialize();
			// register in all those dictionaries
			Depots.Add(ldi);
			// Dictionary.Add throws on a duplicate name, so depot names must be unique among all
			// loaded locations.
			DepotsByName.Add(ldi.name, ldi);
			LocationInfo.All.Add(ldi);
			LocationInfo.ByName.Add(ldi.name, ldi);
			LocationInfo.ByType[ldi.type].Add(ldi);
			if (ldi.hasTowDock) {LocationInfo.WithTow.Add(ldi);}
			
			if (ldi.DocksIn.Length>0){
				foreach (DockInfo cdi in ldi.DocksIn){
					// forceLoad is true, so depot docks bypass the loadDockTypes filter.
					DockInfo.RegisterDock(cdi, true);
				}
			}
			
			if (ldi.DocksOut.Length>0){
				foreach (DockInfo cdi in ldi.DocksOut){
					DockInfo.RegisterDock(cdi, true);
				}
			}
			
			foreach (VehicleParkinglotInfo p in ldi.parkinglots) {
				VehicleParkinglotInfo.All.Add(p);
				VehicleParkinglotInfo.ByName.Add(p.pathID, p);
			}
		}
		Count = Depots.Count;
		Debug.Log("LocationDepotInfo.Load() count: "+ Depots.Count);
	}
	
	/// <summary>
	/// Linear search of Depots; a depot not in that list gets -1, and the profile array accesses
	/// below would then throw.
	/// </summary>
	public int depotID { get {return Depots.IndexOf(this); } }
	public string locationID { get {return this.name; } }
	[HideInInspector]public bool isOpen { get {
		return Profile.Current.depots_open[this.depotID];
	}}
	[HideInInspector] public int currentParkinglots {
		// Never reports fewer than the base count: a saved value of 2 with a base of 4 reads as 4.
		get {return Mathf.Max(Profile.Current.depots_currentParkinglots[this.depotID], this.baseParkinglotsCount );}
		set {Profile.Current.depots_currentParkinglots[this.depotID] = value; }
	}
	[HideInInspector] public bool hasGasstation { 
		get {return Profile.Current.depots_currentGasstations[this.depotID]; }
		set {Profile.Current.depots_currentGasstations[this.depotID] = value; }
	}
	[HideInInspector] public bool hasRepairshop { 
		get {return Profile.Current.depots_currentRepairshops[this.depotID]; }
		set {Profile.Current.depots_currentRepairshops[this.depotID] = value; }
	}
	public void UpdateUI(){
		vehicles_UI = new GUIContent[vehicles.Count];
		for(int i=0; i<vehicles_UI.Length;i++){
			vehicles_UI[i] = vehicles[i].GetVehicleButton();
		}
	}
	
	/// <summary>
	/// Counts parked vehicles, not entries in occupiedParkinglots.
	/// </summary>
	public bool hasFreeParkinglots{ get { return (vehicles.Count < currentParkinglots); } }
	// this selects the first parkinglot that is not occupied
	public string GetFreeParkinglot() {
		// Scans at most min(currentParkinglots, parkinglots.Length) lots; with 5 unlocked and 3
		// defined, only 3 are checked, in array order.
		for (int i=0; i<Mathf.Min(currentParkinglots,parkinglots.Length);i++){
			if (!occupiedParkinglots.Contains(parkinglots[i].pathID)){ return parkinglots[i].pathID; }
		}
		
		// if we havent returned anything yet, return the invalid parkinglot
		return GameplayLibrary.parkinglotNone;
	}
	public override void Initialize(){
		base.Initialize();
		type = LocationType.Depot;
		// The argument only presets capacity; the list starts empty.
		occupiedParkinglots = new List<string>(maxParkinglots);
		vehicles = new List<VehicleHangarEntry>();
	}
	public void RemoveVehicle(VehicleHangarEntry v){
		// List.Remove drops only the first matching entry and does nothing when none matches.
		occupiedParkinglots.Remove(v.parkinglotID);
		vehicles.Remove(v);
		this.UpdateUI();
	}
	
	/// <summary>
	/// Writes to the given profile rather than Profile.Current, resets any extensions to the base
	/// state, marks the depot open and then raises the change event.
	/// </summary>
	public void Open(Profile profile) {
		profile.depots_currentParkinglots[depotID] = baseParkinglotsCount;
		profile.depots_currentGasstations[depotID] = false;
		profile.depots_currentRepairshops[depotID] = false;
		profile.depots_open[depotID] = true;
		profile.Event_ChangeDepots();
	}
	
}
