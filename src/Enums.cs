using UnityEngine;

/// <summary>
/// The numbers are Unity layer indices, so each value must match the layer slot set in the
/// project's tag and layer settings; index 31 is the highest slot.
/// </summary>
public enum Layers
{
	/// <summary>
	/// Default layer, don't sent anything to this layer. For obstacles it's better to create new layers.
	/// </summary>
	Default = 0,
    /// <summary>
    /// the most fast raycast ignore, never ever hit something in this layer!!!
    /// </summary>
    TransparentFX = 1,
    /// <summary>
    /// don't place anything there that should be used in the traffic system like Lanes.
    /// </summary>
    IngoreRaycast = 2,

    /// <summary>
    /// deep water is on this layer - if you don't know what that means don't use it!
    /// </summary>
    Water = 4,


	// helper layers from 8-15
	// set LvlBuilding to 8 for all buildings, run a "convert GameObject" order ones on the city prefab
	LvlBuildings = 8,
	LvlProps = 9,
	SrfStreets = 10,
	LvlVegetation = 11,
	// AI Lanes
	AIVehicles = 12,
	AIPeople = 13,
	FxFlare = 14,
	PlayerAll = 15,
	SkyMain = 16,
    SkyWeather = 17,
	PlayerShader = 18,
	MrkMission = 19,
    // User Layer 20
	PlayerDriver = 20,
	MrkCode = 21,
	LvlTraffic = 22,
	SrfConcrete = 23,
	SrfGras = 24,
	Decal = 25,
	AI_Closeup = 26,
	SrfStreetsOverlay = 27,
	GuiMap = 28,
    PlayerDashboard = 29,
	DetailedBuilding = 30,
    PlayerActive = 31
}
/// <summary>
/// Values are used as names, so renaming one changes every place that matches on the name.
/// </summary>
public enum Product
{
    shared,
    Lieferwagen,
    Tankwagen,
    Truck,
    Muell
}
/// <summary>
/// notSet is -1 so it stays apart from invisible at 0; the levels then rise with detail from 1 to
/// 4.
/// </summary>
public enum LevelOfDetail { notSet = -1, invisible = 0, lowestDetail = 1, lowDetail=2, highDetail=3, highestDetail=4 }

public enum LevelBuildSetting { Standard, KeepPrefabs, MergeToClips, MergeToArea, BuildInstances, BuildInstancesAndLOD, MergeToBorderGroup}

#region WaitingpointType enum
/// <summary>
/// Numbering starts at 1, so a default zero value matches no waiting point type.
/// </summary>
public enum WaitingPointType
{
	SmallWaitingpoint = 1,
	LargeWaitingpoint = 2,
	
	WaitingpointStation = 3,
	
	StationContainer = 4
}
#endregion

#region MissionItemType enum
/// <summary>
/// Order sets the underlying numbers, so inserting a member shifts every later value. Mission treats
/// values above 0 as work on the tow and above 2 as tow stops; MissionItem counts TowTruck and above
/// as pickups. So the cargo items Service and OptionalCargo lie below MainCargo (0), and TowPickup
/// follows the towed vehicles.
/// </summary>
public enum MissionItemType { Service = -2, OptionalCargo = -1, MainCargo,TowCargo, SemiCargo, TowDropoff, TowTruck, TowTrailer, TowPickup};


#endregion

#region GarbageType enum
/// <summary>
/// name  of the existing GarbageTyps
/// </summary>
public enum GarbageType
	{
		Restmuell,
		Recycling,
		Altpapier,
		Biomuell,
		other
	}
#endregion

#region GarbageCanType enum

/// <summary>
/// types of existing garbage cans
/// </summary>
public enum GarbageCanType
	{
		SmallBag,
		LargeBag,
		SmallCan,
		LargeCan,
		ContainerCan,
		UniContainer,
		GlassContainer,
		RubbleContainer,
		other
	}
#endregion

#region MissionType enum
/// <summary>
/// allowed types of missions
/// </summary>
public enum MissionType { Single,Double, Semi};
#endregion
/// <summary>
/// side of lane
/// </summary>
public enum Side { Left=-1,None=0,Right=1,Both=2}

