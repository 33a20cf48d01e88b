/*
 * Empty component that only tags a GameObject through the Debug menu.
 */
using UnityEngine;

[AddComponentMenu("Debug/Marker")]
public class DebugMarker : MonoBehaviour
{
}
