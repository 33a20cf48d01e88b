using UnityEngine;

public partial class ActionMark
{
	#region Action Screen

	/// <summary>
	/// Draws a mark's action screen in the column of the action menu: the title, one button per
	/// entry and the close button. Returns buttons.Length - index of the pressed button (the last
	/// button gives 1), 0 when none was pressed. A press closes the screen. The keys: up and down
	/// step through the entries (SelectedEntry counts like the result, 0 is the close button),
	/// space or return press the selected one.
	/// </summary>
	public static int DrawScreenSimple ( string title , string[] buttons )
	{
		return DrawScreen ( title , buttons , null ) ;
	}

	/// <summary>
	/// As DrawScreenSimple; an entry whose state is false is drawn disabled, cannot be pressed and
	/// is skipped by the keys.
	/// </summary>
	public static int DrawScreenAdvanced ( string title , string[] buttons , bool[] state )
	{
		return DrawScreen ( title , buttons , state ) ;
	}

	/// <summary>
	/// Draws the instructions of a running mechanic in the column of the action menu: the title,
	/// what is going on (status), what to do next (action) and the key for it.
	/// </summary>
	public static void DrawScreenInstructions ( string title , string status , string action , string key )
	{
		position	=	ActionManager.ListPos ;
		
		GUILayout.BeginArea ( position , UIStyles.Styles["ActionManager_Window"] ) ;
		
		GUILayout.Label ( title , UIStyles.Styles["ActionManager_Title"] ) ;
		GUILayout.Space ( 8f ) ;
		GUILayout.Label ( status , UIStyles.Styles["ActionManager_Info"] ) ;
		GUILayout.Space ( 8f ) ;
		GUILayout.Label ( action , UIStyles.Styles["ActionManager_Info"] ) ;
		GUI.Label ( GUILayoutUtility.GetLastRect () , key , UIStyles.Styles["ActionManager_Key"] ) ;
		
		GUILayout.EndArea () ;
	}

	private static int DrawScreen ( string title , string[] buttons , bool[] state )
	{
		int result		=	0 ;
		int count		=	buttons.Length ;
		
		position		=	ActionManager.ListPos ;
		
		// Selection keys; the selection wraps through the close button (0).
		if ( Event.current.type == EventType.KeyUp )
		{
			if ( Event.current.keyCode == KeyCode.UpArrow )
			{
				if ( state == null ) NextEntry ( count ) ;
				else NextEntry ( count , ref state ) ;
				Event.current.Use () ;
			}
			else if ( Event.current.keyCode == KeyCode.DownArrow )
			{
				if ( state == null ) PreviousEntry ( count ) ;
				else PreviousEntry ( count , ref state ) ;
				Event.current.Use () ;
			}
		}
		if ( SelectedEntry > count || SelectedEntry < 0 )
		{
			SelectedEntry	=	0 ;
		}
		
		GUILayout.BeginArea ( position , UIStyles.Styles["ActionManager_Window"] ) ;
		
		GUILayout.Label ( title , UIStyles.Styles["ActionManager_Title"] ) ;
		GUILayout.Space ( 8f ) ; // pad 8px from title
		
		for ( int i = 0 ; i < count ; i++ )
		{
			bool enabled	=	state == null || ( i < state.Length && state [ i ] ) ;
			GUI.enabled		=	enabled ;
			
			GUI.SetNextControlName ( "actionmark" + i.ToString () ) ; // must be first!
			
			if ( GUILayout.Button ( new GUIContent ( buttons [ i ] , UIStyles.Icons["actionIcon"] ) , UIStyles.Styles["ActionManager_Button"] ) ||
				( enabled && Event.current.type == EventType.KeyUp && SelectedEntry == count - i &&
				( Event.current.keyCode == KeyCode.Space || Event.current.keyCode == KeyCode.Return ) ) )
			{
				if ( enabled )
				{
					UIManager.PlaySoundClick () ;
					result	=	count - i ;
					Event.current.Use () ;
				}
			}
			
			if ( !Cheats.Visible && SelectedEntry == count - i )
			{
				GUI.FocusControl ( "actionmark" + i.ToString () ) ;
			}
		}
		GUI.enabled		=	true ;
		
		GUILayout.Space ( 24f ) ; // pad 24px from actions
		
		GUI.SetNextControlName ( "close" ) ; // must be first!
		if ( GUILayout.Button ( LocManager.loc["actions.close"] , UIStyles.Styles["ActionManager_ButtonSmall"] ) ||
			( Event.current.type == EventType.KeyUp && SelectedEntry == 0 &&
			( Event.current.keyCode == KeyCode.Space || Event.current.keyCode == KeyCode.Return ) ) )
		{
			UIManager.PlaySoundClick () ;
			ActionManager.Hide () ;
			Event.current.Use () ;
		}
		if ( !Cheats.Visible && SelectedEntry == 0 )
		{
			GUI.FocusControl ( "close" ) ;
		}
		
		GUILayout.EndArea () ;
		
		// A press closes the screen before the mark acts on the result, so the mark can open
		// another screen (or its own again).
		if ( result > 0 )
		{
			SelectedEntry	=	0 ;
			ActionManager.Hide () ;
		}
		
		return result ;
	}

	#endregion
}
