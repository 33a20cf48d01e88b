/*
 * Runs a truck's or tow's silo as a mechanic. It finds the cargo hold and its storage volume, and
 * switches between the high- and low-detail tank based on activated. It drives a content animation
 * as a fill gauge from the cargo volume. Open and Close play a lid animation with sound effects
 * and lock driving while the lid is open.
 */
using UnityEngine;
using System.Collections;


[AddComponentMenu("Vehicle/Mechanic Silo")]
public class Mechanics_Silo : VehicleMechanic {
	
	static bool log = true;
	
	public static string openSoundID	= "lid_open";
	public static string closeSoundID	= "lid_close";
	
	/// <summary>
	/// Activate sets this and Deactivate clears it; Open and Close do not touch it.
	/// </summary>
	public static Mechanics_Silo Active;
	public static bool		SiloIsActive;
	
	private Vehicle _vehicle;
	
	private AudioSource _audio;
	
	public string animID = "roundLidOpen";
	
	[HideInInspector]
	public VehicleCargoHold hold;
	[HideInInspector]
	public VolumeCargoHold volumeHold { get {return (VolumeCargoHold)hold;} }
	
	[HideInInspector]
	public bool				isOpen;
	
	private CargoItem item;
	
	public GameObject		lowDetailTank;
	public GameObject 		hiDetailTank;
	public Animation		lid;
	
	public Animation		content;
	
	public MeshRenderer 	contentRenderer;
	
	private float maxVolume;
	public float fillLevel;
	
	// Use this for initialization
	private void Start () {
		this.type = MechanicType.Silo;
		
		Initialize();
		
		_audio = gameObject.AddComponent<AudioSource>();
		_audio.playOnAwake = false;
		_vehicle.loadingMechanic = this;
		
		// With speed 0 the clip never advances by itself; its normalizedTime is set directly as
		// the fill level.
		content["content"].speed = 0;
		
		// By this point Initialize has run and loadingMechanic has been set. The component is then
		// removed before it can register with AddMechanics.
		if(_vehicle.detailLevel == VehicleDetails.LowDetails_ParkedAndNotAccessible) {
			DestroyImmediate(hiDetailTank);
			DestroyImmediate(this);
			return;
		}
		
		lid.playAutomatically = false;
		content.playAutomatically = false;
		
		activated = false;
		SetActivation();
		_vehicle.AddMechanics(this);
	}
	
	/// <summary>
	/// Tow types take their hold and volume from TruckTow. Any other vehicle is cast to Truck, and
	/// that cast throws for a vehicle that is not a Truck.
	/// </summary>
	private void Initialize() {
		_vehicle = GetComponent<Vehicle>();
		if (_vehicle.vehicleType == VehicleType.TruckTow || _vehicle.vehicleType == VehicleType.SemiTow) {
			Debug.LogWarning("Mechanics_Silo.Start() for TruckTow");
			TruckTow tow = GetComponent<TruckTow>();
			_vehicle = tow;
			hold = tow.hold;
			maxVolume = tow.towDefinition.storageVolume;
		} else {
			Debug.LogWarning("Mechanics_Silo.Start() for Truck");
			Truck truck = (Truck)_vehicle;
			maxVolume = truck.definition.storageVolume;
			hold = truck.hold;
		}
	}
	
	public void Activate() {
		activated = true;
		Active = this;
		SetActivation();
	}
	
	public void Deactivate() {
		activated = false;
		Active = null;
		SetActivation();
	}
	
	/// <summary>
	/// activated chooses which tank object is shown. Activating also starts UpdateMe, which keeps
	/// looping until activated is false.
	/// </summary>
	public void SetActivation() {
		hiDetailTank.SetActiveRecursively(activated);
		lowDetailTank.SetActiveRecursively(!activated);
		if(activated) {
			content.Play();
			StartCoroutine(UpdateMe());
		}
	}
	
	private void Update() {
		// Cargo volume is divided by capacity and clamped. For example, 7.5 of 10 gives 0.75,
		// which puts the content clip 75% of the way through. Any overfill gives 1.
		fillLevel = volumeHold.cargoVolume / maxVolume;
		fillLevel = Mathf.Clamp01(fillLevel);
		content["content"].normalizedTime = fillLevel;
	}
	
	/// <summary>
	/// Runs only while a mission is active. It picks one random item of the current good at the
	/// start. Each frame it tints the dock drop with 80% of that item's color and the content with
	/// the full color.
	/// </summary>
	private IEnumerator UpdateMe() {
		if (!Mission.Active) {
			yield break;
		}
		item = Mission.CurrentEntry.Good.RandomItemObject.GetComponent<CargoItem>();
		while (activated) {
			fillLevel = volumeHold.cargoVolume / maxVolume;
			fillLevel = Mathf.Clamp01(fillLevel);
			content["content"].normalizedTime = fillLevel;
		
			Mission.CurrentItem.dockInfo.dockSilo.drop.renderer.sharedMaterial.SetColor("_TintColor", item.color*0.8f);
			
			content.renderer.sharedMaterial.color = item.color;
			
			yield return null;
		}
	}
	
	private IEnumerator _Open() {
		if (isOpen) {
			 yield break;
		}
		isWorking = true;
		
		if(_vehicle)
			_vehicle.LockDriving.Add(this);		
		
		// The lid clip starts, and the open sound follows 0.2 s later.
		AnimationUtil.PlayManualPingPong(lid, animID, 1);
		yield return new WaitForSeconds(0.2f);
		if (openSoundID != "")
			Mission.ActiveTruck.sounds.Effect(SoundManager.Sounds[openSoundID]);
		isOpen = true;
		isWorking = false;
	}
	private IEnumerator _Close() {
		if (!isOpen) {
			yield break;
		}
		isWorking = true;
		
		if(_vehicle)
			_vehicle.LockDriving.Remove(this);
		
		AnimationUtil.PlayManualPingPongReverse(lid, animID, -1);
		// Waits for the whole lid clip plus 0.2 s, so the close sound plays after the lid is shut.
		// The flags are cleared after a further 0.2 s.
		yield return new WaitForSeconds(lid[animID].length + 0.2f);
		if (closeSoundID != "")
			Mission.ActiveTruck.sounds.Effect(SoundManager.Sounds[closeSoundID]);
		yield return new WaitForSeconds(0.2f);
		isOpen = false;
		isWorking = false;
	}
	
	public void StartTransfer(bool goingOut) {
		_audio.enabled = true;
		SoundUtil.PlayLoop(ref _audio, goingOut ? "pump_silo_out" : "pump_silo_in", true, 1.5f);
	}
	public void StopTransfer() {
		audio.Stop ();
		_audio.enabled = false;
	}
	
	/// <summary>
	/// Calls made while isWorking is set are ignored. Unlike the pump, Open and Close do not change
	/// Active.
	/// </summary>
	public void Open() {
		if (isWorking) {
			return;
		}
		if (log) {
			Debug.Log("Mechanics_Silo.Open()");
		}
		if (!isOpen) {
			StartCoroutine(_Open());
		}
	}
	public void Close() {
		if (isWorking) {
			return;
		}
		if (log) {
			Debug.Log("Mechanics_Silo.Close()");
		}
		if (isOpen) {
			StartCoroutine(_Close());
		}
	}
}
