/*
 * Interactive world markers: each mark polls a condition every frame in a coroutine and turns
 * itself on or off. Initialize caches components, starts UpdateMe, and must run before SetMode,
 * OnEnable or Restart do anything useful. UpdateMe drives the IsActivated property, and that
 * property calls Activate or Deactivate only when the value changes. ActiveMark and ActiveUI are
 * static and shared by every mark, so turning one mark on turns off whichever mark was active
 * before. Subclasses pick a condition, a range and a game mode in Start, and override Draw to
 * handle the chosen menu entry.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public partial class ActionMark : MonoBehaviour
{
	public delegate bool EventCondition ( ) ;
	
	
	/// <summary>
	/// Shared materials for all marks; Initialize falls back to the marker pair when a subclass has
	/// left matOn or matOff unset.
	/// </summary>
	public static Material	mat_Marker_off ;
	public static Material	mat_Marker_on ;	
	
	public static Material	mat_Action_off ;
	public static Material	mat_Action_on ;
	
	public static Material	mat_Tool_off ;
	public static Material	mat_Tool_on ;
	
	/// <summary>
	/// Holds the Draw delegate of the mark whose screen was last opened; Deactivate clears it only
	/// when it still points at that mark's own Draw.
	/// </summary>
	public static ActionManager.UIWindow ActiveUI;
	/// <summary>
	/// Condition polled by UpdateMe; when it is null, matching the game mode alone activates the
	/// mark.
	/// </summary>
	public EventCondition	Check ;
	public EventCondition	SecondaryCheck ;
	public bool				Override ;
	
	[HideInInspector]
	public bool				markedAsBackwards	=	false;
	
	
	[HideInInspector]
	public bool				isVehicleMark		=	false;
	
	[HideInInspector]
	public bool				isInTowMode			=	false;
	
	/// <summary>
	/// Saved by SetMode when tow mode swaps Check for SecondaryCheck, and put back when normal mode
	/// returns.
	/// </summary>
	EventCondition			OriginalCheck;
	
	public GameMode			TargetGameMode		=	GameMode.none ;
	
	// Instance
	public static ActionMark ActiveMark ;
	
	/// <summary>
	/// Backing field; Deactivate writes it directly, so a mark turned off by another mark's
	/// Activate can be activated again by its own next poll.
	/// </summary>
	bool					_IsActivated 		=	false ;
	bool					IsInitialized		=	false ;
	
	protected MeshRenderer _renderer 	;
	protected Transform		_transform 	;
	protected GameObject	_gameObject	;
	private MeshFilter		_filter	;
	protected Vector3		originalPosition	;
	protected Vector3		originalRotation	;
	
	protected Material		matOn	;
	protected Material		matOff	;
	
	/// <summary>
	/// disableAutoPopup stops Activate from opening the action screen; secondPriority makes
	/// UpdateMe skip polling while a different mark is active.
	/// </summary>
	protected bool			disableAutoPopup	=	false;
	protected bool			secondPriority		=	false;
	
	/// <summary>
	/// Only vehicle marks react. It reads the cached filter, transform and original pose, so it has
	/// to run after Initialize.
	/// </summary>
	public void SetMode ()
	{
		if ( isVehicleMark == false )
			return ;
		
		Debug.LogWarning ("ActionMark.SetMode() Mission.TowIsTarget=" + Mission.TowIsTarget );
		if ( Mission.TowIsTarget == true )
		{
			//TOW mode
			if ( isInTowMode == false )
			{
				// Both swaps are guarded by isInTowMode, so repeated calls cannot overwrite
				// OriginalCheck with SecondaryCheck.
				OriginalCheck		=	Check ;
				Check				=	SecondaryCheck ;
				
				//Switch Mesh (keep default mesh in backward mode)
				if ( markedAsBackwards == false )
					_filter.sharedMesh	=	GameplayLibrary.AssetContainer.GetAsset("actionmark_back") as Mesh ;
				
				isInTowMode			=	true ;
			}
		}
		else
		{
			//NORMAL mode
			if ( isInTowMode == true )
			{
				//Reset
				Check				=	OriginalCheck ;

				//Restore Normal Mesh
				if ( markedAsBackwards == false )
				{
					//Switch Mesh (keep default mesh in backward mode)
					_filter.sharedMesh	=	GameplayLibrary.AssetContainer.GetAsset("actionmark_forward") as Mesh ;
					//Switch Position;
					_transform.position		=	originalPosition ;
					// Puts back the pose recorded by Initialize, which undoes any move made by
					// CheckVehicleBackwardDock.
					_transform.eulerAngles	=	originalRotation ;
				}

				//Turn OFF
				isInTowMode			=	false ;
			}	
		}
	}

	/// <summary>
	/// Scratch values that every check overwrites; they hold only the result of the last
	/// evaluation.
	/// </summary>
	float angle 		=	0 ;
	float distance 		=	0 ;
	Vector3 tmpPos		=	Vector3.zero ;

	#region Condition 
	
	public float Range = 1;

	/// <summary>
	/// Shared by every mark; it scales the truck hatch offset used by CheckVehicleBackwardDock.
	/// </summary>
	public static float DockOffsetFactor=1.25f;

	public bool CheckPlayer ()
	{
		return Distance2D ( Actor.Position , _transform.position ) < Range ;
	}
	
	public bool CheckCollector()
	{
		return Distance2D ( Actor.Position , _transform.position ) < Range ;
	}
		
	public bool CheckCollector_Item()
	{
		if ( ActorCollector.CarriesGarbageItem == false )
			return false ;
		
		// Brings the item to the mark's height; Distance2D ignores height anyway, so only x and z
		// matter.
		tmpPos		=	ActorCollector.GarbageItemCarried.transform.position ;
		tmpPos.y	=	_transform.position.y ;
		
		distance	=	Distance2D ( tmpPos , _transform.position ) ;
		// The item's yaw must be within 10 degrees of the mark's yaw. For example, 355 against 3
		// gives a DeltaAngle of 8, which passes.
		angle		=	Mathf.DeltaAngle ( ActorCollector.GarbageItemCarried.transform.eulerAngles.y ,
						_transform.eulerAngles.y ) ;
		return ( distance < Range && Mathf.Abs ( angle ) < 10 )  ;
	}
	
	public bool CheckCollector_ItemWithoutAngle()
	{
		if ( ActorCollector.CarriesGarbageItem == false )
			return false ;
		
		tmpPos		=	ActorCollector.GarbageItemCarried.transform.position ;
		tmpPos.y	=	_transform.position.y ;
		
		distance	=	Distance2D ( tmpPos , _transform.position ) ;
		return ( distance < Range )  ;
	}
	
	public bool CheckCollector_ItemProjected()
	{
		// Tests a point half a unit ahead of the collector, in the direction it faces, instead of
		// its own position.
		tmpPos		=	ActorCollector._Position + Actor.Collector.myTransform.forward * .5f ;
		tmpPos.y	=	_transform.position.y ;
		distance	=	Distance2D ( tmpPos , _transform.position ) ;
		return ( distance < Range )  ;
	}
    public bool CheckCollector_ItemProjected_Near()
    {
        // Same as the projected check, but the test point is only a quarter unit ahead.
        tmpPos= ActorCollector._Position + Actor.Collector.myTransform.forward * .25f;
        tmpPos.y = _transform.position.y;
        distance = Distance2D(tmpPos, _transform.position);
        return (distance < Range);
    }
 
	public bool CheckVehicle()
	{
		if ( ActorPlayer.Vehicle == null )
			return false ;
		
		// Adding 180 means the vehicle must face against the mark. For example, mark yaw 165 gives
		// 345; a vehicle yaw of 350 has a DeltaAngle of 5 and passes.
		angle		=	Mathf.DeltaAngle ( ActorPlayer.Vehicle.transform.eulerAngles.y ,
						_transform.eulerAngles.y + 180) ;
		
		distance	=	Distance2D		( ActorPlayer.Vehicle.markerFront.position , _transform.position ) ;

		return  ( distance < Range && Mathf.Abs(angle) < 10 )  ;
	}
	
	public bool CheckVehicleBackward()
	{
		if ( ActorPlayer.Vehicle == null )
			return false ;
		
		angle		=	Mathf.DeltaAngle ( ActorPlayer.Vehicle.transform.eulerAngles.y ,
						_transform.eulerAngles.y ) ;
		
		
		distance	=	Distance2D		( ActorPlayer.Vehicle.markerBack.position , _transform.position ) ;		
		return  ( distance < Range && Mathf.Abs(angle) < 10 )  ;
	}

	public bool CheckVehicleBackwardDock()
	{
		if ( ActorPlayer.Vehicle == null )
			return false ;
		
		angle		=	Mathf.DeltaAngle ( ActorPlayer.Vehicle.transform.eulerAngles.y ,
						_transform.eulerAngles.y );
		
		// Side effect: each call moves the mark to its original position plus the rotated hatch
		// offset times 1.25, before the distance is measured.
		_transform.position = originalPosition + _transform.rotation * Truck.Truck_HatchOffset * DockOffsetFactor;
		distance	=	Distance2D		( ActorPlayer.Vehicle.markerBack.position , _transform.position ) ;		
		return  ( distance < Range && Mathf.Abs(angle) < 10 )  ;
	}
	
	public bool CheckTow()
	{
		if ( ActorPlayer.Truck == null || ActorPlayer.Truck.attachedTow == null )
			return false ;
		
		angle		=	Mathf.DeltaAngle ( ActorPlayer.Truck.attachedTow.transform.eulerAngles.y ,
						_transform.eulerAngles.y + 180) ;
		
		distance	=	Distance2D		( ActorPlayer.Truck.attachedTow.markerFront.position , _transform.position ) ;

		return  ( distance < Range && Mathf.Abs(angle) < 10 )  ;
	}
	
	public bool CheckTowBackward()
	{
		if ( ActorPlayer.Truck == null || ActorPlayer.Truck.attachedTow == null )
			return false ;
		
		angle		=	Mathf.DeltaAngle ( ActorPlayer.Truck.attachedTow.transform.eulerAngles.y ,
						_transform.eulerAngles.y ) ;
		
		
		distance	=	Distance2D		( ActorPlayer.Truck.attachedTow.markerBack.position , _transform.position ) ;		
		return  ( distance < Range && Mathf.Abs(angle) < 10 )  ;
	
	}

	#endregion
	#region Common functions	 

	/// <summary>
	/// Manhattan distance on the ground plane, ignoring y. For (0,0,0) and (3,9,4) it returns 3 + 4
	/// = 7, so Range is compared against this sum, not a straight-line distance.
	/// </summary>
	public static float Distance2D ( Vector3 v1 , Vector3 v2 )
	{
		return Mathf.Abs(v1.x-v2.x) + Mathf.Abs(v1.z-v2.z);
	}
	#endregion

	/// <summary>
	/// Started by Initialize, OnEnable and Restart. It waits for the game to run, then polls once
	/// per frame until the game stops.
	/// </summary>
	public IEnumerator UpdateMe ()
	{
		while ( StateMachine.GameRunning == false ) yield return null;
		
		while ( StateMachine.GameRunning == true )
		{	
			// On a mode mismatch the mark is switched off and hidden, then parked until the mode
			// matches again.
			if ( StateMachine.GameMode != TargetGameMode )
			{
				IsActivated	=	false ;
				_renderer.enabled	=	false ;
				
				while ( StateMachine.GameMode != TargetGameMode ) yield return null ;
				
				_renderer.enabled	=	true ;
			}
			
			if ( secondPriority == true )
			{
				// A second-priority mark keeps its current state and yields while any other mark
				// holds ActiveMark.
				if ( ActionMark.ActiveMark != null && ActionMark.ActiveMark != this )
				{
					yield return null ;
					continue ;
				}
			}
			
			if ( Check != null )
			{
				// The single | evaluates both sides, so Check still runs whenever the mode matches
				// even if Override is set; that includes any side effect such as moving the dock
				// mark.
				IsActivated	=	Override | ( 
								StateMachine.GameMode == TargetGameMode && Check() 
								);
			}
			else
			{
				IsActivated	=	Override | ( StateMachine.GameMode == TargetGameMode 
								);
			}
			
			yield return null ;
		}
	}
	
	
	#region Framework Activation
	
	/// <summary>
	/// The setter calls Activate or Deactivate only on a real change, so polling the same result
	/// every frame does nothing.
	/// </summary>
	public bool IsActivated 
	{
		get { return _IsActivated;}
		set 
		{ 
			if ( _IsActivated != value ) 
			{
				_IsActivated	=	value;
				
				if ( _IsActivated == true )
					Activate () ;
				else
					Deactivate () ;
			}
		}
	}
	
	private void OnEnable()
	{
		// A disabled component loses its coroutines, so the poll loop is restarted here. Enables
		// that happen before Initialize are ignored.
		if ( IsInitialized )
		{
			_gameObject.active	=	true ;
			_renderer.enabled	=	true ;
			
			StartCoroutine ( UpdateMe () ) ;
		}
	}
	
	private void OnDisable()
	{
		if ( IsInitialized )
		{
			StopAllCoroutines();
			
			_gameObject.active	=	false ;
			
			// Switching off an active mark here releases ActiveMark and hides its screen.
			if ( IsActivated == true )
				Deactivate () ;
		}	
	}
	
	#endregion
	#region Mark Activation
	
	// Activation Override
	public virtual void Activate ()
	{
		//Check already active Mark
		if ( ActiveMark != null && ActiveMark != this )
			ActiveMark.Deactivate ();
		
		// The earlier mark is deactivated first, so only one mark holds ActiveMark at a time.
		Debug.Log("Activate() "+this.name,this.gameObject);
		
		ActiveMark	=	this ;
		ActiveUI = Draw;
		
		//Auto popup	
		if ( disableAutoPopup == false )
		{
			ActionManager.ShowActionScreen ( Draw );
		}
		
		_renderer.sharedMaterial	=	matOn ;
	}
	
	public virtual void Deactivate ()
	{
		// Delegates compare equal when target and method match, so this clears ActiveUI only if it
		// belongs to this instance.
		if ( ActiveUI == new ActionManager.UIWindow ( Draw ) )
		{
			ActiveUI = null;
		}
		Debug.Log("Deactivate() "+this.name,this.gameObject);
		
		ActionManager.Hide ( Draw ) ;
		
		_renderer.sharedMaterial	=	matOff ;
		
		// Guarded so that deactivating a stale mark never clears another mark that is now active.
		if ( ActiveMark == this )
		{
			ActiveMark	=	null ;
		}

		_IsActivated	=	false ;
	}
	
	public virtual void Draw ()
	{
		
	}
	
	
	#endregion
	
	#region INIT
	
	public static int	SelectedEntry	=	0;
	private static Rect position;
	
	
	#endregion
	#region INIT_Common
	
	// Common Initialization to run in Start()
	public void Initialize ()
	{
		_IsActivated	=	false ;
		
		// Caches components and records the start pose that SetMode and CheckVehicleBackwardDock
		// rely on.
		_renderer		=	renderer as	MeshRenderer ;
		_transform		=	transform ;
		_gameObject		=	gameObject ;
		_filter			=	GetComponent <MeshFilter>();
		
		originalPosition=	_transform.position ;
		originalRotation=	_transform.eulerAngles ;
		

		
		// Subclasses that assign matOn or matOff before calling Initialize keep their own
		// materials.
		if ( matOff == null ) matOff	=	mat_Marker_off ;
		if ( matOn == null ) matOn	=	mat_Marker_on ;
		
		_renderer.sharedMaterial	=	matOff ;
		
		//Run Process
		StartCoroutine ( UpdateMe () ) ;
		// Set last, after the coroutine starts; OnEnable and OnDisable do nothing until this flag
		// is true.
		IsInitialized	=	true ;
	}
	
	/// <summary>
	/// Stops the poll loop, forces the mark off, makes it visible, and starts a fresh loop.
	/// </summary>
	public void Restart ()
	{
		StopAllCoroutines () ;
		IsActivated			=	false;
		_renderer.enabled	=	true ;
		StartCoroutine ( UpdateMe () ) ;	
	}
	#endregion
	
	/// <summary>
	/// SelectedEntry cycles through 0..count inclusive. With count 2, going from 2 wraps to 0.
	/// </summary>
	private static void		NextEntry ( int count )
	{
		SelectedEntry++;
		UIManager.PlaySoundInput ();
		
		if ( SelectedEntry > count )
		{
			SelectedEntry	=	0;
		}
	}
	private static void		NextEntry ( int count , ref bool[] state )
	{
		SelectedEntry++;
		UIManager.PlaySoundInput ();
		
		if ( SelectedEntry > count )
		{
			SelectedEntry	=	0;
		}
		
		//Skip locked ones
		if ( SelectedEntry > 0 && state [ count - SelectedEntry ] == false ) 
		{
			// Entries 1..count map to state[count - SelectedEntry]; entry 0 is never skipped, so
			// the recursion stops there. With count 2 and state {true,false}, 0 moves to 1,
			// state[1] is false, and it moves on to 2 (state[0] true).
			NextEntry ( count , ref state ) ;
		}
	}

	/// <summary>
	/// Moves backwards through 0..count; going below 0 wraps to count.
	/// </summary>
	private static void		PreviousEntry ( int count )
	{
		SelectedEntry--;
		UIManager.PlaySoundInput ();
		
		if ( SelectedEntry < 0 )
		{
			SelectedEntry	=	count ;
		}
	}
	private static void		PreviousEntry ( int count , ref bool[] state )
	{
		SelectedEntry--;
		UIManager.PlaySoundInput ();
		
		if ( SelectedEntry < 0 )
		{
			SelectedEntry	=	count ;
		}
		
		//Skip locked ones
		if ( SelectedEntry > 0 && state [ count - SelectedEntry ] == false ) 
		{
			// Uses the same mapping as NextEntry. With count 2 and state {false,true}, 0 wraps to
			// 2, state[0] is false, and it moves on to 1 (state[1] true).
			PreviousEntry ( count , ref state ) ;
		}
	}
	
}
