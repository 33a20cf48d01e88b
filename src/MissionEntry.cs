/*
 * Describes one cargo job: a good, a source and a target dock, an amount, an absolute deadline, a
 * route length and a payout. Only string IDs and numbers are stored; the properties resolve those
 * IDs through static lookup tables on every read. The display strings are built on first read and
 * cached until RefreshDisplay clears them. The static Create overloads pick a mission type, a good
 * and both docks at random, and return null when any step fails. Depot choices rotate through
 * static counters that all Create calls share. UpdateCompatibleVehicles must run before the
 * vehicle fields or HasCompatibleVehicles carry any data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

[Serializable]
public class MissionEntry {

	public MissionEntry () 
	{
	}
	
	public MissionType type;

	/// <summary>
	/// An empty ID means "none", and the matching properties below then return null instead of
	/// looking it up.
	/// </summary>
	public string SourceDockPathID = "";
	public string TargetDockPathID = "";
	public string GoodID = "";

	/// <summary>
	/// Each Location property reads LocationID from its resolved dock, so it needs that dock's path
	/// ID to be set.
	/// </summary>
	public DockInfo 			SourceDock		{ get { return (SourceDockPathID != "") ? DockInfo.ByPathID[SourceDockPathID] : null; } }
	public LocationInfo		SourceLocation	{ get { return (SourceDockPathID != "") ? LocationInfo.ByName[SourceDock.LocationID] : null; } }
	public DockInfo 			TargetDock		{ get { return (TargetDockPathID != "") ? DockInfo.ByPathID[TargetDockPathID] : null; } }
	public LocationInfo		TargetLocation	{ get { return (TargetDockPathID != "") ? LocationInfo.ByName[TargetDock.LocationID] : null; } }

	/// <summary>
	/// GoodItems is the count for goods that are not measured by volume, and GoodVolume is the
	/// amount for goods that are. Create sets GoodItems to 1 for Bulk and SemiTow goods.
	/// </summary>
	public int 	GoodItems;
	public float 	GoodVolume;

	/// <summary>
	/// For volume goods this scales the volume by the good's ContentAmount, so volume 20 with
	/// ContentAmount 1.5 gives 30. Otherwise it returns the item count.
	/// </summary>
	public float		GoodContent { get { return (!Good.takesVolume) ? GoodItems : (GoodVolume * Good.ContentAmount); } }

	
	/// <summary>
	/// DeadlineHour is absolute, measured in total hours of Profile.Current.timePassed. RouteLength
	/// is the distance between the two dock markers divided by 750 and rounded to two decimals.
	/// </summary>
	public double 	DeadlineHour;
	public float 		RouteLength;
	public float 		Costs;

	[XmlIgnore]		public CargoGood	Good			{ get { return (GoodID != "") ? CargoGood.ByName[GoodID] : null; } }
	public CargoGoodClass GoodClass 	{ get { return Good.Class; } }
	/// <summary>
	/// This reads both docks, so both path IDs must be set.
	/// </summary>
	public bool			isClusterMission		{ get { return (TargetDock.type == DockType.TankCluster) || (SourceDock.type == DockType.GarbageCluster); } }
	/// <summary>
	/// When the good has no icon of its own, the image comes from UIStyles.Icons, keyed by the
	/// lowercased class name.
	/// </summary>
	[XmlIgnore]		public Texture2D	image {
		get {
			if(Good.Icon == null)
				return (Texture2D) UIStyles.Icons[GoodClass.ToString().ToLower()];
			else
				return Good.Icon;
		}
	}
	
	/// <summary>
	/// An empty string marks a cache that has not been built yet. RefreshDisplay does not clear
	/// _DisplayDetails, so that text keeps its first value.
	/// </summary>
	private string _DisplayTitle = string.Empty;
	private string _DisplayContent = string.Empty;
	private string _DisplayDetails = "";
	private string _DisplayGoodClass = string.Empty;

	/// <summary>
	/// The checks run in this order, so a depot source wins over a depot target. Only when neither
	/// dock is in a depot do the Trash class and the generic transport title apply.
	/// </summary>
	[XmlIgnore]		public string DisplayTitle {
		get {
			if(_DisplayTitle == string.Empty)
			{
				if(DockInfo.ByPathID[SourceDockPathID].IsInDepot)
					_DisplayTitle = LocManager.loc["admin.mission.type.deliver"];
				else if(DockInfo.ByPathID[TargetDockPathID].IsInDepot)
					_DisplayTitle = LocManager.loc["admin.mission.type.pickup"];
				else if(GoodClass == CargoGoodClass.Trash)
					_DisplayTitle = LocManager.loc["admin.mission.type.garbage"];
				else
					_DisplayTitle = LocManager.loc["admin.mission.type.transport"];
			}
			return _DisplayTitle;
		}
	}
	
	[XmlIgnore]		public string DisplayContent {
		get {
			if(_DisplayContent == string.Empty)
			{
				// Trash missions show the source dock's metaParam followed by the good. Other
				// goods show the display name, with the amount on a second line.
				if(GoodClass == CargoGoodClass.Trash)
				{
					_DisplayContent = SourceDock.metaParam.ToString() + " " + Good.ToString();
				}
				else
				{
					_DisplayContent = Good.DisplayName;
					if(Good.takesVolume)
						_DisplayContent += "\n" + GoodContent.ToString("##,###.##") + " " + Good.ToString();
					else
						_DisplayContent += "\n" + GoodItems.ToString() + " " + Good.ToString();
				}
			}
			return _DisplayContent;
		}
	}
	
	/// <summary>
	/// Clears three of the caches so that the next read rebuilds them from the current localisation
	/// and data.
	/// </summary>
	public void RefreshDisplay()
	{
		_DisplayContent = string.Empty;
		_DisplayTitle = string.Empty;
		_DisplayGoodClass = string.Empty;
	}
	
	[XmlIgnore]		public string DisplayDetails {
		get {
			if(_DisplayDetails == "") {
				// The localised source name fills {0} and the target name fills {1}.
				_DisplayDetails = string.Format(LocManager.loc["mission.type.stops.1"], SourceLocation.LocalisedName, TargetLocation.LocalisedName);
			}
			return _DisplayDetails;
		}
	}
	
	
	[XmlIgnore]		public string DisplayGoodClass {
		get {
			if(_DisplayGoodClass == string.Empty)
			{
				// Cluster missions embed the good's name in a trash or a cluster template. Other
				// missions use the key "cargo.type." plus the lowercased class name, for example
				// "cargo.type.fluid".
				if(isClusterMission) {
					if(GoodClass == CargoGoodClass.Trash)
						_DisplayGoodClass = string.Format(LocManager.loc["cargo.type.trash"], Good.DisplayName);
					else
						_DisplayGoodClass = string.Format(LocManager.loc["cargo.type.cluster"], Good.DisplayName);
				} else {
					_DisplayGoodClass = LocManager.loc["cargo.type."+GoodClass.ToString().ToLower()];
				}
			}
			return _DisplayGoodClass;
		}
	}
	
	public string DisplayDeadline {
		get {
			// Below one hour, the remaining time is shown in minutes rounded up to a multiple of
			// ten: 0.42 h gives 25.2 min, then ceil(2.52) × 10 = 30. Below 24 h, whole hours are
			// truncated, so 5.9 shows as 5. Longer times are shown in days with one decimal, so 36
			// h shows as 1.5. An overdue deadline of -0.5 h shows as -30 minutes.
			double remainingHours = DeadlineHour - Profile.Current.timePassed.TotalHours;
			if(remainingHours < 1)
			{
				int toTenthsModule = Mathf.CeilToInt( (float) (remainingHours * 60 / 10)) * 10;
				return string.Format( LocManager.loc["admin.mission.deadline.minutes"], toTenthsModule);
			}
			else
			{
				if(remainingHours < 24)
					return string.Format( LocManager.loc["admin.mission.deadline.hours"], (int) remainingHours);
				else
					return string.Format( LocManager.loc["admin.mission.deadline.days"], ((double)(remainingHours / 24)).ToString("0.0"));
			}
		}
	}

	public bool		DeadlineCritical {
		get {
			double remainingHours = DeadlineHour - Profile.Current.timePassed.TotalHours;
			// Overdue missions count as critical as well, because their remaining time is
			// negative.
			return (remainingHours < 12);
		}
	}

	/// <summary>
	/// This is true whenever the hangar list has been assigned, even if the list is empty. On a new
	/// entry the list is null until UpdateCompatibleVehicles runs.
	/// </summary>
	[XmlIgnore]
	[HideInInspector] public bool HasCompatibleVehicles { get { return (CompatibleHangarVehicles != null); } }

	/// <summary>
	/// These runtime-only fields are left out of XML saves and hidden in the Unity inspector.
	/// </summary>
	[HideInInspector]
	[XmlIgnore]
	public List<VehicleDefinition> CompatibleVehicles;
	[HideInInspector]
	[XmlIgnore]
	public VehicleHangarEntry CompatibleHangarVehicle_Closest;
	[HideInInspector]
	[XmlIgnore]
	public List<VehicleHangarEntry> CompatibleHangarVehicles;
	[HideInInspector]
	[XmlIgnore]
	public GUIContent[] CompatibleMarketplaceVehiclesUI;
	[HideInInspector]
	[XmlIgnore]
	public List<int> CompatibleTows;

	/// <summary>
	/// The marketplace call fills CompatibleVehicles through the ref parameter and returns the UI
	/// entries. The closest hangar vehicle is measured to the source dock marker. Double missions
	/// collect the simpleTow IDs of the marketplace vehicles. Semi missions keep only those of the
	/// good's tow IDs that exist in TowDefinition.Tows. Single missions leave CompatibleTows as it
	/// was.
	/// </summary>
	public void UpdateCompatibleVehicles() 
		{
			CompatibleVehicles = new List<VehicleDefinition>();
			
			CompatibleHangarVehicles = Profile.Current.GetCompatibleVehiclesFromHangar(this.Good, this.GoodItems, GoodVolume, type);

			CompatibleMarketplaceVehiclesUI = Profile.GetCompatibleVehiclesFromMarketplace(this.Good, this.GoodItems, GoodVolume, type, ref CompatibleVehicles);

			if(HasCompatibleVehicles) {
				CompatibleHangarVehicle_Closest = Profile.GetClosestVehicleToPoint(CompatibleHangarVehicles, DockInfo.ByPathID[SourceDockPathID].markerPosition);
			}

			if(type == MissionType.Double) {
				CompatibleTows = new List<int>();
				
				foreach(VehicleDefinition vehicle in CompatibleVehicles) {
					if(vehicle.simpleTow == null) continue;
					CompatibleTows.Add(vehicle.simpleTow.ID);
				}
			} else if(type == MissionType.Semi) {
				CompatibleTows = new List<int>();
				
				foreach(int tow in Good.CompatibleTowIDs) {
					if(TowDefinition.Tows.ContainsKey(tow))
						CompatibleTows.Add(tow);
				}
			}
		}


	public string ToString() 
	{
		// Both path IDs are used directly as localisation keys.
		return LocManager.loc[SourceDockPathID]+" - "+LocManager.loc[TargetDockPathID];
	}
	
	/// <summary>
	/// These statics are shared by every Create call. They hold the depot indexes that source and
	/// target rotation want next, and a flag that makes the next target search skip depot docks.
	/// </summary>
	public static int NextDepotForSource;
	public static int NextDepotForTarget;
	public static bool LastTargetWasDepot;
	
	/// <summary>
	/// Advances to the next index, wrapping modulo LocationDepotInfo.Count and skipping closed
	/// depots. For example, with Count 4, current 3 and depot 0 closed, it goes to 0 and then 1. At
	/// least one depot must be open for the loop to end.
	/// </summary>
	private static void GetNextDepot(ref int current)
	{
		current += 1;
		current %= LocationDepotInfo.Count;
		while(! Profile.Current.depots_open[current])
		{
			current += 1;
			current %= LocationDepotInfo.Count;
		}
	}
	public static MissionEntry Create() 
	{
		return Create(GameplaySettings.Current.GetGoodClass());
	}
	public static MissionEntry Create(CargoGoodClass goodClass) 
	{
			// Range(0, 3) yields 0 to 2. A Double or Semi roll falls back to Single unless that
			// mission kind is unlocked and Random.value stays at or below its probability; with
			// probability 0.3, a roll of 0.5 becomes Single.
			int missionTypeValue = UnityEngine.Random.Range(0, 3);
			MissionType type = (MissionType) missionTypeValue;

			if(type == MissionType.Double)
			{
				if(GameplayUnlockStage.UseDoubleMissions == false || UnityEngine.Random.value > GameplaySettings.Current.Profile_TowMissionProbability )
				{
					type = MissionType.Single;
				}
			}

			if(type == MissionType.Semi)
			{
				if(GameplayUnlockStage.UseSemiMissions == false || UnityEngine.Random.value > GameplaySettings.Current.Profile_SemiTowMissionProbability )
				{
					type = MissionType.Single;
				}
			}

			return MissionEntry.Create(goodClass, type);
	}
	
	public static MissionEntry Create(CargoGoodClass goodClass, MissionType type) 
	{
		MissionEntry newEntry = new MissionEntry();
		
		newEntry.type = type;

		// The final else covers Semi and any other type value.
		bool noDangerGoods = false;
		if(type == MissionType.Single)
		{
			if(! GameplayUnlockStage.UseDangerousGoods_forSingle)
				noDangerGoods = true;
		}
		else if(type == MissionType.Double)
		{
			if(! GameplayUnlockStage.UseDangerousGoods_forDouble)
				noDangerGoods = true;
		}
		else
		{
			if(! GameplayUnlockStage.UseDangerousGoods_forSemi)
				noDangerGoods = true;
		}

		if(! CargoGood.ByClass.ContainsKey(goodClass) || CargoGood.ByClass[goodClass].Count < 1) {
			UnityEngine.Debug.LogWarning("MissionEntry.Create() no goods for class '"+goodClass.ToString()+"', mission entry dismissed");
			return null;
		}
		
		// When a preferred good is picked, goodClass changes through the ref parameter. The dock
		// lookups below then use the preferred good's class, not the class checked above.
		CargoGood good = GetCargoGood(ref goodClass);

		int attempt = 0;
		// There are at most five redraws, six draws in all. A good that is still unsuitable after
		// them dismisses the entry.
		while(attempt < 5 && ( (good.isDangerous && noDangerGoods) || (good.canBeDoubleMission == false && type == MissionType.Double)) ) {
			good = GetCargoGood(ref goodClass);
			attempt++;
		}

		if(good.canBeDoubleMission == false && type == MissionType.Double)
			return null;
		if(good.isDangerous && noDangerGoods)
			return null;

		newEntry.GoodID = good.name;
		
		UnityEngine.Debug.Log(goodClass.ToString() +" "+type.ToString()+" - "+good.name);

		if(! DockInfo.ByGoodClass.ContainsKey(goodClass) || DockInfo.ByGoodClass[goodClass].Count < 1) {
			UnityEngine.Debug.LogWarning("MissionEntry.Create() no docks for class '"+goodClass.ToString()+"', mission entry dismissed");
			return null;
		}
		
		DockInfo sourceCDI 	= null;

		// The scan starts at a random index and wraps, visiting each dock of the class once. A
		// matching depot is remembered, and its counter advances, but the scan keeps going. A
		// later non-depot dock that sends this good overrides it and ends the scan.
		int indexStart = UnityEngine.Random.Range(0, DockInfo.ByGoodClass[goodClass].Count);
		int i = 0;
		while(i < DockInfo.ByGoodClass[goodClass].Count) {
			DockInfo cdi 	= DockInfo.ByGoodClass[goodClass][(indexStart + i) % DockInfo.ByGoodClass[goodClass].Count];
			
			if(cdi.IsInDepot) 
			{
				if(sourceCDI == null && goodClass != CargoGoodClass.TrashContainer && goodClass != CargoGoodClass.Trash)
				{
					LocationDepotInfo depot = LocationDepotInfo.DepotsByName[cdi.LocationID];
					if(depot.depotID == NextDepotForSource)
					{
						sourceCDI = cdi;
						Debug.LogWarning(cdi.PathID);
						
						GetNextDepot(ref NextDepotForSource);
					}
				}
			}
			else
			{
				LocationLogisticsInfo logistics = LocationLogisticsInfo.LogisticsByName[cdi.LocationID];
				if(logistics.AllowGoodsOut.Contains(good) && !logistics.targetOnly)
				{
					// Double and Semi missions may only use locations that have a tow dock.
					if( (type == MissionType.Double || type == MissionType.Semi) && ! logistics.hasTowDock)
					{
						i += 1;
						continue;
					}
					sourceCDI = cdi;
					break;
				}
			}
			
			i += 1;
		}

		if(sourceCDI == null) {
			UnityEngine.Debug.LogWarning("MissionEntry.Create() no source dock found for '"+goodClass.ToString()+"', mission entry dismissed");
			return null;
		}
		
		newEntry.SourceDockPathID = sourceCDI.PathID;


		DockInfo targetCDI 	= null;
		
		indexStart = UnityEngine.Random.Range(0, DockInfo.ByGoodClass[goodClass].Count);
		i = 0;
		while(i < DockInfo.ByGoodClass[goodClass].Count) {
			DockInfo cdi 	= DockInfo.ByGoodClass[goodClass][(indexStart + i) % DockInfo.ByGoodClass[goodClass].Count];
			
			if(cdi.IsInDepot) 
			{
				// While the last target was a depot, depot docks are skipped. This prevents two
				// depot targets in a row.
				if(LastTargetWasDepot)
				{ // konsolidieren
					i += 1;
					continue;
				}
				// For the Muell base product, only the open depot matching the rotation counter is
				// accepted, and it ends the scan at once. Otherwise a matching depot is only
				// remembered, and a non-depot dock found later can still replace it.
				if(BuildManager.BaseProduct == Product.Muell)
				{
					LocationDepotInfo otherDepot = LocationDepotInfo.DepotsByName[cdi.LocationID];
					if(otherDepot.isOpen && otherDepot.depotID == NextDepotForTarget)
					{
						targetCDI = cdi;
						Debug.LogWarning(cdi.PathID);
						LastTargetWasDepot = true;
						
						GetNextDepot(ref NextDepotForTarget);

						break;
					}
				}
				else if(targetCDI == null)
				{
					LocationDepotInfo otherDepot = LocationDepotInfo.DepotsByName[cdi.LocationID];
					if(otherDepot.depotID == NextDepotForTarget)
					{
						targetCDI = cdi;
						GetNextDepot(ref NextDepotForTarget);
					}
				}
			}
			else
			{
				LocationLogisticsInfo logistics = LocationLogisticsInfo.LogisticsByName[cdi.LocationID];
				if(logistics.AllowGoodsIn.Contains(good))
				{
					if( (type == MissionType.Double || type == MissionType.Semi) && ! logistics.hasTowDock)
					{
						i += 1;
						continue;
					}
					
					// This branch only handles non-depot docks, so the value here is false and the
					// flag is cleared. The depot counters have already advanced even if the entry
					// is rejected later.
					LastTargetWasDepot = cdi.IsInDepot;
					
					targetCDI = cdi;
					break;
				}
			}
			
			i += 1;
		}

		if(targetCDI == null)
		{
			UnityEngine.Debug.LogWarning("MissionEntry.Create() no target dock found for '"+goodClass.ToString()+"', mission entry dismissed");
			return null;
		}

		newEntry.TargetDockPathID = targetCDI.PathID;

		// The mission is rejected when both ends are the same dock or lie at the same location.
		if(newEntry.TargetDockPathID == newEntry.SourceDockPathID || newEntry.SourceLocation == newEntry.TargetLocation) 
		{
			UnityEngine.Debug.LogWarning("MissionEntry.Create() source == target dock ("+newEntry.SourceDockPathID+","+newEntry.TargetDockPathID+"), mission entry dismissed");
			return null;
		}



		if(good.Class == CargoGoodClass.Fluid)
		{
			if(newEntry.SourceDock.type == DockType.Silo) 
			{
				Debug.LogError("MissionEntry.Create() SourceDock.type == Silo für Fluid good + ("+newEntry.SourceDockPathID+"), mission entry dismissed");
				return null;
			}
			if(newEntry.TargetDock.type == DockType.Silo) 
			{
				Debug.LogError("MissionEntry.Create() TargetDock.type == Silo für Fluid good + ("+newEntry.TargetDockPathID+"), mission entry dismissed");
				return null;
			}
		}
		
		if(good.Class == CargoGoodClass.Bulk)
		{
			newEntry.GoodItems = 1;
		}
		else if(good.Class == CargoGoodClass.SemiTow)
		{
			newEntry.GoodItems = 1;
		}

		// Single and Semi volumes fall between 50% and 100% of the type's maximum, and Double
		// volumes between 75% and 100%. With a maximum of 40 and Random.value 0.5, Single gives 30
		// and Double gives 35. maxVolume is kept for GetCosts.
		float maxVolume = 0f;
		if(good.takesVolume)
		{
			if(type == MissionType.Single)
			{
				maxVolume = good.MaxVolume_Single;
				newEntry.GoodVolume = (0.5f + UnityEngine.Random.value * 0.5f) * maxVolume;
			}
			else if(type == MissionType.Double)
			{
				maxVolume = good.MaxVolume_Double;
				newEntry.GoodVolume = (0.75f + UnityEngine.Random.value * 0.25f) * maxVolume;
			}
			else
			{
				maxVolume = good.MaxVolume_Semi;
				newEntry.GoodVolume = (0.5f + UnityEngine.Random.value * 0.5f) * maxVolume;
			}
		}
		else
		{
			// The integer Random.Range excludes its upper bound, so Single and Semi get 1 to
			// MaximumStorageItems-1 items. Double gets from MaximumStorageItems up to one below
			// the tow limit.
			if(type != MissionType.Double)
			{
				newEntry.GoodItems 	= UnityEngine.Random.Range(1, VehicleDefinition.MaximumStorageItems);
			}
			else
			{ // wenn ein Tow vorhanden ist, dann evtl. mehr Waren
				newEntry.GoodItems = UnityEngine.Random.Range(VehicleDefinition.MaximumStorageItems, VehicleDefinition.MaximumStorageItems_includingTow);
			}
		}
		
		
		newEntry.RouteLength 	= GetRouteLength(sourceCDI, targetCDI);
		
		if(newEntry.RouteLength < GameplaySettings.Current.Profile_MinimumMissionRouteLength) {
			UnityEngine.Debug.LogWarning("MissionEntry.Create() mission route not long enough ( < 1), mission entry dismissed");
			return null;
		}

		newEntry.DeadlineHour = Profile.Current.timePassed.TotalHours + good.GetDeadline();

		
		// Volume goods are priced from their volume share and the mission type. Item goods are
		// priced from the count and the route length, with a floor of 1.
		if(good.takesVolume)
			newEntry.Costs		= good.GetCosts(newEntry.GoodVolume, maxVolume, type);
		else
			newEntry.Costs		= good.GetCosts(newEntry.GoodItems, Mathf.Max(newEntry.RouteLength, 1f));
		
		return newEntry;
	}
	
	private static CargoGood GetCargoGood(ref CargoGoodClass goodClass)
	{
		if(GameplaySettings.preferGoods != null && UnityEngine.Random.value < GameplaySettings.preferGoodsProbability)
		{
			CargoGood good = GameplaySettings.preferGoods[ UnityEngine.Random.Range(0, GameplaySettings.preferGoods.Length) ];
			goodClass = good.Class; // NOTICE! workaround
			return good;
		}
		
		// Drawing from 3×Count and taking the result modulo Count is still uniform. With 4 goods,
		// indexes 0 to 11 map three times onto each of 0 to 3.
		return CargoGood.ByClass[goodClass][UnityEngine.Random.Range(0, CargoGood.ByClass[goodClass].Count * 3) % CargoGood.ByClass[goodClass].Count];
	}
	
	private static float GetRouteLength(DockInfo sourceCDI, DockInfo targetCDI)
	{
		return (float) Math.Round(UnityEngine.Vector3.Distance(sourceCDI.markerPosition, targetCDI.markerPosition) / 750f, 2);
	}
	
	private float GetRouteLength()
	{
		return (float) Math.Round(UnityEngine.Vector3.Distance(DockInfo.ByPathID[SourceDockPathID].markerPosition, DockInfo.ByPathID[TargetDockPathID].markerPosition) / 750f, 2);
	}
	
	/// <summary>
	/// The depot's height is zeroed before measuring, so only the horizontal distance counts. The
	/// same ÷750 scale applies.
	/// </summary>
	private float GetDistanceToRouteStart(LocationDepotInfo depot)
	{
		UnityEngine.Vector3 posDepot = depot.position;
		posDepot.y = 0;
		return (float) Math.Round(UnityEngine.Vector3.Distance(posDepot, DockInfo.ByPathID[SourceDockPathID].markerPosition) / 750f, 2);
	}
	
	private float GetDistanceToRouteStart()
	{
		UnityEngine.Vector3 posVehicle = Actor.Position_2D;
		return (float) Math.Round(UnityEngine.Vector3.Distance(posVehicle, DockInfo.ByPathID[SourceDockPathID].markerPosition) / 750f, 2);
	}
	
	public static MissionEntry CreateDebug() 
	{
		MissionEntry newEntry = new MissionEntry();
		
		// The source is always an outgoing dock of Depots[2], so at least three depots must exist.
		// The target depot index excludes the last depot. The type stays at its default value, and
		// the cost is item-based.
		CargoGood good = CargoGood.All[UnityEngine.Random.Range(0, CargoGood.Count)];
		newEntry.GoodID = good.name;

		DockInfo sourceCDI 	= LocationDepotInfo.Depots[2].GetRandomDockOut();
		

		newEntry.SourceDockPathID = sourceCDI.PathID;
		
		DockInfo targetCDI 	= LocationDepotInfo.Depots[UnityEngine.Random.Range(0, LocationDepotInfo.Depots.Count - 1)].GetRandomDockIn();
		
		newEntry.TargetDockPathID = targetCDI.PathID;

		newEntry.GoodItems 	= UnityEngine.Random.Range(1, VehicleDefinition.MaximumStorageItems);
		
		newEntry.RouteLength 	= (float) Math.Round(UnityEngine.Vector3.Distance(sourceCDI.markerPosition, targetCDI.markerPosition) / 750f, 2);
		
		newEntry.DeadlineHour = Profile.Current.timePassed.TotalHours + good.GetDeadline();

		
		newEntry.Costs		= good.GetCosts(newEntry.GoodItems, Mathf.Max(newEntry.RouteLength, 1f));
		
		return newEntry;
	}
	
	
	public static MissionEntry Duplicate(MissionEntry original)
	{
		MissionEntry newEntry = new MissionEntry();

		newEntry.SourceDockPathID = original.SourceDockPathID;
		
		newEntry.TargetDockPathID = original.TargetDockPathID;

		newEntry.GoodID = original.GoodID;

		newEntry.GoodItems = original.GoodItems;

		newEntry.type = original.type;
		newEntry.GoodVolume = original.GoodVolume;
		
		// The vehicle references are shared, not copied. CompatibleVehicles and CompatibleTows are
		// left null.
		newEntry.CompatibleHangarVehicle_Closest = original.CompatibleHangarVehicle_Closest;
		newEntry.CompatibleHangarVehicles = original.CompatibleHangarVehicles;
		newEntry.CompatibleMarketplaceVehiclesUI = original.CompatibleMarketplaceVehiclesUI;

		// Duplicate re-rolls the deadline from the current time and copies type and
		// GoodVolume from the original.
		newEntry.RouteLength = (float) Math.Round(UnityEngine.Vector3.Distance(original.SourceDock.markerPosition, original.TargetDock.markerPosition) / 750f, 2);

		newEntry.DeadlineHour = Profile.Current.timePassed.TotalHours + newEntry.Good.GetDeadline();

		// Volume goods keep the original cost. Item goods are repriced from the original count and
		// the original RouteLength.
		if(newEntry.Good.takesVolume)
			newEntry.Costs		= original.Costs;
		else
			newEntry.Costs		= newEntry.Good.GetCosts(original.GoodItems, Mathf.Max(original.RouteLength, 1f));

		return newEntry;
	}

		
}
