/*
 * Truck docking mark for cargo and tank docks. Start picks a forward or backward vehicle check,
 * gives tow mode a separate check, finds the Dock on the parent or grandparent, and calls
 * Initialize before SetMode. Activate publishes the dock's path ID and reconfigures the shared
 * menu from the mission item for that path. Deactivate clears the path ID again. Draw maps the
 * chosen entry to the generic action screen or to Mission.DoTask.
 */
using UnityEngine;

[AddComponentMenu("Game Play/Action Mark Cargo Dock")]
public class ActionMark_CargoDock : ActionMark
{
	private	static	string[]				buttons	;
	private	static	string					title	;
	public	bool 							isBackwards	;
	private	Dock							_dock	;
	private	int								result	;
	 
	/// <summary>
	/// Fills the static buttons and title shared by every cargo dock mark. Fluid goods win, then
	/// any non-simple dock type, then pickup versus delivery; each menu ends with the manager
	/// entry.
	/// </summary>
	public static	void					SetTitle( bool forPickup , CargoGoodClass goodClass , DockType type	)
	{
		if ( goodClass == CargoGoodClass.Fluid )
		{
			buttons	=	new string[]{ LocManager.loc["actionmark.tankdock.auto"] , LocManager.loc["actionmark.tankdock.manual"] , LocManager.loc["actionmark.manager"] };
			title	=	LocManager.loc["actionmark.tankdock.title"];
		}
		else if ( type != DockType.Simple )
		{
			buttons	=	new string[]{ LocManager.loc["actionmark.cargodock.auto"] , LocManager.loc["actionmark.cargodock.manual"] , LocManager.loc["actionmark.manager"] };
			title	=	LocManager.loc["actionmark.cargodock.title"];
		}
		else
		if ( forPickup == true )
		{
			buttons	=	new string[]{ LocManager.loc["actionmark.virtual.pickup.auto"] , LocManager.loc["actionmark.virtual.pickup.manual"] , LocManager.loc["actionmark.manager"] };
			title	=	LocManager.loc["actionmark.virtual.pickup.title"];
		}
		else
		{
			buttons	=	new string[]{ LocManager.loc["actionmark.virtual.delivery.auto"] , LocManager.loc["actionmark.virtual.delivery.manual"] , LocManager.loc["actionmark.manager"]};
			title	=	LocManager.loc["actionmark.virtual.delivery.title"];
			
		}
		
	}
	
	#region Framework Activation
	
	public override void Deactivate ()
	{	
		// Cleared before the base call, so no path ID remains published once the mark is off.
		Dock.ActivePathID	=	"";
		base.Deactivate () ;
	}
	
	public override void Activate ()
	{
		if ( _dock == null ) 
		{
			BuildManager.ShowBug ( "ActionMark_CargoDock.Activate() no dock assigned" ) ;			
		}
		
		Dock.ActivePathID	=	_dock.PathID ;
		
		//Init Delivery screen
		if ( Mission.Active == true )
		{	
			// The menu is rebuilt only when the mission has an item for this dock's path ID.
			if ( Mission.ItemsByPathID.ContainsKey ( Dock.ActivePathID ) == true )
			{
				SetTitle ( Mission.ItemsByPathID [ Dock.ActivePathID ] .Active.isPickup	, Mission.ItemsByPathID [ Dock.ActivePathID ] .Active.Entry.GoodClass , _dock.type ) ;
				Mission.ItemsByPathID [ Dock.ActivePathID ] .Active.ShowMessage ( ) ;
			}
			else
			{
				BuildManager.ShowBug ( "ActionMark_CargoDock.Activate() no Item found for PathID" ) ;
			}
		}
		
		base.Activate () ;
	}
	
	#endregion
	
	void Start()
	{
		TargetGameMode			=	GameMode.Truck ;
		
		if(isBackwards)
		{
			Check					=	CheckVehicleBackwardDock;
        }
		else
		{
			Check					=	CheckVehicle ;
		}
		
		//Check of backup keep tow in drive mode
		SecondaryCheck			=	CheckTowBackward;
		markedAsBackwards		=	isBackwards;
		isVehicleMark			=	true;
		
		Range					=	1 ;
		
		// The dock may sit on the parent or one level higher.
		_dock					=	transform.parent.GetComponent <Dock>() as Dock ;
		
		if ( _dock == null )
		{
			_dock				=	transform.parent.parent.GetComponent <Dock>() as Dock ;
		}
		
		if ( _dock == null )
		{
			BuildManager.ShowBug ( "ActionMark_CargoDock.Start() no dock found" )  ;
			
			// A mark with no dock removes itself and stops before Initialize, so it never polls.
			DestroyImmediate ( gameObject ) ;
			DestroyImmediate ( this ) ;
			return ;
		}
		
		// Sets an initial menu from the product type; Activate replaces it during a mission.
		SetTitle ( false
					, BuildManager.BaseProduct == Product.Tankwagen?CargoGoodClass.Fluid:CargoGoodClass.Other
					, _dock.type) ;
		
		Initialize () ;
		// Runs after Initialize, which caches the mesh filter and the original pose that SetMode
		// uses.
		SetMode();
	}

	public override void Draw ()
	{
		// Result 1 opens the generic action screen, 2 runs the task with false and 3 with true.
		result	=	DrawScreenSimple ( title , buttons ) ;
		
		if ( result == 1 ) 
		{
			ActionManager.ShowActionScreen ( StateMachine.GameMode.ToString().ToLower() ) ;
		}
		else if ( result == 2 )
		{	
			//Do it assisted
			Mission.DoTask ( false ) ;
		}
		else if ( result == 3 )
		{
			//Do it yourself
			Mission.DoTask ( true ) ;
		}
	}
}
