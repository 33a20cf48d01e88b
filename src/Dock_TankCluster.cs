/*
 * Drives a tank dock that serves a mission in a series of stations. Each Dock_TankCluster_Instance
 * snapshots the world poses of the vehicle and pump markers plus the marker direction.
 * EnableForMission splits the good content evenly over the stations, SetInstance moves the markers
 * to the current one, and Next advances until completed is set. ConnectHose and DisconnectHose run
 * camera-locked coroutines that focus the driver on the connector and play the connect animation.
 * They also open or close the box cover around hooking up or putting down the pump's hose.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable()]
public class Dock_TankCluster_Instance
	{
	public	Vector3		posVehicleMarker;
	public	Vector3		rotVehicleMarker;
	
	public	Vector3		posPumpMarker;
	public	Vector3		rotPumpMarker;
	
	public	bool		vehicleMarkerBackwards;
	
	/// <summary>
	/// Copies world positions and Euler angles at construction, so later moves of the source
	/// transforms leave the instance unchanged.
	/// </summary>
	public Dock_TankCluster_Instance(Transform pVehicle, Transform pPump, ActionMark_TankDock marker)
		{
		posVehicleMarker			= pVehicle.position;
		rotVehicleMarker			= pVehicle.eulerAngles;
		
		posPumpMarker				= pPump.position;
		rotPumpMarker				= pPump.eulerAngles;
		
		vehicleMarkerBackwards		= marker.isBackwards;
		}
	}

[AddComponentMenu("Game World/Dock Tank Cluster")]
public class Dock_TankCluster : Dock
	{
	public	Transform	vehicleMarker				= null;
	public	Transform	pumpMarker					= null;

	public	Transform	boxCover					= null;
	public	Vector3		boxCoverOpen				= new Vector3(25, 0, 0);	
	private Vector3		boxCoverOriginal			= new Vector3(0, 0, 0);
	
	public	Transform	boxConnector				= null;
	
	private MeshFilter			_markerFilter		= null;
	private ActionMark_TankDock	_marker				= null;
	
	
	/// <summary>
	/// Station poses, visited in array order; current indexes into it.
	/// </summary>
	public	Dock_TankCluster_Instance[]	instances	= null;
	
	public 	float		volume						= 0.0f;
	public 	bool		completed					= false;
	public	int			current						= 0;
	public	int			count						= 0;
	
	[HideInInspector]
	public	bool		isHoseConnected				= false;
	
	private Mechanics_Pump	pump					= null;
	
	public	bool		isOpen						= false;
	public	bool		isWorking					= false;
	
	void Awake()
		{
		SetType();
		}
	
	public override void SetType()
		{
		type = DockType.TankCluster;
		}

	private float time			= 0.0f;
	
	public static readonly string openSoundID = "pump_open";
	public static readonly string closeSoundID = "pump_close";
	
	public override	void	Initialize()
		{
		if(BuildManager.BaseProduct != Product.Tankwagen)
			{
			DestroyImmediate(gameObject);
			return;
			}
		
		base.Initialize();
		if(gameObject == null)
			{return;}
		
		// The cover's rest angles are read here; Open and Close blend between them and
		// boxCoverOpen.
		boxCoverOriginal = boxCover.localEulerAngles;
		
		if (!Mission.Active && Mission.CurrentDockPath == PathID)
			{
			gameObject.SetActiveRecursively(false);
			isEnabledForMission		= false;
			}
		}
	
	public override		void	EnableForMission()
		{
		if(isEnabledForMission)
			{return;}
		
		_marker = vehicleMarker.GetComponent<ActionMark_TankDock>();
		_markerFilter = _marker.GetComponent<MeshFilter>();
		
		Debug.LogWarning("CargoDock.EnableForMission() setup part of mission " + PathID);
		
		gameObject.SetActiveRecursively(true);
		isEnabledForMission		= true;
		
		count					= instances.Length;
		
		// Each station gets an equal share: content 9000 over 3 instances gives 3000 per station.
		volume					= Mission.PrimaryEntry.GoodContent / count;
		current					= 0;

		
		SetInstance();
		}
	
	public override		void	DisableForMission()
		{
		Debug.Log("CargoDock.DisableForMission()");
		
		StopAllCoroutines();
		
		// disable
		isEnabledForMission		= false;	
		gameObject.SetActiveRecursively(false);
		}
	
	public	void	Next()
		{
		Debug.LogWarning("Dock_Cluster.Next()");
		
		current++;
		
		// Past the last station the cluster is marked completed and the markers stay at the last
		// station.
		if(current >= count)
			{
			Complete();
			return;
			}
		volume						= Mission.PrimaryEntry.GoodContent / count;
		SetInstance();
		}
	
	private	void	Complete()
		{
		Debug.LogWarning("Dock_Cluster.Complete()");		
		completed					= true;
		}
	
	/// <summary>
	/// Places both markers at the current station and picks the vehicle check and marker mesh for a
	/// forward or backward approach. It then pushes the marker to the dock info and both UI
	/// markers; current must index into instances.
	/// </summary>
	public void		SetInstance()
		{
		Debug.LogWarning("Dock_Cluster.SetInstance()");	
		
		pumpMarker.position			= instances[current].posPumpMarker;
		pumpMarker.eulerAngles		= instances[current].rotPumpMarker;
		
		vehicleMarker.position		= instances[current].posVehicleMarker;
		vehicleMarker.eulerAngles	= instances[current].rotVehicleMarker;
		
		_marker.isBackwards			= instances[current].vehicleMarkerBackwards;
		
		if(_marker.isBackwards)
			{_marker.Check		= _marker.CheckVehicleBackward;}
		else
			{_marker.Check		= _marker.CheckVehicle;}
		
		_markerFilter.sharedMesh	= !_marker.isBackwards ? (Mesh)GameplayLibrary.AssetContainer.GetAsset("actionmark_forward") : (Mesh)GameplayLibrary.AssetContainer.GetAsset("actionmark_back");
		
		info.markerPosition			= vehicleMarker.position;
		info.markerRotation			= vehicleMarker.eulerAngles;
		
		
		Mission.CurrentItem.SetUIMarker(vehicleMarker.position);
		
		Mission.SetDockUIMarker(info.markerPosition);
		}
	
		
	
	/// <summary>
	/// Remembers the pump, marks the hose connected and clears the pump's hoseTaken before the
	/// animation starts.
	/// </summary>
	public	void	ConnectHose(Mechanics_Pump p)
		{
		pump					= p;
		
		Debug.LogWarning("ConnectHose()");
				
		isHoseConnected			= true;
		if(pump)
			{pump.hoseTaken		= false;}
		
		
		StartCoroutine(_ConnectHose());
		}
	
	
	/// <summary>
	/// Runs in order: lock and detach the camera, wait 0.25 s, focus the driver, open the cover,
	/// wait half the animation, attach the hose's hoseHi end, then restore the camera.
	/// </summary>
	private	IEnumerator		_ConnectHose()
		{
		CameraControl.setLocked	= true;
		CameraControl.Unparent();
		
		yield return new WaitForSeconds(0.25f);
		
		yield return StartCoroutine(Actor.Driver.Animation_FocusPosition(GetConnectorPosition(), boxConnector.eulerAngles.y));
		
		yield return StartCoroutine(Open());
		
		yield return new WaitForSeconds(
			Actor.Driver.SetCarryMode(Carrying.nothing, "tank_connect", 1) * 0.5f);
		
		if(pump)
			{pump.hoseHi.Connect(boxConnector);}
	
		CameraControl.Reparent();
		CameraControl.setLocked	= false;
		
		yield break;
		}

	
	
	public	void	DisconnectHose(Mechanics_Pump pump)
		{
		Debug.LogWarning("DisconnectHose()");
		isHoseConnected			= false;
		if(pump)
			{
			pump.hoseTaken		= true;
			pump.hoseConnected	= false;
			}
		
		StartCoroutine(_DisconnectHose());
		}
	
	/// <summary>
	/// Mirrors _ConnectHose without the first wait: the animation runs with -1, the hose is put
	/// down and the cover closes before the camera is released.
	/// </summary>
	private	IEnumerator		_DisconnectHose()
		{
		CameraControl.setLocked	= true;
		CameraControl.Unparent();
		
		yield return StartCoroutine(Actor.Driver.Animation_FocusPosition(GetConnectorPosition(), boxConnector.eulerAngles.y));
		
		yield return new WaitForSeconds(
			Actor.Driver.SetCarryMode(Carrying.nothing, "tank_connect", -1) * 0.5f);

		if(pump)
			{pump.hoseHi.PutDownHose();}
		
		yield return StartCoroutine(Close());
		
		CameraControl.Reparent();
		CameraControl.setLocked	= false;
		yield break;
		}
	
	
	/// <summary>
	/// Point 0.3 units behind the connector along its forward axis, where the driver is focused.
	/// </summary>
	public Vector3	GetConnectorPosition()
		{
		float frontOffset		= 0.3f;
		Vector3 posOffset 		= boxConnector.forward * -frontOffset;
		
		return (boxConnector.position + posOffset);
		}
	
	
	/// <summary>
	/// Blends the cover from rest to open over about one second and does nothing if already open.
	/// The sound plays first, and isWorking stays set throughout.
	/// </summary>
	private IEnumerator Open()
		{
		if(isOpen)
			yield break;

		isWorking = true;

		if(openSoundID != "")
			SoundManager.Interface(openSoundID, 2f);
		time = 0f;
		while(time < 1f)
			{
			time += Time.deltaTime;
			Debug.Log(time);
			boxCover.localEulerAngles = MathS.Vector3Lerp(boxCoverOriginal, boxCoverOpen, time);
			yield return null;
			}
		// sanitary clamping to 1
		time					= 1;
		boxCover.localEulerAngles = MathS.Vector3Lerp(boxCoverOriginal, boxCoverOpen, 1);
		
		isOpen					= true;
		isWorking				= false;
		yield break;
		}
	
	private	IEnumerator	Close()
		{
		if(!isOpen)
			yield break;

		isWorking = true;
		time = 1f;
		while(time > 0f)
			{
			time -= Time.deltaTime;
			Debug.Log(time);
			boxCover.localEulerAngles = MathS.Vector3Lerp(boxCoverOriginal, boxCoverOpen, time);
			yield return null;
			}
		// sanitary clamping to 0
		time					= 0;
		// Blending fully from open to original leaves the cover exactly at its rest angles.
		boxCover.localEulerAngles = MathS.Vector3Lerp(boxCoverOpen, boxCoverOriginal, 1);

		// Unlike Open, the sound plays after the motion, then a 0.2 s pause precedes clearing the
		// flags.
		if(closeSoundID != "")
			SoundManager.Interface(closeSoundID);
		yield return new WaitForSeconds(0.2f);
		
		isOpen					= false;
		isWorking				= false;
		yield break;
		}
	
	}
