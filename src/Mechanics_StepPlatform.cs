using System.Collections;
using UnityEngine;

/// <summary>
/// Step Platform Mechanic: a folding step at the back of a garbage truck on which the collector
/// rides. Its flap folds down before the collector gets on and up after he got off.
/// </summary>
[AddComponentMenu("Vehicle/Mechanic Step Platform")]
public class Mechanics_StepPlatform : VehicleMechanic
{
	/// <summary>
	/// Enabling Log
	/// </summary>
	private static bool log;

	/// <summary>
	/// Where the collector stands while riding; he becomes its child.
	/// </summary>
	public Transform position;
	/// <summary>
	/// Side of the truck, chooses the collector's left or right platform animations.
	/// </summary>
	public Side side;
	/// <summary>
	/// Local yaw the collector turns to once he stands on the platform.
	/// </summary>
	public float targetAngle;

	/// <summary>
	/// The mark at which the collector steps on and off; set by ActionMark_StepPlatform.
	/// </summary>
	[HideInInspector]
	public Transform actionMark;

	/// <summary>
	/// The folding flap and its local angles when folded down.
	/// </summary>
	public Transform flap;
	public Vector3 flapOpenEuler;
	private Vector3 flapClosedEuler;

	[HideInInspector]
	/// <summary>
	/// Folded down
	/// </summary>
	public bool isOpen = false;

	private float time;

	void Start()
	{
		type = MechanicType.StepPlatform;
		if (flap) flapClosedEuler = flap.localEulerAngles;
	}

	/// <summary>
	/// Folds the flap over one second; isOpen (or closed) is set when it is done.
	/// </summary>
	IEnumerator _Move(bool open)
	{
		isWorking = true;
		time = open ? 0f : 1f;
		while (open ? time < 1f : time > 0f) {
			time += open ? Time.deltaTime : -Time.deltaTime;
			if (flap) flap.localEulerAngles = MathS.Vector3Lerp(flapClosedEuler, flapOpenEuler, Mathf.Clamp01(time));
			yield return null;
		}
		if (flap) flap.localEulerAngles = open ? flapOpenEuler : flapClosedEuler;
		isOpen = open;
		activated = open;
		isWorking = false;
	}

	/// <summary>
	/// Fold the platform down
	/// </summary>
	public void Open()
	{
		if (isWorking || isOpen) return;
		if (log) Debug.Log("Mechanics_StepPlatform.Open()");
		StartCoroutine(_Move(true));
	}
	/// <summary>
	/// Fold the platform up
	/// </summary>
	public void Close()
	{
		if (isWorking || !isOpen) return;
		if (log) Debug.Log("Mechanics_StepPlatform.Close()");
		StartCoroutine(_Move(false));
	}
}
