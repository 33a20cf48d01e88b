using System.Collections;
using UnityEngine;

/// <summary>
/// Hose Mechanic: the hose of a vehicle's pump. Its nozzle end is carried by the driver, connected
/// to a dock, put down, and rolled back into the pump box. The pump sets pump and vehicle.
/// </summary>
[AddComponentMenu("Vehicle/Mechanic Hose")]
public class Mechanics_Hose : VehicleMechanic
{
	/// <summary>
	/// Enabling Log
	/// </summary>
	private static bool log;

	[HideInInspector]
	public Mechanics_Pump pump;
	[HideInInspector]
	public Vehicle vehicle;

	/// <summary>
	/// The nozzle end of the hose; it is moved between the pump box, the driver's hand and the
	/// dock's connector.
	/// </summary>
	public Transform hoseEnd;
	private Transform hoseEndParent;
	private Vector3 hoseEndPosition;
	private Quaternion hoseEndRotation;

	/// <summary>
	/// Seconds the hose takes to roll up
	/// </summary>
	public float rollUpTime = 2f;

	[HideInInspector]
	public HoseState state = HoseState.Inactive;

	private bool _visible = true;

	/// <summary>
	/// Shows or hides the hose's renderers (the pump shows it with its open box).
	/// </summary>
	public bool Visible
	{
		get { return _visible; }
		set {
			_visible = value;
			foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) {
				r.enabled = value;
			}
		}
	}

	void Awake()
	{
		type = MechanicType.Hose;
		if (hoseEnd) {
			hoseEndParent = hoseEnd.parent;
			hoseEndPosition = hoseEnd.localPosition;
			hoseEndRotation = hoseEnd.localRotation;
		}
	}

	/// <summary>
	/// Puts the nozzle end at the target, as its child.
	/// </summary>
	private void AttachEnd(Transform target)
	{
		if (!hoseEnd) return;
		hoseEnd.parent = target;
		hoseEnd.localPosition = Vector3.zero;
		hoseEnd.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// The driver takes the nozzle into his hand (marker) and unrolls the hose.
	/// </summary>
	public void TakeHose(Transform marker)
	{
		if (log) Debug.Log("Mechanics_Hose.TakeHose()");
		AttachEnd(marker);
		state = HoseState.UnrollingByPlayer;
	}

	/// <summary>
	/// The nozzle is plugged into a dock's connector.
	/// </summary>
	public void Connect(Transform connector)
	{
		if (log) Debug.Log("Mechanics_Hose.Connect()");
		AttachEnd(connector);
		state = HoseState.UnrolledAndConnected;
	}

	/// <summary>
	/// The nozzle is unplugged and put down on the ground where it is.
	/// </summary>
	public void PutDownHose()
	{
		if (log) Debug.Log("Mechanics_Hose.PutDownHose()");
		if (hoseEnd) hoseEnd.parent = transform;
		state = HoseState.UnrolledOnGround;
	}

	/// <summary>
	/// Rolls the hose back into the pump box; the pump's roll-up sound runs meanwhile and the pump
	/// is told when it is done.
	/// </summary>
	public void RollUp()
	{
		if (log) Debug.Log("Mechanics_Hose.RollUp()");
		StartCoroutine(_RollUp());
	}

	IEnumerator _RollUp()
	{
		state = HoseState.RollingUp;
		isWorking = true;
		if (pump) pump.RollUp_Start();

		if (hoseEnd) {
			Vector3 from = hoseEnd.position;
			Transform home = hoseEndParent ? hoseEndParent : transform;
			for (float i = 0f; i < 1f; i += Time.deltaTime / rollUpTime) {
				hoseEnd.position = MathS.Vector3Lerp(from, home.TransformPoint(hoseEndPosition), i);
				yield return null;
			}
			hoseEnd.parent = home;
			hoseEnd.localPosition = hoseEndPosition;
			hoseEnd.localRotation = hoseEndRotation;
		} else {
			yield return new WaitForSeconds(rollUpTime);
		}

		isWorking = false;
		state = HoseState.Open;
		if (pump) pump.RollUp_Complete();
	}
}
