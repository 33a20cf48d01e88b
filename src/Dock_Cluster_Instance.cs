/*
 * Serializable record of a transform's world position, Euler rotation and a size; the constructor
 * leaves size at zero.
 */
using UnityEngine;

[System.Serializable]
public class Dock_Cluster_Instance {
	public Vector3		posItem;
	public Vector3		rotItem;
	public int			size;
	
	public Dock_Cluster_Instance (Transform item)
	{
		posItem = item.position;
		rotItem = item.eulerAngles;
	}
}
