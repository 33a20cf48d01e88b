using UnityEngine;

/// <summary>
/// The trigger box of a pedestrian (its child "PassantColliderBox"). While a vehicle is inside it
/// the pedestrian is in the way of traffic, so it keeps walking instead of waiting at a red light
/// or for crossing cars. It counts vehicles as the overtaking side boxes of AI cars do.
/// </summary>
[AddComponentMenu("Traffic System/Passant Collider")]
public class PassantCollider : OverTakeSpaceColliderSide
{
}
