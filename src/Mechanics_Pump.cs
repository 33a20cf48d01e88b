/*
 * Runs a vehicle's pump as a mechanic. Open and Close start coroutines that swing a box lid over
 * about one second, show or hide the interior, and keep the vehicle in LockDriving while open.
 * TakeHose and PutHoseBack start coroutines that lock the camera, animate the driver and hand the
 * hose to the driver or roll it back up. The static Active, LastActive and HoseIsActive fields are
 * shared by every pump instance. The isWorking flag makes Open and Close ignore calls while a lid
 * coroutine is still running.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Vehicle/Mechanic Pump")]
public class Mechanics_Pump : VehicleMechanic {
	
	/// <summary>
	/// When set, the public entry points write their names to the debug log.
	/// </summary>
	static bool log = true;
	
	public static string openSoundID  = "pump_open";
	public static string closeSoundID = "pump_close";
	
	public bool isAutomatic;
	
	[HideInInspector]
	public  bool allowActivation = true;
	
	[HideInInspector]
	public  bool isOpen;
		
	private bool _showInterior = true;
	
	public bool hoseConnected;
	public bool hoseUnrolled;
	public bool hoseTaken;
	public bool switchedOn;
	
	public Mechanics_Hose	hoseHi;
	public GameObject		hoseLow;

	public Transform playerMarker;

	/// <summary>
	/// Set by TakeHose and cleared by PutHoseBack; Open sets Active, and Close moves it into
	/// LastActive and then clears it.
	/// </summary>
	public static bool HoseIsActive;
	public static Mechanics_Pump Active;
	public static Mechanics_Pump LastActive;
		
	public GameObject[] interior;
	public string openClip;
	public Transform boxLid;
	public Vector3 boxLidTarget;
	private Vector3 boxLidSource;
	
	private Vehicle _vehicle;
	
	private 	 Transform 		_root;
	private 	 AudioSource 	_audio;
	
	private float time;
	
	/// <summary>
	/// The setter only acts when the value changes, and then applies the new value to the hose's
	/// visibility and to every interior object.
	/// </summary>
	public bool showInterior
	{
		get {
			return _showInterior;
		}
		set {
			if (_showInterior != value) {
				if (hoseHi) {
					hoseHi.Visible = value;
				}
				_showInterior = value;
				foreach(GameObject go in interior) {
					go.active = _showInterior;
				}
			}
		}
	}
	/// <summary>
	/// Only clears the hose and switch flags and re-allows activation; the lid position and isOpen
	/// stay as they are.
	/// </summary>
	public void Reset() {
		hoseConnected = false;
		hoseUnrolled = false;
		hoseTaken = false;
		switchedOn = false;
		allowActivation = true;
	}
	
	// Use this for initialization
	private void Start () {
		this.type = MechanicType.Pump;
		
		// The marker is never shown; _TakeHose only reads its position and yaw as the spot the
		// driver walks to.
		playerMarker.renderer.enabled = false;
		
		// The lid's starting rotation is taken as the closed pose, and the lid lerps between it
		// and boxLidTarget.
		boxLidSource = boxLid.localEulerAngles;
		
		// _showInterior starts as true, so this assignment really changes the value and hides the
		// interior and the hose.
		showInterior = false;
		
		if(hoseLow)	hoseLow.active = false;
		
		// The pump has to sit two levels below the Vehicle object in the hierarchy.
		_root = base.transform.parent.parent;
		_vehicle = _root.GetComponent<Vehicle>();		
		_audio = gameObject.AddComponent<AudioSource>();
		_audio.playOnAwake = false;
		
		if(hoseHi) {
			hoseHi.pump = this;
			hoseHi.vehicle = _vehicle;
		}
		// Unless the vehicle is the full-detail player vehicle or a tow, the interior and this
		// component are destroyed, and the return skips AddMechanics.
		if(_vehicle.detailLevel != VehicleDetails.AllDetails_Player && !_vehicle.isTow) {
			foreach(GameObject go in interior)
			{
				DestroyImmediate(go);
			}
			DestroyImmediate(this);
			return;
		}
		
		
		_vehicle.AddMechanics(this);		
	}
	
	public void StartPump() {
		if (log) {
			Debug.Log("Mechanics_Pump.StartPump()");
		}
		switchedOn = true;
		SoundManager.Interface("pump_onoff");
	}
	public void StopPump() {
		if (log) {
			Debug.Log("Mechanics_Pump.StopPump()");
		}

		switchedOn = false;
		SoundManager.Interface("pump_onoff");
	}
	public void TakeHose() {
		if (log) {
			Debug.Log("Mechanics_Pump.TakeHose()");
		}

		hoseUnrolled = true;
		hoseTaken = true;
		HoseIsActive = true;
		
		StartCoroutine(_TakeHose());
	}
	/// <summary>
	/// The hose is attached to the driver's marker after waiting half of the value SetCarryMode
	/// returns, in seconds, and only then is the camera reparented and unlocked.
	/// </summary>
	private IEnumerator _TakeHose() {
		CameraControl.setLocked = true;
		CameraControl.Unparent();
		yield return StartCoroutine(Actor.Driver.Animation_FocusPosition(
			playerMarker.transform.position, playerMarker.transform.eulerAngles.y));			
		yield return new WaitForSeconds(Actor.Driver.SetCarryMode(Carrying.Hose, "tank_take", 1) * 0.5f);
		SoundManager.Interface("hose_takeput");
		hoseHi.TakeHose(Actor.Driver.hoseMarker);
		CameraControl.Reparent();
		CameraControl.setLocked = false;
	}
	public void PutHoseBack() {
		if (log) {
			Debug.Log("Mechanics_Pump.PutHoseBack()");
		}
		hoseTaken = false;
		HoseIsActive = false;

		StartCoroutine(_PutHoseBack());
	}
	private IEnumerator _PutHoseBack() {
		CameraControl.setLocked = true;
		CameraControl.Unparent();

		yield return new WaitForSeconds(Actor.Driver.SetCarryMode(Carrying.nothing, "tank_connect", 1) * 0.5f);
		SoundManager.Interface("hose_takeput");
		// The hose only rolls up if it is still unrolled; RollUp_Complete clears that flag once
		// the roll-up finishes.
		if(hoseUnrolled) hoseHi.RollUp();
		CameraControl.Reparent();
		CameraControl.setLocked = false;
	}
	
	
	public void RollUp_Start() {
		_audio.enabled = true;
		SoundUtil.PlayLoop(ref _audio, "hose_rolling_up", true, 1.0f);
	}
	
	public void RollUp_Complete() {
		hoseUnrolled = false;
		audio.Stop ();
		_audio.enabled = false;
	}
	public void StartTransfer(bool goingOut) {
		_audio.enabled = true;
		SoundUtil.PlayLoop(ref _audio, goingOut ? "pump_electric_out" : "pump_electric_in", true, 1.5f);
	}
	public void StopTransfer() {
		audio.Stop ();
		_audio.enabled = false;
	}
	/// <summary>
	/// A call made during a running lid coroutine is dropped, but calling Open on a pump that is
	/// already open still makes it Active.
	/// </summary>
	public void Open() {
		if (isWorking) {
			return;
		}
		if (log) {
			Debug.Log("Mechanics_Pump.Open()");
		}
		if (!isOpen) {
			StartCoroutine(_Open());
		}
		Active = this;
	}
	public void Close() {
		if (isWorking) {
			return;
		}
		if (log) {
			Debug.Log("Mechanics_Pump.Close()");
		}
		if (isOpen) {
			StartCoroutine(_Close());
		}
		LastActive = this;
		Active = null;
	}		
	
	/// <summary>
	/// time goes from 0 toward 1 with frame time, so the lid takes about one second. At 60 fps that
	/// is roughly 60 steps. The final line sets the exact target, because time can overshoot 1.
	/// </summary>
	private IEnumerator _Open() {
		if (isOpen) {
			 yield break;
		}
		isWorking = true;
		
		// Driving stays locked from here until _Close removes this pump from LockDriving.
		_vehicle.LockDriving.Add(this);
		showInterior = true;
		
		if (openSoundID != "")
			SoundManager.Interface(openSoundID, 2f);
		
		time = 0;
		while (time < 1) {
			time += Time.deltaTime;
			Debug.Log(time);
			boxLid.localEulerAngles = MathS.Vector3Lerp(boxLidSource, boxLidTarget, time);
			yield return null;
		}
		time = 1;
		boxLid.localEulerAngles = MathS.Vector3Lerp(boxLidSource, boxLidTarget, 1);
		isOpen = true;
		isWorking = false;
		activated = true;
	}
	/// <summary>
	/// The interior is hidden only after the lid reaches its closed pose. isOpen and isWorking stay
	/// true for 0.2 s more, so Open and Close are ignored during that delay.
	/// </summary>
	private IEnumerator _Close() {
		if (!isOpen) {
			yield break;
		}
		isWorking = true;
		
		_vehicle.LockDriving.Remove(this);
		
		time = 1;
		while (time > 0) {
			time -= Time.deltaTime;
			Debug.Log(time);
			boxLid.localEulerAngles = MathS.Vector3Lerp(boxLidSource, boxLidTarget, time);
			yield return null;
		}
		time = 0;
		boxLid.localEulerAngles = MathS.Vector3Lerp(boxLidSource, boxLidTarget, 0);
		showInterior = false;
		
		if (closeSoundID != "")
			SoundManager.Interface(closeSoundID);
		
		yield return new WaitForSeconds(0.2f);
		
		isOpen = false;
		isWorking = false;
		activated = false;
	}
}
