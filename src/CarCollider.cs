using UnityEngine;

/// <summary>
/// The trigger box in front of an AI car (its child "CarColliderBox"). While a car, the player's
/// vehicle or a pedestrian is inside it, isColliding is set and the car brakes towards the point of
/// that object nearest to its front.
/// </summary>
[AddComponentMenu("Traffic System/Car Collider")]
public class CarCollider : MonoBehaviour
{
	/// <summary>
	/// Whether a vehicle or a pedestrian is inside the box.
	/// </summary>
	public bool isColliding;

	/// <summary>
	/// The point of the object inside the box that is nearest to the car's front.
	/// </summary>
	public Vector3 collisionPos;

	private AI_Control control;
	private int count;

	private bool IsObstacle(Collider other)
	{
		// Other trigger boxes and the car's own colliders do not count.
		if (other.isTrigger || other.transform.IsChildOf(transform.parent))
		{
			return false;
		}
		return other.tag == "Car" || other.tag == "Player" || other.tag == "Passant";
	}

	private void OnTriggerEnter(Collider other)
	{
		if (IsObstacle(other))
		{
			count++;
			isColliding = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (IsObstacle(other))
		{
			count--;
			if (count <= 0)
			{
				count = 0;
				isColliding = false;
			}
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (!IsObstacle(other))
		{
			return;
		}
		// The control is added to the car after its children woke up, so it is looked up here.
		if (control == null)
		{
			control = (AI_Control)transform.parent.GetComponent(typeof(AI_Control));
		}
		if (control == null || control.frontPos == null)
		{
			return;
		}

		// Nearest point of the object's bounds to the front marker.
		Vector3 front = control.frontPos.position;
		Bounds b = other.bounds;
		collisionPos = new Vector3(Mathf.Clamp(front.x, b.min.x, b.max.x), Mathf.Clamp(front.y, b.min.y, b.max.y), Mathf.Clamp(front.z, b.min.z, b.max.z));

		// A yield brake, so it still holds in the car's next update, which clears other brakes.
		control.DoBrake(collisionPos, -1, true, 1.0f);
		control.debug = other.name + " ahead";
	}

	private void OnDisable()
	{
		count = 0;
		isColliding = false;
	}
}
