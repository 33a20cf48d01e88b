using UnityEngine;

/// <summary>
/// The level object of a depot; its parking lots are its children.
/// </summary>
[AddComponentMenu("Game World/Depot Location")]
public class LocationDepot : MonoBehaviour
{
}
