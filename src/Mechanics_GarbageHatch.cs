/*
 * Drives the garbage truck's hatch unloading cutscene. Start registers the hatch only on the
 * player-detail vehicle and prepares the trash-level and cleaning-fork meshes. Open(dock) locks
 * driving and gameplay, rotates the hatch open, and fades to black. It then empties the hold and
 * shows the dock's heap, sweeps the cleaning fork out and back, and restores the camera. Driving
 * stays locked after opening. Close rotates the hatch shut, hides both meshes and removes that
 * lock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GarbageTruck Hatch
/// </summary>
[AddComponentMenu("Vehicle/Mechanic Garbage Hatch")]
public class Mechanics_GarbageHatch : VehicleMechanic
{
	private const string SND_Working = "mechanik_loop";
	private static bool log;
	/// <summary>
	/// This static points to the hatch most recently opened and is shared by all instances.
	/// </summary>
	public static Mechanics_GarbageHatch Active;
	private Vehicle _vehicle;
	/// <summary>
	/// Root-Node
	/// </summary>
	public Transform _root;
	private Transform t;

	/// <summary>
	/// Hatch open
	/// </summary>
	[HideInInspector]
	public bool isOpen = false;
	/// <summary>
	/// This flag is static, so it is shared by every hatch. Close sets it back to false.
	/// </summary>
	public static bool AllowActivation = false;
	
	public Transform TrashLevel;
	private Vector3 trashLevelMax;
	public Vector3 trashLevelMin;
	private GameObject _TrashLevel;
	
	public Transform cleaningFork;
	public Vector3 cleaningForkMax;
	/// <summary>
	/// This is the fork's resting local position, captured in Start. The fork tweens out to
	/// cleaningForkMax and back here.
	/// </summary>
	Vector3 cleaningForkMin;
	private GameObject _cleaningFork;
	private TrashCargoHold hold;

	public bool hasTrashLevel
	{
		get {
			return TrashLevel != null;
		}
	}

	public bool hasCleaningFork
	{
		get {
			return cleaningFork != null;
		}
	}

	private AudioSource Audio;

	void Start()
	{
		type = MechanicType.GarbageHatch;
		t = transform;
		this.Audio = base.gameObject.AddComponent<AudioSource> ();

		_vehicle = _root.GetComponent<Vehicle>();
		// The cast runs before the detail check, so any vehicle carrying this hatch must be a
		// Truck with a TrashCargoHold.
		this.hold = (TrashCargoHold)((Truck)this._vehicle).hold;
		// On vehicles below player detail the hatch destroys itself before it registers as a
		// mechanic.
		if (_vehicle.detailLevel != VehicleDetails.AllDetails_Player) {
			DestroyImmediate(gameObject);
			return;
		}
		_vehicle.AddMechanics(this);
		
		
		if (hasTrashLevel) {
			_TrashLevel = TrashLevel.gameObject;
			_TrashLevel.active = false;
			trashLevelMax = TrashLevel.localPosition;
			// During a mission, the trash-level material follows the primary entry's good.
			// Otherwise the default material is used.
			if (Mission.Active) {
				this._TrashLevel.renderer.sharedMaterial = GameplaySettings_Garbage.GetTrashLevel(Mission.PrimaryEntry.Good, false);
			} else {
				this._TrashLevel.renderer.sharedMaterial = GameplaySettings_Garbage.GetTrashLevel();
			}
		}
		
		if (hasCleaningFork) {
			_cleaningFork = cleaningFork.gameObject;
			_cleaningFork.active = false;
			cleaningForkMin = cleaningFork.localPosition;
		}
	}
	
	/// <summary>
	/// Opens the Coloss Hatch.
	/// </summary>
	public void Open(Dock_Garbage dock)
	{
		if (isWorking) return;
		if (isOpen) return;
		
		Active = this;
		if (log) Debug.Log("Mechanics_Door.Open()");
		
		StartCoroutine(_Open(dock));
	}
	
	IEnumerator _Open(Dock_Garbage dock)
	{
		// The open state is checked again here, because the coroutine could start after the state
		// changed.
		if (isOpen) {
			yield break;
		}
		
		//prevent driving
		isWorking = true;
		// The driving lock added here is not removed when _Open finishes. It stays until _Close
		// removes it.
		_vehicle.LockDriving.Add(this);
		Gameplay.LockGameplayByMechanic = true;
		CameraControl.SetCutscene(t, 45.0f, 35.0f, 5.0f);
		
		//enable trashlevel
		_TrashLevel.active = true;
		SoundUtil.PlayLoop(ref this.Audio, SND_Working, true);
		
		// Yielding on the nested coroutine waits for the whole rotation before the sound stops.
		// _Close reverses the 0 and 115 arguments.
		yield return StartCoroutine(
			AnimationUtil.TweenEulerAxis(
				t, 
				Vector3.right, 
				0, 
				115, 
				0.5f
			)
		);
		
		SoundUtil.Stop(ref this.Audio);
		yield return new WaitForSeconds(0.25f);
		UIManager.ShowBrick("fader_black");
		// This loop yields frame by frame, so the mesh swap and hold emptying below happen only
		// after the fader check ends.
		while (UIManager.GetBrickAlpha("fader_black"))
			yield return null;
		
		//enable cleaningfork
		_cleaningFork.active = true;
		_TrashLevel.active = false;
		
		// isOpen turns true mid-sequence, but isWorking stays true, so Open and Close still return
		// early.
		isOpen = true;
		
		dock.heap.active = true;
		// Emptying the hold also pulls the compressor's recorded level down to 0 in its next
		// Update.
		hold.cargoVolume = 0;
		
		//cleaning hold
		yield return StartCoroutine(SoundUtil.PlayAndWaitForEnd(this.Audio, "cleaningFork_start"));
		SoundUtil.PlayLoop(ref this.Audio, "cleaningFork_loop", true);
		
		yield return StartCoroutine(
			AnimationUtil.TweenPosition(
				cleaningFork, 
				cleaningForkMax, 
				0.25f
			)
		);
		
		SoundUtil.Stop(ref this.Audio);
		yield return StartCoroutine(SoundUtil.PlayAndWaitForEnd(SoundManager.PlayerSource, "cleaningFork_stop"));
		yield return new WaitForSeconds(0.5f);
		
		UIManager.HideBrick("fader_black");
		while (UIManager.GetBrickState("fader_black"))
			yield return null;
		
		yield return new WaitForSeconds(0.5f);
		
		yield return StartCoroutine(SoundUtil.PlayAndWaitForEnd(this.Audio, "cleaningFork_start"));
		SoundUtil.PlayLoop(ref this.Audio, "cleaningFork_loop", true);
		
		yield return StartCoroutine(
			AnimationUtil.TweenPosition(
				cleaningFork, 
				cleaningForkMin, 
				0.25f
			)
		);
		
		SoundUtil.Stop(ref this.Audio);
		yield return StartCoroutine(SoundUtil.PlayAndWaitForEnd(SoundManager.PlayerSource, "cleaningFork_stop"));
		
		// The camera returns to the state it had before the cutscene, and only then is gameplay
		// unlocked.
		CameraControl.SetState_Last();
		Gameplay.LockGameplayByMechanic = false;
		
		isWorking = false;
		activated = true;
	}
	
	/// <summary>
	/// Closes the Coloss Hatch.
	/// </summary>
	public void Close()
	{
		if (isWorking) return;
		if (!isOpen) return;
		
		if (log) Debug.Log("Mechanics_Door.Close()");
		
		StartCoroutine(_Close());
	}
	
	IEnumerator _Close()
	{
		if (!isOpen) {
			yield break;
		}
		Gameplay.LockGameplayByMechanic = true;
		CameraControl.SetCutscene(t, 45.0f, 35.0f, 5.0f);
		
		//recover
		isWorking = true;
		// This removes the lock that _Open left in place, so driving is allowed again.
		_vehicle.LockDriving.Remove(this);
		SoundUtil.PlayLoop(ref this.Audio, SND_Working, true);
		
		yield return StartCoroutine(
			AnimationUtil.TweenEulerAxis(
				t,
				Vector3.right,
				115,
				0,
				0.5f
			)
		);
		
		SoundUtil.Stop(ref this.Audio);
		//disable meshes
		_TrashLevel.active = false;
		_cleaningFork.active = false;
		
		CameraControl.SetState_Last();
		Gameplay.LockGameplayByMechanic = false;
		
		Mechanics_GarbageHatch.AllowActivation = false;
		
		isOpen = false;
		isWorking = false;
		activated = false;
	}
}
