/*
 * On-foot mark for opening and closing a non-simple cargo dock. Start finds the Dock_Cargo on the
 * parent or grandparent and removes the mark for simple docks. Draw enables only the entry that
 * fits the dock's current state.
 */
using UnityEngine;

[AddComponentMenu("Game Play/Action Mark Dock Open")]
public class ActionMark_DockOpen : ActionMark
{
	private static bool[] 	buttonState	=	new bool[]{true,false};
	private static string[] button;
	
	private Dock_Cargo	_dock;
	private int			result;

	#region Framework Activation
	
	public override void Deactivate ()
	{	
		base.Deactivate () ;
	}
	
	public override void Activate ()
	{
		base.Activate () ;
	}
	
	#endregion
	
	void Start()
	{
		TargetGameMode	=	GameMode.Ego ;
		
		Check			=	CheckPlayer  ;
	
		Range			=	0.3f ;
		
		_dock				=	transform.parent.GetComponent <Dock_Cargo>() as Dock_Cargo ;
		
		if ( _dock == null )
		{
			_dock				=	transform.parent.parent.GetComponent <Dock_Cargo>() as Dock_Cargo ;
		}
		
		// Simple docks have nothing to open, so the mark destroys its object before Initialize.
		if ( _dock.type == DockType.Simple )
		{
			DestroyImmediate ( gameObject ) ;
			return ;
		}
		
		button	=	new string[]{LocManager.loc["actionmark.dock.open"] , LocManager.loc["actionmark.dock.close"]};
		
		Initialize () ;
	}

	public override void Draw ()
	{
		// Open is enabled only while the dock is closed, and close only while it is open.
		buttonState[0]	=	!_dock.isOpened;
		buttonState[1]	=	_dock.isOpened;
		
		result			=	DrawScreenAdvanced ( LocManager.loc["actionmark.dock.title"] , button , buttonState ) ;
		
		// Result 2 opens the dock and result 1 closes it.
		if ( result == 2 ) 
		{
			_dock.Open () ;
		}
		else if ( result == 1 )
		{	
			_dock.Close () ;
		}
	}
}
