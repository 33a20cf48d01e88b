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

	private bool IsVehicle(Collider other)
	{
		// Other trigger boxes and the car's own colliders do not count.
		if (other.isTrigger || other.transform.IsChildOf(transform.parent))
		{
			return false;
		}
		return other.tag == "Car" || other.tag == "Player";
	}

	private void OnTriggerEnter(Collider other)
	{
		if (IsVehicle(other))
		{
			count++;
			isColliding = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (IsVehicle(other))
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
