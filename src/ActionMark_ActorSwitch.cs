/*
 * Invisible mark that follows whichever actor is controlled and offers switching between driver
 * and collector. Create builds the single shared instance from a prefab asset and leaves it
 * inactive. Update recomputes TargetGameMode every frame, which the inherited poll loop compares
 * against the current game mode. Draw acts on the chosen entry.
 */
using UnityEngine;

[AddComponentMenu("Game Play/Action Mark Actor Switch")]
public class ActionMark_ActorSwitch : ActionMark
{
	//Cache
	public static ActionMark_ActorSwitch Current ;
	public static GameObject CurrentGO ;
	
	//Static Manager
	public static bool Active
	{
		// False when Create has not run; the setter is ignored in that case.
		get { return (CurrentGO == null) ? false : CurrentGO.active ; }
		set { if ( CurrentGO ) CurrentGO.active = value ; }
	}
	
	public static ActionMark_ActorSwitch Create()
	{
		GameObject go	=	RuntimeUtil.InstantiateGameObject ( GameplayLibrary.AssetContainer.GetAsset("ActionMarker_ActorSwitch") ) ;
		ActionMark_ActorSwitch	mark	=	go.AddComponent<ActionMark_ActorSwitch>();
		
		Current		=	mark ;
		CurrentGO	=	Current.gameObject ;
		// Starts inactive; callers enable it through the Active property.
		CurrentGO.active = false;
		
		return mark ;
	}
	
	//Instance
	Transform	t ;
	Renderer 	r ; 
	private int	result ;
	
	//UI
	private static string[]	_buttons_driver;
	private static string[]	_buttons_collector;
	
	//UI Access
	private static bool[]	_buttonsState_collector		=	new bool[]{true,true};
	private static string[] buttons_driver
	{
		get
		{
			// Labels are built lazily from localization on first access and kept after that.
			if ( _buttons_driver == null )
				_buttons_driver		=	new string[]{LocManager.loc["action.actor.collector"],LocManager.loc["actionmark.manager"]};
			return _buttons_driver ;
		}
	}
	private static string[]	buttons_collector
	{
		get
		{
			if ( _buttons_collector == null )
				_buttons_collector	=	new string[]{LocManager.loc["action.actor.driver"],LocManager.loc["action.step.down"]};
			return _buttons_collector ;
		}
	}
	
	void Start()
	{
		TargetGameMode	=	GameMode.Ego;
		// With no condition, the mark activates whenever its target game mode matches.
		Check			=	null;
		
		Range	=	0.3f;
		Initialize ();
		
		t		=	transform;
		r		=	renderer;
		// The mark does not pop up a screen on activation; Draw turns the popup on only briefly.
		disableAutoPopup	=	true;
		
		t.localScale		=	Vector3.one * 0.01f ;
	}
	
	void Update ()
	{
		t.position			=	(Actor.ControlCollector == false) ? Actor.Driver.transform.position : Actor.Collector.transform.position ;
		// The renderer is hidden every frame, even after the poll loop shows it again.
		r.enabled			=	false;
		
		// The mark yields to any other active mark. A driver gets it in truck mode only with the
		// manual brake on and no player parking lot; a collector gets it only when not carrying a
		// garbage item. The value none makes UpdateMe switch the mark off.
		if ( StateMachine.GameMode == GameMode.Ego )
			TargetGameMode	=	ActionMark.ActiveMark == null || ActionMark.ActiveMark == this ? GameMode.Ego : GameMode.none;
		else if ( Actor.ControlCollector == true )
			TargetGameMode	=	(ActorCollector.CarriesGarbageItem == false && ( ActionMark.ActiveMark == null || ActionMark.ActiveMark == this ) ) ?
								GameMode.Truck : GameMode.none;
		else
			TargetGameMode	=	(ActorPlayer.Truck.Engine_ManualBrake == false || VehicleParkinglot.PlayerParkinglot != null ) ?
								GameMode.none : (ActionMark.ActiveMark == null || ActionMark.ActiveMark == this ) ? GameMode.Truck : GameMode.none ;
	}
	
	public override void Draw ()
	{
		// Entry 0 is usable only while the collector is on the vehicle, and entry 1 only while the
		// driver is not locked.
		_buttonsState_collector[0]	=	Actor.Collector.isOnVehicle ;
		_buttonsState_collector[1]	=	!Actor.LockDriver ;
		
		if ( Actor.ControlCollector == true )
			result	=	DrawScreenAdvanced ( LocManager.loc["action.actor.title"] , buttons_collector , _buttonsState_collector ) ;
		else
			result	=	DrawScreenSimple ( LocManager.loc["action.actor.title"] , buttons_driver ) ;
		
		if ( result == 2 )
		{
			//Switch actor
			Actor.ControlCollector	=	!Actor.ControlCollector ;
			Actor.SetActor () ;
			
			// Allows the popup just for this Activate call, so the screen reopens for the new
			// actor.
			disableAutoPopup	=	false ;
			Activate () ;
			disableAutoPopup	=	true ;
		}
		else if ( result == 1 )
		{
			// For the driver, this opens the general action screen named after the current game
			// mode in lower case.
			if ( Actor.ControlCollector == true )
				Actor.Collector.StepOffPlatform () ;
			else
				ActionManager.ShowActionScreen ( StateMachine.GameMode.ToString().ToLower() ) ;
		}
	}
}
