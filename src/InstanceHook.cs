/*
 * Holds a single inspector-assigned GameObject reference and has no behaviour of its own.
 */
using UnityEngine;

[AddComponentMenu("Level/Instancing/Instance Hook")]
public class InstanceHook : MonoBehaviour {
	
	public GameObject instanceObject;
	
}
