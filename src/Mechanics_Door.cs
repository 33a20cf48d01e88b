using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Door Mechanic
/// </summary>
[AddComponentMenu("Vehicle/Mechanic Door")]
public class Mechanics_Door : VehicleMechanic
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
	/// Is Open
	/// </summary>
	public bool isOpen = false;

	/// <summary>
	/// Sound ID of the Opening
	/// </summary>
	public string openSoundID;
	/// <summary>
	/// Sound ID of the Closing
	/// </summary>
	public string closeSoundID;

	/// <summary>
	/// Animation Clips for opening
	/// </summary>
	public string[] openClips;
	/// <summary>
	/// Play the Open Clips parallel
	/// </summary>
	public bool playParallel = false;

	/// <summary>
	/// Longest Animation
	/// </summary>
	private float duration = 0.0f;

	void Start()
	{
		type = MechanicType.Door;
		
		_root = transform.parent;
		_vehicle = _root.GetComponent<Vehicle>();
		// Only the player's fully detailed vehicle keeps a door; on any other detail level the
		// object is destroyed and nothing below runs.
		if (_vehicle.detailLevel != VehicleDetails.AllDetails_Player) {
			DestroyImmediate(gameObject);
			return;
		}
		
		_animation = _root.GetComponent<Animation>();
		_vehicle.AddMechanics(this);
		
		// wrapmode settings
		foreach(string clip in openClips){
			AnimationUtil.SetupAnimationAsManualPingPong(_animation, clip, 5);
			// duration ends as the longest open clip, e.g. clips of 1.2s and 0.8s give 1.2s, which
			// is the wait used when clips play in parallel.
			duration = Mathf.Max(duration, _animation[clip].length);
		}
	}
	
	/// <summary>
	/// Open Door
	/// </summary>
	IEnumerator _Open()
	{
		if (!isOpen) {
			// prevent driving
			isWorking = true;
			// The vehicle stays locked from driving for as long as the door is open; only _Close
			// removes this entry.
			_vehicle.LockDriving.Add(this);
			
			// play
			foreach (string clip in openClips) {
				_vehicle.sounds.Effect(openSoundID, 1.5f);
				AnimationUtil.PlayManualPingPong(_animation, clip, 1f);
				
				// wait for actual end
				if (playParallel) {
					// In parallel mode the clips are started 0.2s apart, and the full wait for the
					// longest clip comes after the loop.
					yield return new WaitForSeconds(0.2f);
				} else {
					yield return new WaitForSeconds(_animation[clip].length);
				}
			}
			
			// wait for end
			if(playParallel){
				yield return new WaitForSeconds(this.duration);
			}
			
			isOpen = true;
			isWorking = false;
			activated = true;
		}
	}
	/// <summary>
	/// Close Door
	/// </summary>
	IEnumerator _Close()
	{
		if (isOpen) {
			// prevent driving
			isWorking = true;
			_vehicle.LockDriving.Remove(this);
			
			// play
			foreach (string clip in openClips) {
				AnimationUtil.PlayManualPingPongReverse(_animation, clip, -1.0f);
				
				// wait for actual end
				if(!playParallel){
					// The wait is shortened by 0.2s so the close sound plus the 0.2s wait below
					// still add up to the clip length.
					yield return new WaitForSeconds(_animation[clip].length - 0.2f);
				}
				_vehicle.sounds.Effect(closeSoundID);
				yield return new WaitForSeconds(0.2f);
			}
			
			// wait for end
			if(playParallel){
				yield return new WaitForSeconds(this.duration);
			}
			
			isOpen = false;
			isWorking = false;
			activated = false;
		}
	}
	
	public void Open()
	{
		// While a coroutine is running, calls are ignored so open and close cannot overlap or add
		// the driving lock twice.
		if (isWorking) return;
		if (log) Debug.Log("Mechanics_Door.Open()");
		if (!isOpen) StartCoroutine(_Open());
	}
	public void Close()
	{
		if (isWorking) return;
		if (log) Debug.Log("Mechanics_Door.Close()");
		if (isOpen) StartCoroutine(_Close());
	}
	/// <summary>
	/// Toggles the Door between open and closed
	/// </summary>
	public void Switch()
	{
		if (isWorking) return;
		if (log) Debug.Log("Mechanics_Door.Switch()");
		if (!isOpen) StartCoroutine(_Open());
		else StartCoroutine(_Close());
	}
}