/// <summary>
/// the player build setting determines whether the player can move arround, uses an air or land vehicle, and moves backwards or forwards
/// </summary>
public enum PlayerMovement {AllDirectionsByKeys=1,AllDirectionsByKeys_Backwards=2,ForwardByKeys = 3,ForwardByMouse = 4}

#region MotorTyps enum
/// <summary>
///  Types of motors with two seperate Powers or more
/// </summary>
public enum MotorType
{
	/// <summary>
	/// Values skip 4, 7 and 8, so a cast from a number in those gaps gives no named member.
	/// </summary>
	Fuel = 1, Diesel = 2, Gas = 3,
	FuelGasHybrid = 5, DieselGasHybrid = 6,
	FuelElectroHybrid = 9
}
#endregion

#region VehicleType enum
/// <summary>
/// Types of Vehicels
/// </summary>
public enum VehicleType {Van = 1,Truck=2,Semi=3,TruckTow = 4,SemiTow = 5,TankTruck = 6,SiloTruck = 7,GasTruck = 8,GarbageTruck = 9}
#endregion

#region SemiTowType enum
/// <summary>
/// Tank is 1 and the rest count up from it, so Container is 5.
/// </summary>
public enum SemiTowType { Tank = 1, Gas, Grain, Pallets, Container}
#endregion

/// <summary>
/// describes the state of the hose
/// </summary>
public enum HoseState
{
	/// <summary>
	/// Inactive is 0, so a hose field left at its default reads as inactive.
	/// </summary>
	Inactive = 0,
	Open,
	ReadyToUnroll,
	RollingUp,
	UnrolledOnGround,
	UnrollingByPlayer,
	UnrolledAndConnected,
}

#region laneType enum
/// <summary>
/// type of lanes
/// </summary>
public enum laneType
{
	LaneForward,
	LaneLeft,
	LaneRight,
	LanePedestrian,
	LaneBus,
	LaneOvertake,
	LanePublicPlace,
	LaneParkingLot
}
#endregion

#region ruleType enum
/// <summary>
/// used to define traffic rules of lanes, starts at 0!
/// </summary>
public enum ruleType
{
    /// <summary>
    /// Undefined sits below zero and 3 is skipped, so casting 3 to this type gives no named rule.
    /// </summary>
    Undefined = -1,
    /// <summary>
    /// calculate who is arriving the intersecting point earlier and wait until he passes
    /// </summary>
    YieldRightOfWay = 0,
    /// <summary>
    /// let all oncoming traffic pass first and then take a turn
    /// </summary>
    LeftTurning = 1,
    /// <summary>
    /// check if there are current queues, if yes, wait at the least one until it's leaving the node.
    /// </summary>
    TrafficLight = 2,
    /// <summary>
    /// does not exist yet, should check if there are vehicles in front and just release after it.
    /// </summary>
    Reverse = 4,
    /// <summary>
    /// not supported
    /// </summary>
    BusStop = 5,
    /// <summary>
    /// don't allow Passant walking there
    /// </summary>
    ParkingSlot = 6,
    /// <summary>
	/// the vehicle needs to wait here until it is is safe to proceed
    /// </summary>
    StopNode = 7
}
#endregion
#region spawnType enum
/// <summary>
/// defines the types of location where a vehicle trying to spawn, some of them belonging together
/// </summary>
public enum spawnType
{
	/// <summary>
	/// Order sets the stored numbers; adding a member anywhere but the end changes saved values.
	/// </summary>
	City,
	Highway,
	InterUrban
}
#endregion
#region StreetType enum
/// <summary>
/// defines the types of location where a vehicle trying to spawn, some of them belonging together
/// </summary>
public enum StreetType
{
	/// <summary>
	/// none is -1, so City starts at 0 and Custom ends at 4.
	/// </summary>
	none = -1,
	City,
	Residential,
	Intercity,
	Motorway,
	Custom
}
#endregion

public enum GameMode
{
    none,
    Ego,
    Truck,
    Hatch,
    TruckSideMirrors,
    TruckRadio,
    Forklift
}
