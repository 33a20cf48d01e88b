using System;
using UnityEngine;

/// <summary>
/// One parking place of an area's traffic data (LevelArea.parkingLots), written and read by
/// TrafficSerializer. Waypoints name it by its index (WaypointRuntime.ruleParkingSlot).
/// </summary>
[Serializable]
public class ParkingSlot
{
	/// <summary>
	/// World position of the place.
	/// </summary>
	public Vector3 position;

	/// <summary>
	/// Heading of the place around the up axis, in degrees.
	/// </summary>
	public float rotation;

	/// <summary>
	/// Set while a car stands in the place (a parked car, or a driving car that parks there).
	/// </summary>
	public bool isOccupied;

	/// <summary>
	/// Only driving cars may park here; the traffic manager puts no parked car on it.
	/// </summary>
	public bool dynamicOnly;

	/// <summary>
	/// A place for trucks and other long vehicles rather than cars.
	/// </summary>
	public bool forLongVehicle;
}
