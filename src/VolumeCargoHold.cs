/*
 * Tracks a hold by volume: isFull and loadingLevel compare cargoVolume against capacityVolume.
 * Initialize sets capacityVolume, logging an error for classes other than fluid, gas or silo.
 */
using UnityEngine;

[AddComponentMenu("Vehicle/Volume Cargo Hold")]
public class VolumeCargoHold : VehicleCargoHold {
	public float cargoVolume;
	public float capacityVolume;
	
	public override bool isFull() {
		return cargoVolume >= capacityVolume;
	}
	
	public override float loadingLevel() {
		// Clamped to 1, so 12 units in a 10-unit hold reads 1.
		return Mathf.Min(cargoVolume / capacityVolume, 1);
	}

	public void Initialize(float maxVolume) {
		if (goodClass != CargoGoodClass.Fluid && goodClass != CargoGoodClass.Gas && goodClass != CargoGoodClass.Silo) { Debug.LogError("VolumeCargoHold.Initialize() goodClass not compatible to VolumeCargoGood"); }
		base.Initialize();
		
		capacityVolume = maxVolume;
	}
}
