/*
 * Runs a fuel pump dock for tank-truck missions, and removes itself unless the base product is
 * Tankwagen. Each mission keeps one randomly chosen pump marker and sets the volume for this stop.
 * A coroutine shows the detail objects only near the actor. ConnectHose and DisconnectHose each
 * start a coroutine that locks the camera, focuses the driver on a connector from
 * GetConnectorPosition, opens or closes the pump box cover, and attaches or puts down the hose of
 * the Mechanics_Pump given to ConnectHose.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Game World/Dock Fluid")]
public class Dock_Fluid : Dock {
	/// <summary>
	/// Amount to load at this stop: the mission entry's GoodVolume on a pickup, otherwise 0, set
	/// again on every EnableForMission call.
	/// </summary>
	public float volume;
	public bool completed;
	public GameObject baseContainer;

	public GameObject detailsContainer;
	public static readonly string openSoundID = "pump_open";
	public static readonly string closeSoundID = "pump_close";
	bool _showDetails;
	public bool showDetails{
		get{return _showDetails;}
		set{
			if(_showDetails != value){
				_showDetails = value;

				if(detailsContainer != null){
					detailsContainer.SetActiveRecursively(_showDetails);
				}
			}
		}
	}
	bool _showInterior = true;
	/// <summary>
	/// Starts true; each change activates or deactivates every object in boxInterior.
	/// </summary>
	public bool showInterior{
		get{return _showInterior;}
		set{
			if(_showInterior != value){
				_showInterior = value;

				GameObject go;
				foreach(var interior in boxInterior){
					go = interior;
					go.active = _showInterior;
				}
			}
		}
	}
	ActionMark_TankDock _marker;
	[HideInInspector]
	public ActionMark_DockPump _pump;
	ActionMark_DockPump[] _pumps;
	[HideInInspector]
	public Vector3 ActionPosition;

	public bool hasPumpbox;
	public Transform boxCover;
	public Vector3 boxCoverOpen;
	Vector3 boxCoverOriginal;
	public GameObject[] boxInterior;

	void Awake(){
		type = DockType.Pump;
	}
	
	public override void Initialize (){
		if(BuildManager.BaseProduct != Product.Tankwagen){
			DestroyImmediate(gameObject);
			return;
		}
		
		base.Initialize ();
		
		if (info == null) {return;}

		if (!Mission.Active && Mission.CurrentDockPath == PathID) {
			_showDetails = false;
			gameObject.SetActiveRecursively (false);
			
			if(type == DockType.Depot || type == DockType.Discount){
				showDetails = true;
			}
			isEnabledForMission = false;
		}
	}
	public override void SetActionMarkMode(){
		if(_marker == null){
			_marker = GetComponentInChildren<ActionMark_TankDock>();
		}
		if(_marker == null){
			Debug.LogError("Dock_Fluid.SetMarkerMode() marker not found: "+PathID);
			return;
		}
		_marker.SetMode();
	}
	// Use this for initialization
	void Start () {
		// The true argument includes inactive pump markers; the int Random.Range excludes its
		// upper bound.
		_pumps = GetComponentsInChildren<ActionMark_DockPump>(true);
		_pump = _pumps[Random.Range(0, _pumps.Length)];
		if(hasPumpbox){
			boxCoverOriginal = boxCover.localEulerAngles;
		}
	}
	public override void EnableForMission(){
		// Already enabled: only the volume, completed flag and marker mode are refreshed.
		if(isEnabledForMission){
			if(Mission.ItemsByPathID[PathID].Active.isPickup){
				volume = Mission.ItemsByPathID[PathID].Active.Entry.GoodVolume;
			}else{
				volume = 0;
			}
			completed = false;
			
			SetActionMarkMode();
			return;
		}
		
		Debug.LogWarning("CargoDock.EnableForMission() setup part of mission "+PathID);
		
		gameObject.SetActiveRecursively (true);
		isEnabledForMission = true;
		_marker = GetComponentInChildren<ActionMark_TankDock>();
		_pumps = GetComponentsInChildren<ActionMark_DockPump>(true);
		_pump = _pumps[Random.Range(0, _pumps.Length)];
		// Keeps the chosen pump and destroys the other pump markers, so later searches find only
		// that one.
		for(int i = 0; i < _pumps.Length; i++){
			if(_pumps[i] == _pump){
				continue;
			}
			DestroyImmediate(_pumps[i].gameObject);
		}
		if(_pump){
			ActionPosition = _pump.transform.position;
		}else{
			Debug.LogError("Dock_Fluid.EnableForMission() no _pump marker in dock");
		}
		
		if(Mission.ItemsByPathID[PathID].Active.isPickup){
			volume = Mission.ItemsByPathID[PathID].Active.Entry.GoodVolume;
		}else{
			volume = 0;
		}
		completed = false;
		
		SetActionMarkMode();
		// Clearing the backing field first makes the setter below see a change and activate
		// detailsContainer.
		_showDetails = false;
		// Shown here, then _DetailUpdate keeps it true only while the actor is less than 100 units
		// away.
		showDetails = true;
		StartCoroutine(_DetailUpdate());
	}
	
	public override void DisableForMission(){
		Debug.Log("CargoDock.DisableForMission()");
		
		StopAllCoroutines();
		isEnabledForMission = false;

		// After the whole object is deactivated, the setter sees a change and reactivates
		// detailsContainer for these dock types.
		_showDetails = false;
		
		gameObject.SetActiveRecursively (false);
		if(type == DockType.Depot || type == DockType.Discount || type == DockType.Pump){
			showDetails = true;
		}
		if(baseContainer){
			baseContainer.SetActiveRecursively(true);
		}
		isHoseConnected = false;
	}
	public IEnumerator _DetailUpdate(){
		while(StateMachine.GameRunning){
			_position = transform.position;
			
			while(StateMachine.GamePaused){
				yield return null;
			}
			_distance = Vector3.Distance(Actor.Position_2D, _position);
			// Details show only within 100 units, e.g. a distance of 99.5 shows them and 100 hides
			// them.
			showDetails = _distance < 100;
			
			yield return null;
		}
	}

	[HideInInspector]
	public bool isHoseConnected;
	/// <summary>
	/// Set by ConnectHose and read by both hose coroutines; DisconnectHose's parameter of the same
	/// name does not replace it.
	/// </summary>
	Mechanics_Pump pump;
	
	public void ConnectHose(Mechanics_Pump p){
		pump = p;
		Debug.LogWarning("ConnectHose()");
		
		isHoseConnected = true;
		if(pump){
			pump.hoseTaken = false;
		}
		
		StartCoroutine(_ConnectHose());
	}
	Transform activeConnector;
	IEnumerator _ConnectHose(){
		CameraControl.setLocked = true;
		CameraControl.Unparent();
		
		// GetConnectorPosition is evaluated first and assigns activeConnector, so the yaw argument
		// reads a set connector.
		yield return StartCoroutine(Actor.Driver.Animation_FocusPosition(GetConnectorPosition(), activeConnector.eulerAngles.y));
		
		if(hasPumpbox){
			yield return StartCoroutine(Open());
		} else {
			yield return new WaitForSeconds(0.5f);
		}
		
		// Waits half of the value SetCarryMode returns when starting the tank_connect animation,
		// then attaches the hose to the chosen connector.
		yield return new WaitForSeconds(Actor.Driver.SetCarryMode(Carrying.nothing, "tank_connect", 1) * 0.5f);
		
		//Hose.Connect
		if(pump){
			pump.hoseHi.Connect(activeConnector);
		}
		
		CameraControl.Reparent();
		CameraControl.setLocked = false;
		
	}
	
	public void DisconnectHose(Mechanics_Pump pump){
		Debug.LogWarning("DisconnectHose()");
		
		isHoseConnected = false;
		if(pump){
			pump.hoseTaken = true;
			pump.hoseConnected = false;
		}
		
		StartCoroutine(_DisconnectHose());
	}
	IEnumerator _DisconnectHose(){
		CameraControl.setLocked = true;
		CameraControl.Unparent();
		
		yield return StartCoroutine(Actor.Driver.Animation_FocusPosition(GetConnectorPosition(), activeConnector.eulerAngles.y));
		
		// Same animation with -1 as its last argument; the hose is put down after half the
		// returned time.
		yield return new WaitForSeconds(Actor.Driver.SetCarryMode(Carrying.nothing, "tank_connect", -1) * 0.5f);
		if(pump){
			pump.hoseHi.PutDownHose();
		}
		activeConnector = null;
		
		yield return new WaitForSeconds(0.5f);
		
		if(hasPumpbox){
			yield return StartCoroutine(Close());
		}
		
		CameraControl.Reparent();
		CameraControl.setLocked = false;
		
	}
	public Vector3 GetConnectorPosition(){
		// The driver stands 0.3 units behind the connector along its forward axis: a connector at
		// (0,0,5) facing +z gives (0,0,4.7).
		float backoffForward = 0.3f;
		if(activeConnector == null){
			activeConnector = _pump.connectors[Random.Range(0, _pump.connectors.Length)];
		}
		return activeConnector.position + activeConnector.forward * -backoffForward;
	}
	
	IEnumerator Open(){
		if(isOpen){
			yield break;
		}
		isWorking = true;
		showInterior = true;
		
		if(openSoundID != ""){
			SoundManager.Interface(openSoundID, 2);

		}
		time = 0;
		// time grows by frame time, so the cover swings over about one second; the lines after the
		// loop set the exact end rotation.
		while(time < 1){
			time += Time.deltaTime;
			boxCover.localEulerAngles = MathS.Vector3Lerp(boxCoverOriginal, boxCoverOpen, time);
			yield return null;
		}
		time = 1;
		boxCover.localEulerAngles = MathS.Vector3Lerp(boxCoverOriginal, boxCoverOpen, 1);
		
		isOpen = true;
		isWorking = false;
	}
	IEnumerator Close(){
		if(!isOpen){
			yield break;
		}
		isWorking = true;
		
		time = 0;
		while(time < 1){
			time += Time.deltaTime;
			boxCover.localEulerAngles = MathS.Vector3Lerp(boxCoverOpen, boxCoverOriginal, time);
			yield return null;
		}
		time = 0;
		boxCover.localEulerAngles = MathS.Vector3Lerp(boxCoverOpen, boxCoverOriginal, 1);
		
		// The interior is hidden only once the cover is shut, then the close sound plays and
		// isOpen stays true for another 0.2 seconds.
		showInterior = false;
		
		if(closeSoundID != ""){
			SoundManager.Interface(closeSoundID);

		}
		
		yield return new WaitForSeconds(0.2f);
		
		isOpen = false;
		isWorking = false;
	}
	
	float time;
	public bool isOpen;
	public bool isWorking;

	float _distance;
}
