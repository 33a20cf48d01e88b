/*
 * Drives the front garbage hook of the player's vehicle as a small state machine. Activate and
 * Deactivate fold the fork, clamps and lids out or in through coroutines and lock gameplay while
 * they run. Hook then pulls a GarbageItem onto the root transform and starts HookControlMode 1.
 * Update walks the modes in order: 1 lifts the can with the up arrow, 2 waits until the item stops
 * emptying, 3 rattles it with left and right, and 4 lowers it with the down arrow and then calls
 * Unhook, which puts the item back where it stood. OnGUI shows the instructions for modes 1, 3 and
 * 4.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Vehicle/Mechanic Garbage Hook Front")]
public class Mechanics_GarbageHook_Front : VehicleMechanic {
	private const bool log				= false;
	public const string anmActivate	= "activate";
	private const string SND_Mech1 		= "MechanikA_start";
	private const string SND_Mech2 		= "MechanikA_loop";
	private const string SND_Mech3 		= "MechanikA_end";
	private const string SND_Rudder 	= "automatic_judder_half";
	private const float k_MaxRootAngle 	= 170f;
	private const float k_ActionSpeed 	= 0.5f;

	private Vehicle  _vehicle;
	public Transform _root;
	private Transform t;

	public Transform trashLevel;
	private Vector3 trashLevelOrigin;
	public Vector3 trashLevelTarget;
	private GameObject trashLevelGO;

	/// <summary>
	/// Fraction from 0 (down) to 1 (fully raised), passed to LerpEulerAxis to tilt this transform
	/// between 270 and k_MaxRootAngle degrees.
	/// </summary>
	private float mechRootRaisedPercentage	= 0f;
	private Vector2 input;
	/// <summary>
	/// Side of 0.975 the raised fraction was on before this frame's move in mode 3: 1 below, 2 at
	/// or above.
	/// </summary>
	private int rattling 					= 0;
	private int rattleCount					= 0;
	private int targetRattles				= 0;
	/// <summary>
	/// Side of the last crossing that played the judder sound, so a sound plays only when the
	/// crossing direction differs from the previous one.
	/// </summary>
	private int lastRattlingSound			= 0;

	public Transform mechFork;
	public Transform mechClamps;
	private Vector3 mechClamps_src;
	public Vector3 mechClamps_trg;
	public Transform mechClamp1;
	public Transform mechClamp2;
	public Transform mechLid1;
	public Transform mechLid2;

	public GarbageItem HookedItem			= null;

	/// <summary>
	/// Static, so enabling control on one hook enables it for every instance; Update and OnGUI do
	/// nothing while it is false.
	/// </summary>
	public static bool HookControlEnabled 	= false;
	/// <summary>
	/// Pose and parent of the item before hooking, saved by _Hook and restored by _Unhook; these
	/// are static, so all instances share one saved pose.
	/// </summary>
	private static Vector3 HookedItemBefore_Pos;
	private static Vector3 HookedItemBefore_Rot;
	private static Transform HookedItemBefore_Transform;

	/// <summary>
	/// Step of the lift sequence: 0 idle, 1 lifting, 2 waiting for the item to finish emptying, 3
	/// rattling, 4 lowering.
	/// </summary>
	public int HookControlMode				= 0;

	private AudioSource Audio;
	/// <summary>
	/// Set once the looping motor sound has been loaded, so later frames only resume or pause it.
	/// </summary>
	private bool hasAudio					= false;

	private bool debug						= false;

	public bool isActivated					= false;
	private bool isTriggered				= false;

	private void Start() {
		type = MechanicType.GarbageHook;
		t = transform;

		// Vehicle
		_vehicle = _root.GetComponent<Vehicle>();
		if (_vehicle) {
			// Only the player's fully detailed vehicle keeps this mechanic; on any other vehicle
			// the object is destroyed and Start returns before any other setup.
			if (_vehicle.detailLevel != VehicleDetails.AllDetails_Player) {
				DestroyImmediate(this.gameObject);
				return;
			}

			_vehicle.AddMechanics(this);
		}

		// TrashLvl
		trashLevelGO = trashLevel.gameObject;
		trashLevelGO.active = false;
		trashLevelOrigin = trashLevel.localPosition;

		// Audio
		Audio = gameObject.AddComponent<AudioSource>();

		// A HookedItem already assigned before Start marks debug use, which makes Hook start that
		// item itself.
		debug = HookedItem != null;

		mechClamps_src = mechClamps.localPosition;
	}

	private void Update() {
		if (!isActivated || StateMachine.GamePaused || !HookControlEnabled)
			return;

		if (HookControlMode == 1) {
			// Wait for player input to lift up
			input.x = Input.GetKey(KeyCode.UpArrow) ? 1 : 0;

			// Holding the up arrow raises the fraction by 0.2 per second, so a lift from 0 takes
			// about 4.75 s to pass 0.95.
			mechRootRaisedPercentage = Mathf.Min(mechRootRaisedPercentage + input.x * Time.deltaTime * 0.2f, 1f);
			AnimationUtil.LerpEulerAxis(t, Vector3.right, 270, k_MaxRootAngle, mechRootRaisedPercentage);

			if (input.x > 0f) {
				if (!hasAudio) {
					SoundUtil.PlayLoop(ref Audio, SND_Mech2, true, 0.75f);
					hasAudio = true;
				}

				if (!Audio.isPlaying) {
					Audio.Play();
				}
			} else if (Audio.isPlaying) {
				Audio.Pause();
			}

			// Past 0.95 the player's part of the lift ends: FinishRaisingCan moves the rest of the
			// way to 1, the item starts emptying, and 4 or 5 rattles are required in mode 3, since
			// Random.Range with ints excludes 6.
			if (mechRootRaisedPercentage > 0.95f) {
				if (Audio.isPlaying) {
					Audio.Stop();
				}
				rattleCount = 0;
				targetRattles = Random.Range(4, 6);

				StartCoroutine(FinishRaisingCan());

				HookControlMode = 2;

				HookedItem.Empty();

				SoundUtil.Play(ref Audio, SND_Mech3, 0.75f);

				UIManager.PlaySoundMessage();
			}
		} else if (HookControlMode == 2) {
			// Wait till its fully lifted and empty
			if (!HookedItem.isBeingEmptied) {
				HookControlMode = 3;
				UIManager.PlaySoundMessage();
			}
		} else if (HookControlMode == 3) {
			input.x = Input.GetKey(KeyCode.LeftArrow) ? 1 : 0;
			input.y = Input.GetKey(KeyCode.RightArrow) ? 1 : 0;

			// rattling is taken before the move below and checked after it, so a burst fires only
			// on a frame where the fraction crosses 0.975.
			if (mechRootRaisedPercentage < 0.975f) {
				rattling = 1;
			} else {
				rattling = 2;
			}

			// Left raises and right lowers, and the target is clamped to 0.95–1 before the value
			// is moved toward it by Time.deltaTime * 10. Example: at 0.98, holding right with
			// deltaTime 0.02, the target is 0.98 − 0.017 = 0.963.
			mechRootRaisedPercentage = MathS.Lerp(
				mechRootRaisedPercentage,
				Mathf.Clamp(mechRootRaisedPercentage + (input.x - input.y) * Time.deltaTime * 0.85f, 0.95f, 1f),
				Time.deltaTime * 10f
			);

			AnimationUtil.LerpEulerAxis(t, Vector3.right, 270, k_MaxRootAngle, mechRootRaisedPercentage);

			if (mechRootRaisedPercentage < 0.975f) {
				if (rattling == 2) {
					if (lastRattlingSound != 2) {
						SoundUtil.Play(ref Audio, SND_Rudder, k_ActionSpeed);
						lastRattlingSound = 2;
					}
					rattleCount++;
					HookedItem.EmptyBurst();
				}
			} else {
				if (rattling == 1) {
					if (lastRattlingSound != 1) {
						SoundUtil.Play(ref Audio, SND_Rudder, k_ActionSpeed);
						lastRattlingSound = 1;
					}

					HookedItem.EmptyBurst();
					rattleCount++;
				}
			}

			// The can is emptied completely only after more than targetRattles bursts and once
			// both arrows are released.
			if (rattleCount > targetRattles && input.x < 1f && input.y < 1f) {
				HookedItem.EmptyCompletely();

				rattleCount = 0;
				HookControlMode = 4;
				UIManager.PlaySoundMessage();
			}
		} else if (HookControlMode == 4) {
			input.x = Input.GetKey(KeyCode.DownArrow) ? 1 : 0;

			// The down arrow lowers the fraction by 0.35 per second, about 2.9 s from 1 to 0.
			mechRootRaisedPercentage = Mathf.Min(mechRootRaisedPercentage - input.x * Time.deltaTime * 0.35f, 1f);
			AnimationUtil.LerpEulerAxis(t, Vector3.right, 270, k_MaxRootAngle, mechRootRaisedPercentage);

			if (input.x > 0f && mechRootRaisedPercentage > 0.01f) {
				if (!hasAudio) {
					SoundUtil.PlayLoop(ref Audio, SND_Mech2, true, 0.75f);
					hasAudio = true;
				}

				if (!Audio.isPlaying) {
					Audio.Play();
				}
			} else {
				if (Audio.isPlaying)
					Audio.Pause();
			}

			// Once the fraction drops below 0.01 with the key released, control ends and Unhook
			// returns the item; Unhook acts only while isActivated and HookedItem are still set.
			if (mechRootRaisedPercentage < 0.01f && input.x < 1f) {
				HookControlEnabled = false;
				HookControlMode = 0;

				SoundUtil.Play(ref Audio, SND_Mech3, 0.75f);

				Unhook();

				UIManager.PlaySoundMessage();
			}
		}
	}

	/// <summary>
	/// Finishes the lift to exactly 1 after mode 1 hands over, running alongside Update's mode 2
	/// and 3 changes to the same field.
	/// </summary>
	private IEnumerator FinishRaisingCan() {
		while (mechRootRaisedPercentage < 1f) {
			mechRootRaisedPercentage += Time.deltaTime * 0.002f;

			yield return null;
		}

		mechRootRaisedPercentage = 1f;
	}

	private void OnGUI() {
		if (!isActivated || StateMachine.GamePaused || !HookControlEnabled)
			return;

		if (HookControlMode == 1) {
			ActionMark.DrawScreenInstructions(
				LocManager.loc["action.hook.control.title"],
				LocManager.loc["action.hook.control.stat1"],
				LocManager.loc["action.hook.control.up"],
				LocManager.loc["key_uparrow"]
			);
		} else if (HookControlMode == 3) {
			ActionMark.DrawScreenInstructions(
				LocManager.loc["action.hook.control.title"],
				LocManager.loc["action.hook.control.stat2"],
				LocManager.loc["action.hook.control.rattle"],
				LocManager.loc["action.hook.control.leftright"]
			);
		} else if (HookControlMode == 4) {
			ActionMark.DrawScreenInstructions(
				LocManager.loc["action.hook.control.title"],
				LocManager.loc["action.hook.control.stat3"],
				LocManager.loc["action.hook.control.down"],
				LocManager.loc["key_downarrow"]
			);
		}
	}

	// 	Activate
	public void Activate() {
		// isActivated and isTriggered together block a second call while the unfold is running or
		// after it has finished.
		if (isActivated)
			return;
		if (isTriggered)
			return;

		Debug.Log("Mechanics_GarbageHook.Activate()");

		// Counted up here and counted down only at the end of _Deactivate.
		Mechanics_GarbageHook.HooksActive++;
		isTriggered = true;
		StartCoroutine(_Activate());
		Gameplay.LockGameplayByMechanic = true;
	}

	private IEnumerator _Activate() {
		SoundUtil.PlayLoop(ref Audio, SND_Mech2, true, 0.5f);

		trashLevel.localPosition = trashLevelOrigin;
		trashLevelGO.active = true;

		StartCoroutine(AnimationUtil.TweenEulerAxis(mechFork, Vector3.right, 0f, 90f, k_ActionSpeed));
		StartCoroutine(AnimationUtil.TweenEulerAxis(mechClamp1, Vector3.up, 0f, -90f, k_ActionSpeed));
		StartCoroutine(AnimationUtil.TweenEulerAxis(mechClamp2, Vector3.up, 0f, 90f, k_ActionSpeed));
		StartCoroutine(AnimationUtil.TweenEulerAxis(mechLid1, Vector3.right, 0f, 180, k_ActionSpeed));
		StartCoroutine(AnimationUtil.TweenEulerAxis(mechLid2, Vector3.right, 0f, -180, k_ActionSpeed));

		// Waits on the fork's angle rather than on the tween, so the finishing sound plays once
		// the fork has reached about 90 degrees.
		while (mechFork.localEulerAngles.x < 89.0f) {
			yield return null;
		}

		SoundUtil.Stop(ref Audio);
		yield return StartCoroutine(SoundUtil.PlayAndWaitForEnd(SoundManager.PlayerSource, SND_Mech3, k_ActionSpeed));

		isActivated = true;
		isTriggered = false;

		Gameplay.LockGameplayByMechanic = false;
		yield return null;
	}

	// 	Deactivate
	public void Deactivate() {
		if (!isActivated)
			return;
		if (isTriggered)
			return;

		Debug.Log("Mechanics_GarbageHook.Deactivate()");

		Gameplay.LockGameplayByMechanic = true;
		isTriggered = true;
		StartCoroutine(_Deactivate());
	}

	private IEnumerator _Deactivate() {
		// Cleared first so Update and OnGUI stop at once, while isTriggered blocks Activate until
		// the fold finishes.
		isActivated = false;

		SoundUtil.PlayLoop(ref Audio, SND_Mech2, true, k_ActionSpeed);

		StartCoroutine(AnimationUtil.TweenEulerAxis(mechLid1, Vector3.right, 180f, 0f, k_ActionSpeed));
		StartCoroutine(AnimationUtil.TweenEulerAxis(mechLid2, Vector3.right, -180f, 0f, k_ActionSpeed));
		StartCoroutine(AnimationUtil.TweenEulerAxis(mechClamp1, Vector3.up, -90f, 0f, k_ActionSpeed * 2f));
		StartCoroutine(AnimationUtil.TweenEulerAxis(mechClamp2, Vector3.up, 90f, 0f, k_ActionSpeed * 2f));

		yield return StartCoroutine(AnimationUtil.TweenEulerAxis(mechFork, Vector3.right, 90f, 0f, k_ActionSpeed));

		while (mechFork.localEulerAngles.x > 0f) {
			yield return null;
		}

		SoundUtil.Stop(ref Audio);
		yield return StartCoroutine(SoundUtil.PlayAndWaitForEnd(SoundManager.PlayerSource, SND_Mech3, k_ActionSpeed));

		trashLevelGO.active = false;
		trashLevel.localPosition = trashLevelOrigin;

		isTriggered = false;

		Gameplay.LockGameplayByMechanic = false;
		Mechanics_GarbageHook.HooksActive--;
		yield return null;
	}

	// Hook
	public void Hook(GarbageItem item) {
		// A null item keeps the HookedItem already set, which is how the debug item gets hooked.
		if (!isActivated) return;

		if (item != null) {
			HookedItem = item;
		}

		if (debug)
			HookedItem.StartItem(null);

		StartCoroutine(_Hook());
		Gameplay.LockGameplayByMechanic = true;
	}

	private IEnumerator _Hook() {
		HookedItemBefore_Pos 		= HookedItem.transform.position;
		HookedItemBefore_Rot 		= HookedItem.transform.eulerAngles;
		HookedItemBefore_Transform 	= HookedItem.transform.parent;

		// Unparented so the tween moves it in world space; at the end it is parented to this
		// transform so it follows the root's rotation.
		HookedItem.transform.parent = null;

		Audio.Stop();

		yield return null;
		StartCoroutine(AnimationUtil.TweenRigidbodyToKinematic(HookedItem.transform, 1f));
		// Targets a point 0.22 units along this transform's right axis.
		yield return StartCoroutine(AnimationUtil.TweenPosition(HookedItem.transform, t.position + t.right.normalized * 0.22f, 1f));

		HookedItem.transform.parent = t;
		HookedItem.Hooked = true;
		CameraControl.SetCutscene(HookedItem.transform, 45f, 35f, 5f);
		
		Gameplay.LockGameplayByMechanic = false;
		HookControlEnabled = true;

		// Mode 1 starts only after the item has been pulled in and gameplay has been unlocked.
		HookControlMode = 1;
	}

	public void Unhook() {
		if (!isActivated || HookedItem == null)
			return;

		StartCoroutine(_Unhook(false));
	}

	/// <summary>
	/// Order matters: the clamps return to their start and close, the item closes and is waited on,
	/// then it is detached and tweened back to the saved position and Y rotation before its old
	/// parent is restored.
	/// </summary>
	private IEnumerator _Unhook(bool deactivate) {
		HookControlEnabled = false;

		SoundUtil.PlayLoop(ref Audio, "mechanik_loop", true, k_ActionSpeed);
		yield return StartCoroutine(AnimationUtil.TweenPosition(mechClamps, mechClamps_src, k_ActionSpeed)); // Lets start closing them

		StartCoroutine(AnimationUtil.TweenEulerAxis(mechClamp1, Vector3.up, 0f, -90f, k_ActionSpeed * 2f));
		yield return StartCoroutine(AnimationUtil.TweenEulerAxis(mechClamp2, Vector3.up, 0f, 90f, k_ActionSpeed * 2f)); // Clamp them down

		SoundUtil.Stop(ref Audio);
		HookedItem.Close(); // Now close the can
		while (HookedItem.isOpen) {
			yield return null;
		}

		yield return new WaitForSeconds(0.25f);

		HookedItem.transform.parent = null;

		// Only the Y angle is restored, wrapped with % 360.
		StartCoroutine(AnimationUtil.TweenEulerAxis(HookedItem.transform, Vector3.up, HookedItem.transform.eulerAngles.y, HookedItemBefore_Rot.y % 360f, k_ActionSpeed));
		yield return StartCoroutine(AnimationUtil.TweenPosition(HookedItem.transform, HookedItemBefore_Pos, k_ActionSpeed));

		HookedItem.transform.parent = HookedItemBefore_Transform;
		Actor.Collector.SetCarryMode(Carrying.Trashcan, "", 1);

		HookedItem.Hooked 			= false;
		HookedItem 					= null;

		CameraControl.SetState_Last();
		Gameplay.LockGameplayByMechanic = false;

		// Unhook passes false, so the mechanic stays unfolded after the item is returned.
		if (deactivate)
			Deactivate();
	}
}
