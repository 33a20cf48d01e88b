using UnityEngine;

/// <summary>
/// Hold of a garbage truck: the garbage loaded, as a volume, against the hold's capacity.
/// </summary>
[AddComponentMenu("Vehicle/Trash Cargo Hold")]
public class TrashCargoHold : VehicleCargoHold
{
	public float cargoVolume;
	public float capacityVolume;

	/// <summary>
	/// True when the given amount still fits in the hold.
	/// </summary>
	public bool CheckFit(float amount)
	{
		return cargoVolume + amount <= capacityVolume;
	}
}
