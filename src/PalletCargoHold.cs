using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hold for item goods (pallets): the cargo items in it, kept as its children.
/// </summary>
[AddComponentMenu("Vehicle/Pallet Cargo Hold")]
public class PalletCargoHold : VehicleCargoHold
{
	[HideInInspector]
	public List<CargoItem> cargoItems = new List<CargoItem>();

	/// <summary>
	/// Puts the item into the hold: it becomes a child of the hold at its origin.
	/// </summary>
	public void AddCargoItem(CargoItem item)
	{
		item.transform.parent = transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localRotation = Quaternion.identity;
		cargoItems.Add(item);
	}

	/// <summary>
	/// Destroys every item in the hold.
	/// </summary>
	public void ClearCargo()
	{
		while (cargoItems.Count > 0)
		{
			if (cargoItems[0] != null)
			{
				DestroyImmediate(cargoItems[0].gameObject);
			}
			cargoItems.RemoveAt(0);
		}
	}
}
