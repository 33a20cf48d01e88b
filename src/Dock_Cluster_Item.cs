/*
 * Component holding an integer size that defaults to one and can be set in the inspector.
 */
using UnityEngine;

[AddComponentMenu("Game World/Dock Cluster Item")]
public class Dock_Cluster_Item : MonoBehaviour {
	public int size = 1;
}
