using UnityEngine;

/// <summary>
/// The level object of a logistics location; its LocationLogisticsInfo counts as loaded while it
/// is set there.
/// </summary>
[AddComponentMenu("Game World/Logistics Location")]
public class LocationLogistics : MonoBehaviour
{
}
