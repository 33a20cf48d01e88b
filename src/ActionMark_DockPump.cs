/*
 * On-foot mark where the pump hose is connected to or disconnected from a fluid dock or a tank
 * cluster. Either dock type can back the mark, and the hose and completion properties read
 * whichever one exists. Update decides each frame whether the mark may appear, and Draw toggles
 * the hose connection for the active pump.
 */
using UnityEngine;

[AddComponentMenu("Game Play/Action Mark Dock Pump")]
public class ActionMark_DockPump : ActionMark
{
	private static bool[] 	buttonState	=	new bool[]{true};
	private static string[] button;
	
	private Dock_Fluid			_dockFluid		;
	private Dock_TankCluster	_dockCluster	;
	private int					result			;

	public bool isHoseConnected
	{
		// Unity's object truth test treats a missing dock as false, so either dock type can
		// answer.
		get { return (_dockFluid && _dockFluid.isHoseConnected) || (_dockCluster && _dockCluster.isHoseConnected) ; }
	}

	public bool isCompleted
	{
		get { return (_dockFluid && _dockFluid.completed) || (_dockCluster && _dockCluster.completed) ; }
	}
	
	public Transform[]		connectors;
	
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
		
		// A fluid dock is searched on the parent and then the grandparent; a tank cluster only on
		// the parent.
		_dockFluid		=	transform.parent.GetComponent <Dock_Fluid>() as Dock_Fluid ;
		
		
		if ( _dockFluid == null )
		{
			_dockFluid		=	transform.parent.parent.GetComponent <Dock_Fluid>() as Dock_Fluid ;
		}
		
		_dockCluster	=	transform.parent.GetComponent <Dock_TankCluster>() as Dock_TankCluster ;
		
		button	=	new string[]{ LocManager.loc["actionmark.dockpump.connect"] };
		Initialize () ;
	}
	
	void Update()
	{
		// Override or a drive range level forces the mark's target mode to Ego and skips the
		// pumping rules below.
		if(Override||LevelManager.isDriveRange)
		{
			TargetGameMode	=GameMode.Ego;
			return;
		}
		
		// Hidden while pumping runs, and after the job is done once the hose is off.
		if ( Mission.Task_Tank_PumpingInProgress == true || ( isCompleted == true && isHoseConnected == false ) )
		{
			TargetGameMode	=	GameMode.none ;
			return ;
		}
		
		
		TargetGameMode	=	Mechanics_Pump.HoseIsActive == true ? GameMode.Ego : GameMode.none ;
	}

	public override void Draw ()
	{
		// The single label swaps between connect and disconnect to match the current hose state.
		button[0]		=	isHoseConnected == false ? LocManager.loc["actionmark.dockpump.connect"] : LocManager.loc["actionmark.dockpump.disconnect"] ;
		result			=	DrawScreenAdvanced ( LocManager.loc["actionmark.dockpump.title"] , button , buttonState ) ;
		
		if ( result == 1 ) 
		{
			if ( isHoseConnected == true )
			{
				DisconnectHose ( Mechanics_Pump.Active ) ;
			}
			else
			{
				ConnectHose ( Mechanics_Pump.Active ) ;
			}
		}
	}

	public void ConnectHose ( Mechanics_Pump p )
	{
		// The fluid dock takes precedence; the cluster is used only when no fluid dock was found.
		if(_dockFluid)
		{
			_dockFluid.ConnectHose ( p ) ;
		}
		else
		{
			_dockCluster.ConnectHose( p );
		}
	}

	public void DisconnectHose ( Mechanics_Pump p )
	{
		if(_dockFluid)
		{
			_dockFluid.DisconnectHose ( p ) ;
		}
		else
		{
			_dockCluster.DisconnectHose( p );
		}
	}

    /// <summary>
    /// Editor gizmos: red rays along the forward axis of the mark and of each connector.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawRay(transform.position, transform.forward);

        foreach (Transform t in connectors)
        {
            Gizmos.DrawRay(t.position, t.forward);
        }
    }

}
