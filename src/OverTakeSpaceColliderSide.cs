using UnityEngine;

/// <summary>
/// A trigger box beside an AI car (children "OverTakeSpaceLeft" and "OverTakeSpaceRight"), used on
/// motorways: while another vehicle (an AI car tagged "Car" or the player's vehicle tagged "Player",
/// not a trigger, not one of the parent's own colliders) is inside it, the lane on that side is not
/// free.
/// </summary>
[AddComponentMenu("Traffic System/Overtake Space Collider Side")]
public class OverTakeSpaceColliderSide : MonoBehaviour
{
	/// <summary>
	/// Whether a vehicle is inside the box.
	/// </summary>
	public bool isColliding;

	private int count;

	/// <summary>
	/// Whether the collider is a vehicle for a trigger box: other trigger boxes and the colliders of
	/// the box's own car (its parent) do not count.
	/// </summary>
	internal static bool IsVehicle(Transform box, Collider other)
	{
		if (other.isTrigger || other.transform.IsChildOf(box.parent))
		{
			return false;
		}
		return other.tag == "Car" || other.tag == "Player";
	}

	private void OnTriggerEnter(Collider other)
	{
		if (IsVehicle(transform, other))
		{
			count++;
			isColliding = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (IsVehicle(transform, other))
		{
			count--;
			if (count <= 0)
			{
				count = 0;
				isColliding = false;
			}
		}
	}

	private void OnDisable()
	{
		count = 0;
		isColliding = false;
	}
}
