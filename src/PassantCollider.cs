using UnityEngine;

/// <summary>
/// The trigger box of a pedestrian (its child "PassantColliderBox"). While a vehicle is inside it
/// the pedestrian is in the way of traffic, so it keeps walking instead of waiting at a red light
/// or for crossing cars.
/// </summary>
[AddComponentMenu("Traffic System/Passant Collider")]
public class PassantCollider : MonoBehaviour
{
	/// <summary>
	/// Whether a vehicle is inside the box.
	/// </summary>
	public bool isColliding;

	private int count;

	private bool IsVehicle(Collider other)
	{
		// Other trigger boxes and the pedestrian's own colliders do not count.
		if (other.isTrigger || other.transform.IsChildOf(transform.parent))
		{
			return false;
		}
		return other.tag == "Car";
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
