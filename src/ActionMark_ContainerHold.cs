/*
 * On-foot mark beside a container cargo hold. Update shows it only during a mission, and only when
 * the hold's occupied state suits the current item: empty for pickup, occupied for drop-off.
 * Activate sets the single button from that item, and Draw loads or unloads the hold against the
 * item's dock.
 */
using UnityEngine;


[AddComponentMenu("Game Play/Action Mark Container Hold")]
public class ActionMark_ContainerHold : ActionMark
{
	private static bool[] 	buttonState	=	new bool[]{true};
	/// <summary>
	/// Static, so the button and title are shared by all container hold marks and rewritten on each
	/// Activate.
	/// </summary>
	private static string[] button;
	private static string 	title;
	public ContainerCargoHold hold;
	private bool isPickup;
	private int result;
	
	#region Framework Activation
	
	public override void Deactivate ()
	{	
		base.Deactivate () ;
	}
	
	public override void Activate ()
	{
		if ( Mission.Active == true )
		{	
			SetTitle(Mission.CurrentItem.isPickup);
		}
		
		
		base.Activate () ;
	}
	
	public void SetTitle ( bool forPickup )
	{
		// Stored per instance so Draw knows whether to load or unload.
		isPickup	=	forPickup;
		//Init Delivery screen
		
		if ( forPickup == true )
		{
			button	=	new string[]{ LocManager.loc["action.container.pickup"]} ;
		}
		else
		{
			button	=	new string[]{ LocManager.loc["action.container.dropoff"] };
			
		}
	}
	#endregion
	void Start()
	{
		TargetGameMode	=	GameMode.Ego ;
		
		Check			=	CheckPlayer  ;
	
		Range			=	0.3f ;
		
		title			=	LocManager.loc["action.container.title"];
		
		SetTitle(false);
		
		Initialize () ;
	}
	
	void Update()
	{
		if(Mission.Active)
		{
			// A pickup needs an empty hold and a drop-off needs an occupied one; otherwise the
			// target mode is none, which keeps the mark off.
			if(Mission.CurrentItem.isPickup)
				TargetGameMode=hold.occupied==false?GameMode.Ego:GameMode.none;
			else
			{
				GameMode mode=hold.occupied==true?GameMode.Ego:GameMode.none;
				TargetGameMode=mode;
				TargetGameMode=mode;
			}
				
		}
		else
		{
			TargetGameMode=GameMode.none;
		}
	}

	public override void Draw ()
	{
		buttonState[0]	=	true;	
		result			=	DrawScreenAdvanced ( title , button , buttonState ) ;
		
		if ( result == 1 ) 
		{
			if(isPickup)
				hold.LoadContainer(Mission.CurrentItem.dockInfo.dock as Dock_Garbage);
			else
				hold.UnloadContainer(Mission.CurrentItem.dockInfo.dock as Dock_Garbage);
		}
	}
}
