/*
 * Describes a logistics location and loads those that fit the current settings. LoadLogistics
 * reads prefabs from Resources, keeps those whose base product is shared or matches the current
 * one and whose area is included, initializes them and adds them to the logistics and general
 * location registries. Their docks are registered with forceLoad off, so only dock types allowed
 * by settings, plus tow docks, enter the dock registries. The goods properties choose between the
 * location's own lists and its client's lists.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Game World/Logistics Location Info")]
public class LocationLogisticsInfo : LocationInfo {
	public static Dictionary<string, LocationLogisticsInfo> LogisticsByName;
	public static List<LocationLogisticsInfo> Logistics;
	
	///////////////////////////////////////////////////////
	// various individual required things
	public Product BaseProduct;
	public ClientCompany client;
	public bool useClient;
	public List<CargoGood> GoodsIn;
	public List<CargoGood> GoodsOut;
	[HideInInspector]public LocationLogistics location;
	
	public Vector3 uiMarkerPosition;
	public Vector3 uiMarkerScale;
	
	///////////////////////////////////////////////////////
	// utility functions
	public static void LoadLogistics(){
		LogisticsByName = new Dictionary<string, LocationLogisticsInfo>();
		Logistics = new List<LocationLogisticsInfo>();
		
		UnityEngine.Object[] conts = Resources.LoadAll("Mission/Locations", typeof(GameObject) );
		foreach (Object cont in conts){
			if(cont.GetType() != typeof(UnityEngine.GameObject)) continue;
			if(cont.name == "_new")continue;
			LocationLogisticsInfo lli = ((GameObject)cont).GetComponent<LocationLogisticsInfo>();
			// Locations marked as shared load for every base product; others only for the current
			// one.
			if (lli.BaseProduct != Product.shared && lli.BaseProduct != GameplaySettings.Current.BaseProduct ) continue;
			
			// Same area cut as for depots: areas above LevelsIncluded-1 are skipped.
			if (lli.areaID > GameplaySettings.Current.LevelsIncluded-1) continue;
			
			lli.Initialize();
			// register in all those dictionaries
			Logistics.Add(lli);
			LogisticsByName.Add(lli.name, lli);
			LocationInfo.All.Add(lli);
			LocationInfo.ByName.Add(lli.name, lli);
			LocationInfo.ByType[lli.type].Add(lli);
			if (lli.hasTowDock) {LocationInfo.WithTow.Add(lli);}
			
			// cargodocks preregistration!
			if (lli.DocksIn!=null && lli.DocksIn.Length>0){
				foreach (DockInfo CargoDock in lli.DocksIn){
					DockInfo.RegisterDock(CargoDock, false);
				}
			}
			
			if (lli.DocksOut!=null && lli.DocksOut.Length>0){
				foreach (DockInfo cdi in lli.DocksOut){
					DockInfo.RegisterDock(cdi, false);
				}
			}
		}
		Debug.Log("LocationLogisticsInfo.Load() count: "+ Logistics.Count);
	}
	
	/// <summary>
	/// Client lists are used only when useClient is set and a client is assigned; otherwise the
	/// location's own list is returned.
	/// </summary>
	public List<CargoGood> AllowGoodsIn {get {return (useClient && client!=null)?client.GoodsIn:GoodsIn;}}
	public List<CargoGood> AllowGoodsOut {get {return (useClient && client!=null)?client.GoodsOut:GoodsOut;}}
	public bool loaded {get {return this.location!=null;}}
	
	/// <summary>
	/// Searches only the Logistics list and returns the last location in it whose area matches, or
	/// null if none does.
	/// </summary>
	public static LocationLogisticsInfo FindDepotOrLocationInArea(int area){
		LocationLogisticsInfo result = null;
		foreach (LocationLogisticsInfo li in Logistics){
			if (li.areaID != area) {continue;}
			
			result = li;
		}
		
		return result;
	}
	
	public override void Initialize(){
		base.Initialize();
		type = LocationType.Logistics;
	}
}
