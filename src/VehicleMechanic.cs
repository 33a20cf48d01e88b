/*
 * Holds a vehicle's mechanic flags: activated, its MechanicType and isWorking.
 */
using UnityEngine;

[AddComponentMenu("Vehicle/Mechanic")]
public class VehicleMechanic : MonoBehaviour
{
	[HideInInspector]
	public bool activated = false;
	[HideInInspector]
	public MechanicType type;
	[HideInInspector]
	public bool isWorking = false;
}
