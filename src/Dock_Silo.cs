/*
 * Runs a silo dock for a mission. While enabled, it keeps the vehicle action marker placed under
 * the fallpipe and eases the fallpipe and optional pipe system between rest and extended poses. It
 * also toggles a details container by the player's distance. EnableForMission captures the marker
 * and pipe reference poses on first use, sets the start volume, spawns a hidden drop object at the
 * fallpipe and starts the detail, mechanics and vehicle-offset coroutines. DisableForMission stops
 * them and destroys the drop. Update relies on the marker state that EnableForMission sets.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Game World/Dock Grain")]
public class Dock_Silo : Dock
{
	[HideInInspector]
	public float		volume					= 0.0f;
	[HideInInspector]
	public bool			completed				= false;
	
	// fallpipe
	private Vector3		originalPos				= new Vector3(0, 0, 0);
	private Vector3		originalRot				= new Vector3(0, 0, 0);
	
	public Transform	fallpipe				= null;
	public bool			extendFallpipe			= false;
	[HideInInspector]
	public bool			isFallpipeExtended		= false;
	public float		fallpipeExtentsion		= 0;
	
	private Vector3		fallpipeOrigin			= new Vector3(0, 0, 0);
	/// <summary>
	/// Blend factor between 0 (rest) and 1 (extended) for the fallpipe, eased each frame by
	/// _MechanicsUpdate.
	/// </summary>
	private float		fallpipeTimer			= 0;
	
	// pipesystem
	public bool			extendPipeSystem		= false;
	[HideInInspector]
	public	bool		isPipesystemExtended	= false;
	public	Transform	basePipeSystem			= null;
	/// <summary>
	/// Local Euler angles the pipe system turns to when fully extended; its rest angles are read on
	/// first enable.
	/// </summary>
	public	Vector3		basePipeSystemOpen		= new Vector3(0,0,0);
	
	private Vector3		basePipeSystemOrigin	= new Vector3(0,0,0);
	private float		pipesystemTimer			= 0;
	
	public bool			hasPipesystem { get {return basePipeSystem != null;}}
	
	// details container
	public GameObject	baseContainer			= null;
	public GameObject	detailsContainer		= null;
	
	private bool		_showDetails			= false;
	/// <summary>
	/// Only a change of value reaches the container, so code that must force a refresh clears
	/// _showDetails first.
	/// </summary>
	public bool			showDetails { get {return _showDetails;}
		set {if(_showDetails != value)
				{_showDetails = value;
				if(detailsContainer != null)
				{detailsContainer.SetActiveRecursively(_showDetails);}
		}}}
	
	
	// marker
	private ActionMark_SiloDock 	_marker						= null;
	private Transform				_markerT					= null;
	[HideInInspector]
	public Vector3					ActionPosition				= Vector3.zero;
	
	// drop
	[HideInInspector]
	public GameObject			drop						= null;

	
	// mission stuff
	private Vector3			markerPosition					= new Vector3(0,0,0);
	private Vector3			markerRotation					= new Vector3(0,0,0);
	/// <summary>
	/// Marker anchor in this dock's local space: under the fallpipe, at the marker's original
	/// height.
	/// </summary>
	private	Vector3			centerPosition					= new Vector3(0,0,0);
	
	/// <summary>
	/// Distance along the marker's forward axis from centerPosition; made non-positive from the
	/// vehicle's hatch offset.
	/// </summary>
	public	float			markerOffset					= 0;
	
	public	bool			debug							= false;
	
	private float			_distance						= 0;
	
	
				
	string soundOpen			= "";
	string soundClose			= "";
	
	
	void Awake()
		{
		type	= DockType.Silo;
		}
	
	void Start()
		{
		// this is only useful to test the pipes in editor
		if(debug)
			{
			StartCoroutine(_MechanicsUpdate());
			}
		
		}
	
	public override	void	Initialize()
		{
		// Outside this base product the dock is removed at once and nothing else runs.
		if(BuildManager.BaseProduct != Product.Tankwagen)
			{
			DestroyImmediate(gameObject);
			return;
			}
		
		base.Initialize();
		if(info == null)
			{return;}
		
		// The dock on the current path stays hidden until a mission enables it.
		if (!Mission.Active && Mission.CurrentDockPath == PathID)
			{
			_showDetails	= false;
			gameObject.SetActiveRecursively(false);
			if(type == DockType.Depot || type == DockType.Discount)
				{showDetails	= true;} // activation order...	
			
			isEnabledForMission = false;
			}
		}
	
	public override	void	SetActionMarkMode()
		{
		if(_marker == null)
			{_marker = GetComponentInChildren<ActionMark_SiloDock>();}
		
		if(_marker == null)
			{
			Debug.LogError("Dock_Silo.SetMarkerMode() marker not found: " + PathID);
			return;
			}
		
		_marker.SetMode();
		}
	
	
	public override		void	EnableForMission()
		{
		if(isEnabledForMission)
			{return;}
		
		// read fallpipe.localPosition here instead of at initialization
		if(_marker == null)
			{fallpipeOrigin = fallpipe.localPosition;}
		
		Debug.LogWarning("Dock_Silo.EnableForMission() setup part of mission " + PathID);
		
		gameObject.SetActiveRecursively(true);
		isEnabledForMission = true;
		completed			= false;
		
		// Reference poses are captured only on the first enable; later enables reuse them.
		if(_marker == null)
			{
			_marker 			= GetComponentInChildren<ActionMark_SiloDock>();
			_markerT 			= _marker.transform;
			markerPosition 		= _marker.transform.position;
			markerRotation 		= _marker.transform.eulerAngles;
			
			// save reference				
			if(hasPipesystem)
				{
				// The pipe system is turned to 180 degrees about the vertical while the fallpipe
				// centre is measured, then put back to its rest angles.
				basePipeSystemOrigin				= basePipeSystem.localEulerAngles;
				basePipeSystem.transform.localEulerAngles	= Vector3.up * 180;				
				}
			
			originalPos 		= transform.position;
			originalRot			= transform.eulerAngles;						
			centerPosition 		= transform.InverseTransformPoint(fallpipe.position);
			centerPosition.y 	= markerPosition.y; // set height from original marker
				
			if(hasPipesystem)
				{basePipeSystem.localEulerAngles 		= basePipeSystemOrigin;}
			}
		
		
		
		
		// overload sounds
		if(type == DockType.Depot)
			{
			soundClose		= "dock_close";
			soundOpen		= "dock_open";
			}
		else if(type == DockType.Discount)
			{
			soundClose		= "discount_gate_close";
			soundOpen		= "discount_gate_open";
			}
		
		if(Mission.ItemsByPathID[PathID].Active.isPickup)
			{volume 			= Mission.ItemsByPathID[PathID].Active.Entry.GoodVolume;}
		else
			{volume 			= 0;} // dock starts full
		
		
		// The drop is created at the fallpipe, reparented to the dock and hidden; _MechanicsUpdate
		// keeps it 0.5 below the pipe.
		drop						= RuntimeUtil.InstantiateGameObject(Mission.PrimaryEntry.Good.RandomItemObject, fallpipe);
		drop.transform.parent		= transform;
		drop.active					= false;
		
		
		// Clearing the backing field first makes the setter see a change and activate the details
		// container.
		_showDetails				= false;
		showDetails					= true;
		
		SetActionMarkMode();
		StartCoroutine(_DetailUpdate());
		StartCoroutine(_MechanicsUpdate());		
		StartCoroutine (EnableForMission_SetVehicleOffset());
		
		}
	
	
	/// <summary>
	/// Waits for an active truck, then reads the hatch offset from the truck, or from its attached
	/// tow when the tow is the target. The sign is forced negative, so 2.5 or -2.5 both give -2.5.
	/// </summary>
	private IEnumerator EnableForMission_SetVehicleOffset()
		{
		while(Mission.ActiveTruck == null)
			{yield return null;}
		
		float	hatchpos;
		
		if(!Mission.TowIsTarget)
			{
			hatchpos = Mission.ActiveTruck.GetHatchOffset(_marker.isBackwards);
			}
		else
			{
			hatchpos = Mission.ActiveTruck.attachedTow.GetHatchOffset(_marker.isBackwards);
			}
		
		markerOffset = -Mathf.Abs(hatchpos);
		
		}
	
	
	
	public override		void	DisableForMission()
		{
		Debug.Log("CargoDock.DisableForMission()");
		
		// stop coroutines (pipesystem)
		StopAllCoroutines();
		
		// disable
		isEnabledForMission 		= false;
		// Cleared so the setter below sees a change and reactivates the details after the whole
		// object was switched off.
		_showDetails				= false;
		
		// disable all
		gameObject.SetActiveRecursively(false);
		
		// enable details
		if(type == DockType.Depot || type == DockType.Discount || type == DockType.Pump)
			{showDetails	= true;}
		
		// enable base container
		if(baseContainer)
			{baseContainer.SetActiveRecursively(true);}
		
		
		// destroy dummy
		if(drop)
			{
			DestroyImmediate(drop);
			}
		}
	
			
	/// <summary>
	/// Caches the dock position once and waits for the game to run. Then, on each unpaused frame,
	/// it shows the details only while the player is more than 100 units away, ending when the game
	/// stops running.
	/// </summary>
	public	IEnumerator		_DetailUpdate()
		{
		_position		= transform.position;
		
		// wait until game running
		while(!StateMachine.GameRunning)
			yield return null;
		
		while(StateMachine.GameRunning)
			{
			// wait until game unpaused
			while(StateMachine.GamePaused)
				yield return null;
			
			// calc 2d dist to player
			_distance		= Vector3.Distance(Actor.Position_2D, _position);
			
			// disable details depending on range
			showDetails		= _distance > 100;
			
			yield return null;
			}
		}
	
	private Vector3 temp	= Vector3.zero;
	private float	tempY	= 0.0f;
	
	/// <summary>
	/// Moves the marker from centerPosition by markerOffset along its local forward, then restores
	/// its world height; with markerOffset -2 it sits 2 units behind the centre. The result goes to
	/// info.markerPosition.
	/// </summary>
	private	void	Update()
		{
		if(!isEnabledForMission)
			{return;}
		
		tempY							= _markerT.position.y;
		_markerT.localPosition			= centerPosition + (_markerT.localRotation * Vector3.forward * markerOffset);
		temp							= _markerT.position;
		temp.y							= tempY;
		_markerT.position				= temp;
		
		
		info.markerPosition 			= _markerT.position;
		}
	
	
	
	
	/// <summary>
	/// Loops each frame while debugging or enabled, easing each timer toward 1 when its extend flag
	/// is set and toward 0 otherwise, at twice the frame time. The extended flags turn true above
	/// 0.975, so they switch without the timer reaching exactly 1.
	/// </summary>
	public IEnumerator	_MechanicsUpdate()
		{
		while(debug || isEnabledForMission)
			{
			// fallpipe
			fallpipeTimer			= MathS.Lerp(fallpipeTimer, !extendFallpipe ? 0 : 1, Time.deltaTime * 2);
			isFallpipeExtended		= fallpipeTimer > 0.975f;
			
			// At timer 1 the fallpipe sits fallpipeExtentsion below its origin.
			fallpipe.localPosition	= MathS.Vector3Lerp(fallpipeOrigin, fallpipeOrigin + (Vector3.down * fallpipeExtentsion), fallpipeTimer);			
			drop.transform.position	= fallpipe.position + Vector3.down * 0.5f;
			
			
			// pipe system
			if(hasPipesystem)
				{
				pipesystemTimer				= MathS.Lerp(pipesystemTimer, !extendPipeSystem ? 0 : 1, Time.deltaTime * 2);
				isPipesystemExtended		= pipesystemTimer > 0.975f;
				
				basePipeSystem.localEulerAngles	= MathS.Vector3Lerp(basePipeSystemOrigin, basePipeSystemOpen, pipesystemTimer);
				}
			
			yield return null;
			}
		
		}
	
	
	}
