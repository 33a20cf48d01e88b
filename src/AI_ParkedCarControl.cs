using UnityEngine;

/// <summary>
/// Control of a parked AI car or truck from the traffic manager's pool. Activate puts it on a free
/// parking place; once the player is farther away than the traffic's active range it frees the
/// place and goes back to the pool. Collisions push it aside for a moment.
/// </summary>
[AddComponentMenu("Traffic System/AI Parked Car Control")]
public class AI_ParkedCarControl : MonoBehaviour
{
	/// <summary>
	/// Set for the pooled parked trucks; they are counted apart from the cars.
	/// </summary>
	public bool isTruck = false;

	/// <summary>
	/// Direction of the push after a collision, set by whoever hit the car.
	/// </summary>
	public Vector3 collisionDirection;

	/// <summary>
	/// Strength of the push; it fades by one a second.
	/// </summary>
	public float collisionStrenght;

	private GameObject _myGameObject;
	private Transform myTransform;
	private ParkingSlot parkingSlot;

	/// <summary>
	/// Whether the car is out of the pool (its object is active).
	/// </summary>
	[HideInInspector]
	public bool active
	{
		get
		{
			return myGameObject.active;
		}
	}

	/// <summary>
	/// The car's GameObject, looked up once.
	/// </summary>
	public GameObject myGameObject
	{
		get
		{
			if (_myGameObject == null)
			{
				_myGameObject = gameObject;
			}
			return _myGameObject;
		}
	}

	private void Awake()
	{
		myTransform = transform;
	}

	/// <summary>
	/// Puts the car on the parking place, turned to its heading, and marks the place occupied.
	/// </summary>
	public void Activate(ParkingSlot pSlot)
	{
		parkingSlot = pSlot;
		parkingSlot.isOccupied = true;

		myTransform.position = parkingSlot.position;
		myTransform.rotation = Quaternion.Euler(0, parkingSlot.rotation, 0);

		collisionStrenght = 0;
	}

	private void Deactivate()
	{
		Debug.Log("AI_ParkedCarControl.Deactivate() " + name + " at " + myTransform.position);
		if (parkingSlot != null)
		{
			parkingSlot.isOccupied = false;
			parkingSlot = null;
		}

		myGameObject.SetActiveRecursively(false);
		myTransform.position = Vector3.zero;

		if (isTruck)
		{
			TrafficManager.curParkingTrucks--;
		}
		else
		{
			TrafficManager.curParkingCars--;
		}
	}

	private void FixedUpdate()
	{
		if (!TrafficManager.isInitialized || !StateMachine.GameRunning || StateMachine.GamePaused)
		{
			return;
		}

		// Out of the active range the car goes back to the pool, so the traffic manager can place
		// it again nearer the player.
		if (Vector3.Distance(Actor.Position_2D, myTransform.position) > TrafficManager.activeRange)
		{
			Deactivate();
			return;
		}

		// The push decays by one per second, as with the driving cars.
		if (collisionStrenght > 0)
		{
			myTransform.position += collisionDirection * collisionStrenght * Time.fixedDeltaTime;
			collisionStrenght -= Time.fixedDeltaTime;
		}
	}
}
