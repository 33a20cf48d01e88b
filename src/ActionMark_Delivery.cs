/*
 * On-foot mark at a cargo dock that completes a pickup or delivery in one step. The shared button
 * and title come from the mission item matching the dock's path ID when the mark activates, and
 * the single button hands the work to the dock.
 */
using UnityEngine;


[AddComponentMenu("Game Play/Action Mark Delivery")]
public class ActionMark_Delivery : ActionMark
{
	private static bool[] 	buttonState	=	new bool[]{true};
	private static string[] button;
	private static string 	title;
	private Dock_Cargo		_dockCargo	;
	private int				result	;
	
	#region Framework Activation
	
	public override void Deactivate ()
	{	
		base.Deactivate () ;
	}
	
	public override void Activate ()
	{
		if ( Mission.Active == true )
		{	
			// Looks the item up by the dock's path ID, so a mission must have an entry for that
			// path.
			SetTitle(Mission.ItemsByPathID [ _dockCargo.PathID ] .Active.isPickup);
		}
		
		
		base.Activate () ;
	}
	
	public static void SetTitle ( bool forPickup )
	{
		//Init Delivery screen
		if ( forPickup == true )
		{
			button	=	new string[]{ LocManager.loc["actionmark.pickup.do"] } ;
			title	=	LocManager.loc["actionmark.pickup.title"];
		}
		else
		{
			button	=	new string[]{ LocManager.loc["actionmark.delivery.do"] };
			title	=	LocManager.loc["actionmark.delivery.title"];
			
		}
	}
	#endregion
	void Start()
	{
		TargetGameMode	=	GameMode.Ego ;
		
		Check			=	CheckPlayer  ;
	
		Range			=	0.3f ;
		
		_dockCargo		=	transform.parent.GetComponent <Dock_Cargo>() as Dock_Cargo ;
		
		// Delivery text is the default until Activate picks the right one.
		SetTitle ( false ) ;
		
		Initialize () ;
	}

	public override void Draw ()
	{
		buttonState[0]	=	true;	
		result			=	DrawScreenAdvanced ( title , button , buttonState ) ;
		
		if ( result == 1 ) 
		{
			// Result 1 is the only entry in this one-button menu.
			_dockCargo.ProcessAutomatially();
		}
	}
}
