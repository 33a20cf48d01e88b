using System.Collections;
using UnityEngine;

/// <summary>
/// Hatch Mechanic: a tail lift with three states, closed (0), open at the height of the hold (1)
/// and lowered to the ground (2). Each step plays its clip forwards or backwards.
/// </summary>
[AddComponentMenu("Vehicle/Mechanic Hatch")]
public class Mechanics_Hatch : VehicleMechanic
{
	/// <summary>
	/// Enabling Log
	/// </summary>
	private static bool log;
	private Vehicle _vehicle;
	private Transform _root;
	private Animation _animation;

	[HideInInspector]
	/// <summary>
	/// 0 closed, 1 open, 2 lowered to the ground
	/// </summary>
	public int hatchOpenState = 0;

	/// <summary>
	/// Animation clip from closed to open
	/// </summary>
	public string openClip;
	/// <summary>
	/// Animation clip from open to the ground
	/// </summary>
	public string lowerClip;

	/// <summary>
	/// Sound ID of the Opening
	/// </summary>
	public string openSoundID;
	/// <summary>
	/// Sound ID of the Closing
	/// </summary>
	public string closeSoundID;

	/// <summary>
	/// Open or lowered
	/// </summary>
	public bool HatchOpen
	{ get { return hatchOpenState > 0; } }

	/// <summary>
	/// Lowered to the ground
	/// </summary>
	public bool HatchLowered
	{ get { return hatchOpenState == 2; } }

	void Start()
	{
		type = MechanicType.Hatch;

		_root = transform.parent;
		_vehicle = _root.GetComponent<Vehicle>();
		// As the door: only the player's fully detailed vehicle keeps its hatch.
		if (_vehicle.detailLevel != VehicleDetails.AllDetails_Player) {
			DestroyImmediate(gameObject);
			return;
		}

		_animation = _root.GetComponent<Animation>();
		_vehicle.AddMechanics(this);

		AnimationUtil.SetupAnimationAsManualPingPong(_animation, openClip, 5);
		AnimationUtil.SetupAnimationAsManualPingPong(_animation, lowerClip, 5);
	}

	/// <summary>
	/// One step towards the ground (up is false) or towards closed (up is true). Driving stays
	/// locked while the hatch is not closed.
	/// </summary>
	IEnumerator _Step(bool up)
	{
		if (!up && hatchOpenState == 0) {
			_vehicle.LockDriving.Add(this);
		}

		// From closed or to closed the open clip plays, below that the lower clip.
		string clip = (hatchOpenState == 0 || (up && hatchOpenState == 1)) ? openClip : lowerClip;
		if (up) {
			AnimationUtil.PlayManualPingPongReverse(_animation, clip, -1f);
			_vehicle.sounds.Effect(closeSoundID);
		} else {
			AnimationUtil.PlayManualPingPong(_animation, clip, 1f);
			_vehicle.sounds.Effect(openSoundID, 1.5f);
		}
		yield return new WaitForSeconds(_animation[clip].length);

		hatchOpenState += up ? -1 : 1;
		if (hatchOpenState == 0) {
			_vehicle.LockDriving.Remove(this);
		}
		activated = hatchOpenState > 0;
	}

	/// <summary>
	/// Steps until the hatch is in the given state; isWorking is set meanwhile.
	/// </summary>
	IEnumerator _MoveTo(int state)
	{
		isWorking = true;
		while (hatchOpenState != state) {
			yield return StartCoroutine(_Step(state < hatchOpenState));
		}
		isWorking = false;
	}

	/// <summary>
	/// Open a closed hatch
	/// </summary>
	public void Open()
	{
		if (isWorking) return;
		if (log) Debug.Log("Mechanics_Hatch.Open()");
		if (hatchOpenState == 0) StartCoroutine(_MoveTo(1));
	}
	/// <summary>
	/// Open and lower the hatch to the ground
	/// </summary>
	public void OpenFull()
	{
		if (isWorking) return;
		if (log) Debug.Log("Mechanics_Hatch.OpenFull()");
		if (hatchOpenState < 2) StartCoroutine(_MoveTo(2));
	}
	/// <summary>
	/// One step up: a lowered hatch is raised, an open one is closed
	/// </summary>
	public void Close()
	{
		if (isWorking) return;
		if (log) Debug.Log("Mechanics_Hatch.Close()");
		if (hatchOpenState > 0) StartCoroutine(_MoveTo(hatchOpenState - 1));
	}
	/// <summary>
	/// Raise and close the hatch
	/// </summary>
	public void CloseFull()
	{
		if (isWorking) return;
		if (log) Debug.Log("Mechanics_Hatch.CloseFull()");
		if (hatchOpenState > 0) StartCoroutine(_MoveTo(0));
	}
}
