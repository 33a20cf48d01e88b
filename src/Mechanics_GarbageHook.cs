/*
 * Drives a truck's garbage-can lift arm. It swings the arm out, lowers a foot to the ground, grips
 * a can, lets the player raise, shake and lower it with the arrow keys, then puts the can back and
 * folds the arm away. Activate and Deactivate run the fold-out and fold-in coroutines; isTriggered
 * is set while one runs and isActivated once fold-out is done. Hook or ActivateAndHook grips an
 * item and sets HookControlMode to 1, after which Update steps through modes 1 to 4 and OnGUI
 * shows the matching instructions. Mode 4 ends in Unhook, whose coroutine reverses the grip and
 * can chain into Deactivate. The static fields are shared by every instance.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("Vehicle/Mechanic Garbage Hook")]
public class Mechanics_GarbageHook : VehicleMechanic
{
	const bool log = false;

	// Sounds
	const string SND_Mech1 = "MechanikA_start";
	const string SND_Mech2 = "MechanikA_loop";
	const string SND_Mech3 = "MechanikA_end";
	const string SND_Rudder = "automatic_judder_half";

	public const string anmActivate = "activate";

	[HideInInspector]
	public ActionMark_GarbageHook actionMark;

	// State
	public static int HooksActive;
	/// <summary>
	/// isActivated is true from the end of _Activate until the end of _Deactivate; isTriggered is
	/// true while either coroutine runs, so the public entry points ignore calls mid-animation.
	/// </summary>
	public bool isActivated;
	bool isTriggered;

	// Internal
	Vehicle _vehicle;
	public Transform _root;
	Transform t;
	TrashCargoHold cargoHold;

	//Animations
	public Transform mechRoot;
	Vector3 mechRootOrigin;
	/// <summary>
	/// Fraction from 0 to 1 passed to LerpEulerAxis between -90 degrees and k_mechRootRaisedTarget;
	/// 0 is the arm lowered and 1 is fully tipped.
	/// </summary>
	float mechRootRaisedPercentage;

	public Transform mechFoot;
	public Transform mechFootLid;
	/// <summary>
	/// Foot z recorded by _Hook before the foot retracts; _Unhook returns the foot to it.
	/// </summary>
	float mechFootBeforeHook;
	float extendFootDistance;

	public Transform mechFork;
	Vector3 mechForkSource;
	Vector3 mechForkTarget;

	const float k_mechRootRaisedTarget = 55f;
	/// <summary>
	/// Fork z positions: mechForkMed is the resting value set by Start and _Deactivate, mechForkMin
	/// is used once deployed.
	/// </summary>
	float mechForkMin = -3.6f;
	float mechForkMed = -2.95f;
	float mechForkMax = -1.4f;
	/// <summary>
	/// Foot z range from retracted (-2.53) to fully extended (-3.8); _Activate clamps the ground
	/// distance into it.
	/// </summary>
	public const float mechFootStartY = -2.53f;
	public const float mechFootMaxY = -3.8f;
	const float k_ActionSpeed = 0.5f;

	//Etc
	static RaycastHit hitInfo;
	public GarbageItem HookedItem;

	/// <summary>
	/// Gates Update and OnGUI; set true at the end of _Hook, cleared when mode 4 finishes and by
	/// _Unhook.
	/// </summary>
	public static bool HookControlEnabled;
	static Vector3 HookedItemBefore_Pos;
	static Vector3 HookedItemBefore_Rot;
	static Transform HookedItemBefore_Transform;
	/// <summary>
	/// 0 idle, 1 raising, 2 waiting for the item to empty, 3 rattling, 4 lowering.
	/// </summary>
	public int HookControlMode;
	bool debug;

	// Input
	Vector2 input;
	/// <summary>
	/// rattling records which side of 0.975 the arm was on before this frame's move;
	/// lastRattlingSound keeps the judder sound from replaying on repeated crossings in the same
	/// direction.
	/// </summary>
	int rattling;
	int rattleCount;
	int targetRattles;
	int lastRattlingSound;

	// Audio
	AudioSource Audio;
	bool hasAudio;


	void Start()
	{
		// Resets the shared counter every time any instance starts.
		HooksActive = 0;
		this.type = MechanicType.GarbageHook;
			

		t = base.transform;
		Audio = base.gameObject.AddComponent<AudioSource>();
		// Searches two, three, then four levels up for the Vehicle; with no parent the hook runs
		// in debug mode.
		if (base.transform.parent != null)
		{
			_root = base.transform.parent.parent;
			_vehicle = _root.GetComponent<Vehicle>();
			if (_vehicle == null)
			{
				_root = base.transform.parent.parent.parent;
				_vehicle = _root.GetComponent<Vehicle>();
				if (_vehicle == null)
				{
					_root = base.transform.parent.parent.parent.parent;
					_vehicle = _root.GetComponent<Vehicle>();
				}
			}
		}
		else
		{
			debug = true;
		}
		if (_vehicle)
		{
			// Only the player's full-detail vehicle keeps the mechanic; any other detail level
			// destroys it at once.
			if (_vehicle.detailLevel != VehicleDetails.AllDetails_Player)
			{
				GameObject.DestroyImmediate(base.gameObject);
				return;
			}
			_vehicle.AddMechanics(this);
		}

		// The fork starts at mechForkMed, and mechForkTarget starts from the same value so later
		// tweens shift only z.
		mechRootOrigin = mechRoot.eulerAngles;
		mechForkSource = mechFork.localPosition;
		mechForkSource.z = mechForkMed;
		mechFork.localPosition = mechForkSource;
		mechForkTarget = mechForkSource;
		if (_vehicle != null)
		{
			cargoHold = (_vehicle as Truck).hold as TrashCargoHold;
		}
	}

	void Update()
	{
		if (!isActivated || StateMachine.GamePaused || !HookControlEnabled)
		{
			return;
		}
		if (HookControlMode == 1)
		{
			input.x = Input.GetKey(KeyCode.UpArrow) ? 1 : 0;

			// Holding up raises the arm by 0.25 per second, so about 4 seconds from 0 to the 1
			// cap.
			mechRootRaisedPercentage = Mathf.Min(mechRootRaisedPercentage + input.x * Time.deltaTime * 0.25f, 1f);

			AnimationUtil.LerpEulerAxis(mechRoot, Vector3.right, -90f, k_mechRootRaisedTarget, mechRootRaisedPercentage);

			// The loop clip is set up on the first press only; later presses resume it, and
			// releasing the key pauses it.
			if (input.x > 0)
			{
				if (!hasAudio)
				{
					SoundUtil.PlayLoop(ref Audio, SND_Mech2, true, k_ActionSpeed);
					hasAudio = true;
				}
				if (!Audio.isPlaying)
				{
					Audio.Play();
				}
			}
			else if (Audio.isPlaying)
			{
				Audio.Pause();
			}

			// Past 0.95 the can counts as tipped: emptying starts, and FinishRaisingCan carries
			// the fraction on to 1.
			if (mechRootRaisedPercentage > 0.95f)
			{
				if (Audio.isPlaying)
				{
					Audio.Stop();
				}
				rattleCount = 0;
				// The integer Range excludes its upper bound, so this picks 4 or 5.
				targetRattles = UnityEngine.Random.Range(4,6);
				HookControlMode = 2;
				StartCoroutine(FinishRaisingCan());
				HookedItem.Empty();
				SoundUtil.Play(ref Audio, SND_Mech3, k_ActionSpeed);
				UIManager.PlaySoundMessage();
			}
		}
		else if (HookControlMode == 2)
		{
			if (!HookedItem.isBeingEmptied)
			{
				HookControlMode = 3;
				UIManager.PlaySoundMessage();
			}
		}
		else if (HookControlMode == 3)
		{
			input.x = Input.GetKey(KeyCode.LeftArrow) ? 1 : 0;
			input.y = Input.GetKey(KeyCode.RightArrow) ? 1 : 0;

			// rattling is taken before this frame's move, so comparing it with the value after the
			// move detects a crossing of 0.975.
			if (mechRootRaisedPercentage < 0.975f)
			{
				rattling = 1;
			}
			else
			{
				rattling = 2;
			}

			// Left pushes the arm up and right pulls it down at 0.6 per second, clamped to 0.95–1
			// and smoothed by a lerp at 10 × deltaTime.
			mechRootRaisedPercentage = MathS.Lerp(mechRootRaisedPercentage, Mathf.Clamp(mechRootRaisedPercentage + (input.x - input.y) * Time.deltaTime * 0.6f, 0.95f, 1f), Time.deltaTime * 10f);
			AnimationUtil.LerpEulerAxis(mechRoot, Vector3.right, -90f, k_mechRootRaisedTarget, mechRootRaisedPercentage);

			// Each crossing of 0.975 counts one rattle and fires EmptyBurst; for example, an arm
			// at 0.98 (rattling 2) that drops to 0.97 counts once.
			if (mechRootRaisedPercentage < 0.975f)
			{
				if (rattling == 2)
				{
					if (lastRattlingSound != 2)
					{
						SoundUtil.Play(ref Audio, SND_Rudder, 0.2f);
						lastRattlingSound = 2;
					}
					rattleCount++;
					HookedItem.EmptyBurst();
				}
			}
			else if (rattling == 1)
			{
				if (lastRattlingSound != 1)
				{
					SoundUtil.Play(ref Audio, SND_Rudder, 0.2f);
					lastRattlingSound = 1;
				}
				HookedItem.EmptyBurst();
				rattleCount++;
			}

			// With targetRattles 4, the fifth crossing plus both keys released finishes emptying.
			if (rattleCount > targetRattles && input.x < 1 && input.y < 1)
			{
				HookedItem.EmptyCompletely();
				rattleCount = 0;
				HookControlMode = 4;
				UIManager.PlaySoundMessage();
			}
		}
		else if (HookControlMode == 4)
		{
			input.x = Input.GetKey(KeyCode.DownArrow) ? 1 : 0;

			// Down lowers at 0.25 per second; Mathf.Min only caps the top, so the value can dip
			// just below zero before the check below.
			mechRootRaisedPercentage = Mathf.Min(mechRootRaisedPercentage - input.x * Time.deltaTime * 0.25f, 1f);

			AnimationUtil.LerpEulerAxis(mechRoot, Vector3.right, -90f, k_mechRootRaisedTarget, mechRootRaisedPercentage);

			if (input.x > 0 && mechRootRaisedPercentage > 0.01f)
			{
				if (!hasAudio)
				{
					SoundUtil.PlayLoop(ref Audio, SND_Mech2, true, k_ActionSpeed);
					hasAudio = true;
				}
				if (!Audio.isPlaying)
				{
					Audio.Play();
				}
			}
			else if (Audio.isPlaying)
			{
				Audio.Pause();
			}

			// Below 0.01 control ends and the can is returned, with control mode reset to 0.
			if (mechRootRaisedPercentage < 0.01f)
			{
				HookControlEnabled = false;
				HookControlMode = 0;
				SoundUtil.Play(ref Audio, SND_Mech3, k_ActionSpeed);
				Unhook();
				UIManager.PlaySoundMessage();
			}
		}
	} // end update

	/// <summary>
	/// Runs alongside Update at only 0.002 per second; in mode 3 Update also writes the same value,
	/// and the loop ends once it reaches 1.
	/// </summary>
	IEnumerator FinishRaisingCan()
	{
		while (mechRootRaisedPercentage < 1)
		{
			mechRootRaisedPercentage += Time.deltaTime * 0.002f;
			yield return null;
		}
		mechRootRaisedPercentage = 1;
	}

	/// <summary>
	/// Mode 2 draws nothing; only modes 1, 3 and 4 show key prompts.
	/// </summary>
	void OnGUI()
	{
		if (!isActivated || StateMachine.GamePaused || !HookControlEnabled)
		{
			return;
		}
		if (this.HookControlMode == 1)
		{
			ActionMark.DrawScreenInstructions(
				LocManager.loc["action.hook.control.title"],
				LocManager.loc["action.hook.control.stat1"], 
				LocManager.loc["action.hook.control.up"],
				LocManager.loc["key_uparrow"]);
		}
		else if (this.HookControlMode == 3)
		{
			ActionMark.DrawScreenInstructions(
				LocManager.loc["action.hook.control.title"],
				LocManager.loc["action.hook.control.stat2"], 
				LocManager.loc["action.hook.control.rattle"],
				LocManager.loc["action.hook.control.leftright"]);
		}
		else if (this.HookControlMode == 4)
		{
			ActionMark.DrawScreenInstructions(
				LocManager.loc["action.hook.control.title"],
				LocManager.loc["action.hook.control.stat3"], 
				LocManager.loc["action.hook.control.down"],
				LocManager.loc["key_downarrow"]);
		}
	}

	/// <summary>
	/// HooksActive rises here and falls only at the end of _Deactivate. Driving stays locked for
	/// the whole time the hook is out; the gameplay lock is released when fold-out finishes.
	/// </summary>
	public void Activate()
	{
		if (this.isActivated)
		{
			return;
		}
		if (this.isTriggered)
		{
			return;
		}
		Debug.Log("Mechanics_GarbageHook.Activate()");
		HooksActive++;
		this.isTriggered = true;
		base.StartCoroutine(this._Activate());
		_vehicle.LockDriving.Add(this);
		Gameplay.LockGameplayByMechanic = true;
	}

	private IEnumerator _Activate()
	{
		SoundUtil.PlayLoop(ref this.Audio, SND_Mech2, true, k_ActionSpeed);

		// Swings the arm from 90 to -90 degrees before the foot is measured, so the raycast starts
		// from the deployed foot position.
		yield return base.StartCoroutine(AnimationUtil.TweenEulerAxis(this.mechRoot, Vector3.right, 90f, -90f, k_ActionSpeed));

		// Measures the ground below the foot within 10 units, as z in mechRoot space. With no hit,
		// the previous extendFootDistance is reused.
		if (Physics.Raycast(mechFoot.position, Vector3.down, out hitInfo, 10f, Gameplay.surfaceMask))
		{
			Vector3 temp = this.mechRoot.InverseTransformPoint(hitInfo.point);
			this.extendFootDistance = temp.z;
		}
		// Clamp takes min -3.8 and max -2.53: a hit at -3.1 stays, and -5 becomes -3.8.
		this.extendFootDistance = Mathf.Clamp(this.extendFootDistance, mechFootMaxY, mechFootStartY);
		Vector3 mechFootMin = this.mechFoot.localPosition;
		mechFootMin.z = mechFootStartY;
		this.mechFoot.localPosition = mechFootMin;
		mechFootMin.z = this.extendFootDistance;

		yield return base.StartCoroutine(
			AnimationUtil.TweenPosition(
			this.mechFoot, mechFootMin, 1f));

		// The fork tween is not awaited; it runs alongside the lid tween, which is awaited.
		this.mechForkTarget.z = this.mechForkMin;
		this.StartCoroutine(AnimationUtil.TweenPosition(this.mechFork, this.mechForkTarget, 1f));
		yield return base.StartCoroutine(
			AnimationUtil.TweenEulerAxis(mechFootLid, Vector3.right, 0f, -95f, 1f));

		SoundUtil.Stop(ref Audio);
		yield return StartCoroutine(SoundUtil.PlayAndWaitForEnd(SoundManager.PlayerSource, SND_Mech3, k_ActionSpeed));
		
		this.isActivated = true;
		this.isTriggered = false;

		Gameplay.LockGameplayByMechanic = false;
		actionMark.Activate();

		yield break;
	}

	/// <summary>
	/// Fold-in is the reverse of _Activate: fork and lid first, then foot, then arm.
	/// </summary>
	public void Deactivate()
	{
		if (!this.isActivated)
		{
			return;
		}
		if (this.isTriggered)
		{
			return;
		}
		Gameplay.LockGameplayByMechanic = true;
		Debug.Log("Mechanics_GarbageHook.Deactivate()");
		this.isTriggered = true;
		base.StartCoroutine(this._Deactivate());
	}

	private IEnumerator _Deactivate()
	{
		SoundUtil.PlayLoop(ref this.Audio, SND_Mech2, true, k_ActionSpeed);
		this.mechForkTarget.z = this.mechForkMed;
		this.StartCoroutine(AnimationUtil.TweenPosition(this.mechFork, this.mechForkTarget, 1f));
		yield return base.StartCoroutine(
			AnimationUtil.TweenEulerAxis(mechFootLid, Vector3.right, -95f, 0f, 1f));

		Vector3 mechFootMin = this.mechFoot.localPosition;
		mechFootMin.z = mechFootStartY;
		yield return base.StartCoroutine(
			AnimationUtil.TweenPosition(mechFoot, mechFootMin, 1f));

		yield return base.StartCoroutine(
			AnimationUtil.TweenEulerAxis(this.mechRoot, Vector3.right, -90f, 90f, 0.5f));

		SoundUtil.Stop(ref Audio);
		yield return StartCoroutine(SoundUtil.PlayAndWaitForEnd(SoundManager.PlayerSource, SND_Mech3, k_ActionSpeed));

		this.isTriggered = false;
		this.isActivated = false;
		HooksActive--;
		Gameplay.LockGameplayByMechanic = false;
		this._vehicle.LockDriving.Remove(this);
		yield break;
	}

	/// <summary>
	/// A null item keeps the previous HookedItem; an item the cargo hold cannot fit is rejected
	/// with a message.
	/// </summary>
	public void Hook(GarbageItem item)
	{
		if (!this.isActivated)
		{
			return;
		}
		if (item != null)
		{
			if (!cargoHold.CheckFit(item.Filled))
			{
				UIMessage.Display(LocManager.loc["hud.garbage.storage.full"]);
				return;
			}
			this.HookedItem = item;
		}

		if (debug)
		{
			HookedItem.StartItem(null);
		}

		Gameplay.LockGameplayByMechanic = true;
		CameraControl.SetCutscene(this.t, 45f, 35f, 5f);
		base.StartCoroutine(this._Hook());
	}

	private IEnumerator _Hook()
	{		
		Vector3 HookedPos;
		if (this.HookedItem.CanType == GarbageCanType.SmallCan)
		{
			// Grip height above the foot differs for small cans and other can types.
			HookedPos = this.mechFoot.TransformPoint(new Vector3(0f, 0.9132561f, 0.05f));
		}
		else
		{
			HookedPos = this.mechFoot.TransformPoint(new Vector3(0f, 1.057197f, 0.05f));
		}

		Vector3 mechFootBefore = mechFoot.localPosition;
		// Local that shadows the field: how far the foot is out from the retracted position, e.g.
		// -3.2 − (-2.53) = -0.67.
		float extendFootDistance = mechFootBefore.z - mechFootStartY;

		Actor.Collector.SetCarryMode(Carrying.nothing);

		// Parent, position and rotation are saved so _Unhook can put the can back; after
		// unparenting, localPosition is the world position.
		HookedItemBefore_Transform = HookedItem.transform.parent;
		HookedItem.transform.parent = null;
		HookedItemBefore_Pos = HookedItem.transform.localPosition;
		HookedItemBefore_Rot = HookedItem.transform.localEulerAngles;

		StartCoroutine(AnimationUtil.TweenEulerAxis(HookedItem.transform, Vector3.up,
			HookedItemBefore_Rot.y, t.transform.eulerAngles.y % 360f, k_ActionSpeed));

		yield return StartCoroutine(AnimationUtil.TweenPosition(HookedItem.transform, HookedPos, k_ActionSpeed));

		// Parenting to the foot makes the can follow the foot and the arm from here on.
		HookedItem.transform.parent = mechFoot;
		HookedItem.Open();
		HookedItem.Hooked = true;

		// Fork offset above the foot: 0.74 for larger cans, 0.41 for small ones.
		mechForkTarget.z = HookedItem.CanType != GarbageCanType.SmallCan ? mechFootBefore.z + 0.74f : mechFootBefore.z + 0.41f;
		SoundUtil.PlayLoop(ref this.Audio, "mechanik_loop", true, 0.25f);
		StartCoroutine(AnimationUtil.TweenPosition(mechFork, mechForkTarget, 1f));

		while (!HookedItem.isOpen)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.25f);

		mechFootBeforeHook = mechFootBefore.z;
		mechFootBefore.z = mechFootStartY;
		// Subtracting the negative distance raises the fork by as much as the foot retracts,
		// keeping its grip on the can.
		mechForkTarget.z -= extendFootDistance;
		SoundUtil.PlayLoop(ref this.Audio, "mechanik_loop", true, k_ActionSpeed);
		StartCoroutine(AnimationUtil.TweenPosition(mechFork, mechForkTarget, 1f));
		yield return StartCoroutine(
			AnimationUtil.TweenPosition(this.mechFoot, mechFootBefore, 1f));

		SoundUtil.Stop(ref Audio);
		Mechanics_GarbageHook.HookControlEnabled = true;
		this.HookControlMode = 1;
		mechRootRaisedPercentage = 0f;

		yield break;
	}

	public void Unhook()
	{
		if (!isActivated || HookedItem == null)
		{
			return;
		}
		base.StartCoroutine(this._Unhook());
	}

	public void UnhookAndDeactivate()
	{
		if (!isActivated || HookedItem == null)
		{
			return;
		}
		base.StartCoroutine(this._Unhook(true));
	}

	private IEnumerator _Unhook(bool deactivate = false)
	{
		Mechanics_GarbageHook.HookControlEnabled = false;


		SoundUtil.PlayLoop(ref Audio, "mechanik_loop", true, 0.5f);

		Vector3 mechFootBefore = mechFoot.localPosition;
		// Foot retracted to -2.53 with mechFootBeforeHook -3.2 gives 0.67, and the fork moves down
		// by the same amount.
		float extendFootDistance = mechFootBefore.z - mechFootBeforeHook;

		mechFootBefore.z = mechFootBeforeHook;
		StartCoroutine(AnimationUtil.TweenPosition(mechFoot, mechFootBefore, 1f));

		mechForkTarget.z -= extendFootDistance;
		yield return StartCoroutine(
			AnimationUtil.TweenPosition(mechFork, mechForkTarget, 1f));
		
		SoundUtil.Stop(ref Audio);
		HookedItem.Close();

		while (HookedItem.isOpen)
		{
			yield return null;
		}

		yield return new WaitForSeconds(0.25f);

		// Unparented before tweening, so the saved world position is reached regardless of the
		// foot.
		HookedItem.transform.parent = null;

		StartCoroutine(AnimationUtil.TweenEulerAxis(HookedItem.transform, Vector3.up,
			HookedItem.transform.eulerAngles.y, HookedItemBefore_Rot.y % 360f, k_ActionSpeed));

		yield return StartCoroutine(AnimationUtil.TweenPosition(HookedItem.transform, HookedItemBefore_Pos, k_ActionSpeed));

		HookedItem.transform.parent = HookedItemBefore_Transform;
		Actor.Collector.SetCarryMode(Carrying.Trashcan);

		HookedItem.Hooked = false;
		HookedItem = null;

		CameraControl.SetState_Last();
		Gameplay.LockGameplayByMechanic = false;		
		// UnhookAndDeactivate passes true so fold-in starts only after the can is back and the
		// gameplay lock is released.
		if (deactivate)
		{
			this.Deactivate();
		}

		yield break;
	}

	public void ActivateAndHook(GarbageItem item)
	{
		if (this.isActivated)
		{
			return;
		}
		if (this.isTriggered)
		{
			return;
		}
		Debug.Log("Mechanics_GarbageHook.ActivateAndHook()");
		HooksActive++;
		this.isTriggered = true;
		// The coroutine runs until its first yield before HookedItem is assigned; the fit check
		// comes only after the full fold-out.
		base.StartCoroutine(_ActivatAndHook());
		if (item != null)
		{
			HookedItem = item;
		}
		if (debug)
		{
			HookedItem.StartItem(null);
		}
		Gameplay.LockGameplayByMechanic = true;
	}

	private IEnumerator _ActivatAndHook()
	{
		yield return base.StartCoroutine(_Activate());
		// On no fit the hook stays activated with no item, and the player must deactivate it
		// separately.
		if (!cargoHold.CheckFit(HookedItem.Filled))
		{
			UIMessage.Display(LocManager.loc["hud.garbage.storage.full"]);
			HookedItem = null;
			yield break;
		}
		Gameplay.LockGameplayByMechanic = true;
		CameraControl.SetCutscene(this.t, 45f, 35f, 5f);
		yield return base.StartCoroutine(_Hook());
	}
}
