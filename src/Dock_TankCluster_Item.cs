/*
 * Holds vehicle and pump marker transforms, with no behavior of its own.
 */
using UnityEngine;

[AddComponentMenu("Game World/Dock Tank Cluster Item")]
public class Dock_TankCluster_Item : MonoBehaviour
	{
	public Transform	vehicleMarker	= null;
	public Transform	pumpMarker		= null;
	}
