/*
 * Marker component with no members; it only adds a menu entry.
 */
using UnityEngine;

[AddComponentMenu("Traffic System/Traffic Light Object")]
public class TrafficLightObject : MonoBehaviour {
}
