using Assets.Standard_Assets.Scripts.Engine.System;
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Contains the coroutines for controlling the state machine. These coroutines don't manage the current state, they are just here to provide an asynchronous transition between the states.
/// </summary>
public static class StateTransitions
{
    static private bool log = false;
	
	static public string SCENE_menu { get { return "main"; } }
	static public string SCENE_game  = "game";
	
	static public bool allowDebug = true;
	
	static public void SetPaused(bool state, bool withMenu, bool showControls)
	{
		if(log) Debug.Log("StateTransitions.SetPaused() " + state);
		
		// Pause is split so the menu pause freezes time and audio, while the controls screen only
		// pauses scripts; both false when state is false, so one call clears both.
		StateMachine.GamePause_Physical = state && !showControls; // The four variables are here to resolve some conflicts that may arise with the concurrent management of differents system.
		StateMachine.GamePause_Script = state && showControls;
		
		if(withMenu)
		{
			if(StateMachine.GamePaused)
			{
				MenuMain.Show(true);
				
				if(showControls)
					MenuMain.Current = MenuWindows.Controls_Keyboard;
				else
					MenuMain.Current = MenuWindows.Ingame_Main;
				
				Screen.showCursor = true;
			}
			else
			{
				MenuMain.Hide();
			}
		}
		
		// Only a physical pause touches Time.timeScale; any other call, including an unpause,
		// restores the saved scale and resumes audio.
		if(StateMachine.GamePause_Physical)
		{
			// The saved value is read back on resume, so pausing twice in a row without resuming
			// would save 0 and resume to a frozen game.
			StateMachine.GamePause_savedTimeScale = Time.timeScale;
			
			Time.timeScale = 0;
			
			AudioListener.pause = true;
		}
		else
		{
			Time.timeScale = StateMachine.GamePause_savedTimeScale;
			
			AudioListener.pause = false;
		}
	}
	
	static public void MenuStart() { StateMachine.instance.StartCoroutine(_MenuStart()); }
	static private IEnumerator _MenuStart()
	{
        if(log) Debug.Log("StateTransitions.MenuStart()");

        #region in Starting
        // Starting loads the menu scene itself; Admin reuses the loaded scene and only fades the
        // fader out.
        if(StateMachine.EngineState == EngineState.Starting)
        {
            // Load the menu scene.
            Application.LoadLevel(SCENE_menu);
 
            // Wait for UIManager init.
            while(!UIManager.isInitialized)
                yield return null;

            // Setup Screen.
            MenuMain.Show(false);
            MenuSceneManager.SetCamPosition(MenuSceneManager.camPosition.CenterOnScene);

            // Show video settings adjusted message.
            if(SettingsManager.showAdjustedMsg)
            {
                // Machines with at most 1024 MB of memory get the warning text instead of the
                // plain message.
                if(SystemInfo.systemMemorySize > 1024)
                    UIDialog.ShowDialog(LocManager.loc["settings.adjusted.title"], LocManager.loc["settings.adjusted.message"]);
                else
                    UIDialog.ShowDialog(LocManager.loc["settings.adjusted.title"], LocManager.loc["settings.adjusted.warning"]);

                while(UIDialog.Visible)
                    yield return null;

                // Cleared only after the dialog closes, so it shows again if the game quits while
                // it is still open.
                SettingsManager.showAdjustedMsg = false;
            }

            SettingsManager.SaveSettings();
        }
        #endregion
        #region in Admin
        else if(StateMachine.EngineState == EngineState.Admin)
        {
            // Setup Screen.
            MenuMain.Show(false);
            UIManager.HideBrick("fader");
            MenuSceneManager.SetCamPosition(MenuSceneManager.camPosition.CenterOnScene);

            while(UIManager.GetBrickState("fader"))
                yield return null;
            
            Screen.showCursor = true;
        }
        #endregion
        
        StateMachine.EngineState = EngineState.Menu;

        yield return null;
	}

    static public void MenuExit(EngineState targetState) { StateMachine.instance.StartCoroutine(_MenuExit(targetState)); }
    static private IEnumerator _MenuExit(EngineState targetState)
    {
        if(log) Debug.Log("StateTransitions.MenuExit(targetState=" + targetState + ")");

        Screen.showCursor = false;

        // Show Screen.
        UIManager.ShowBrick("fader");

        while(UIManager.GetBrickAlpha("fader"))
            yield return null;

        // Hide MenuMain.
        MenuMain.Hide();

        if (targetState == EngineState.Game)
            StateTransitions.GameStart();
        else
            StateTransitions.AdminStart(EngineState.Menu);
    }

    static public void AdminStart(EngineState sourceState) { StateMachine.instance.StartCoroutine(_AdminStart(sourceState)); }
    static private IEnumerator _AdminStart(EngineState sourceState)
    {
        // Set before any yield so the admin timer started below sees Admin on its first check.
        StateMachine.EngineState = EngineState.Admin;

        #region From Main Menu
        if(sourceState == EngineState.Menu)
        {
            // Load player's profile plugin.
            Profile.Current.Event_LoadProfile();

            // Draw company...
            AdminUI.Show(AdminUI.AdminUIMode.Embedded, AdminWindows.Management.Company);

            // Hide Screen
            UIManager.HideBrick("fader");

            // Set Camera Position
            MenuSceneManager.SetCamPosition(MenuSceneManager.camPosition.AdminCenter);

            // Waits on the fader state rather than alpha so the admin screen is fully revealed
            // before the timer starts.
            while(UIManager.GetBrickState("fader"))
                yield return null;
        }
        #endregion
        #region From InGame
        else
        {
            // Show Admin UI...
            AdminUI.Show(AdminUI.AdminUIMode.Embedded, AdminWindows.Management.Company);

            // Hide Loading_simple.
            UIManager.HideBrick("loading_simple");

            // Wait for Menu Scene to be loaded...
            while(MenuSceneManager.instance == null)
                yield return null;

            // Set camera position.
            MenuSceneManager.SetCamPosition(MenuSceneManager.camPosition.AdminCenter);

            while(UIManager.GetBrickState("loading_simple"))
                yield return null;

            // Play Admin Music
            SoundManager.Music_PlayTitle();
        }
        #endregion

        // Update "Return From Game" for plugins.
        if(sourceState == EngineState.Game)
            Profile.Current.Event_ReturnFromGame();

        // Start admin timer...
        StateMachine.instance.StartCoroutine(StateTransitions._AdminTimer());
        
        Debug.Log("StateTransitions.AdminStart()");
		
        Screen.showCursor = true;
    }

    static public void AdminExit(EngineState targetState) { StateMachine.instance.StartCoroutine(_AdminExit(targetState)); }
    static private IEnumerator _AdminExit(EngineState targetState)
    {
        if(log) Debug.Log("StateTransitions.AdminExit(targetState=" + targetState + ")");

        Screen.showCursor = false;

        // Save current profile data.
        ProfileManager.SaveProfiles();

        // Stop Ambiant Music...
        if (targetState == EngineState.Game)
            SoundManager.Music_Stop();

        // Show Transition Sequence
        UIManager.ShowBrick("fader");

        while (UIManager.GetBrickAlpha("fader"))
            yield return null;

        // Hide adminmenu. No need to close the Admin UI as it is made for.
        UIManager.HideSectorAndAllChilds("adminmenu");

        // On a return to the menu the profile is unloaded before the ID is reset; MenuStart only
        // starts a coroutine, so the ID is already -1 when it first runs.
        if (targetState == EngineState.Game)
        {
            StateTransitions.GameStart();
        }
        else
        {
            // Send Global Leave Event to plugins.
            Profile.Current.Event_UnloadProfile();

            // Exit Admin.
            StateTransitions.MenuStart();

            // Set current Profile ID.
            Profile.CurrentID = -1;
        }
    }

    static private IEnumerator _AdminTimer()
    {
        // The loop ends on its own once the engine leaves Admin or the profile is let go on the
        // way back to the menu, so no explicit stop is needed when exiting.
        while(StateMachine.EngineState == EngineState.Admin && Profile.CurrentID >= 0)
        {
            Gameplay.UpdateSession(false);

            yield return new WaitForSeconds(1.0f);
        }
    }

    static public void GameStart() { StateMachine.instance.StartCoroutine(_GameStart()); }
    static private IEnumerator _GameStart()
    {
        if(log) Debug.Log("StateTransitions.gameStart()");
        
		// Reset Loading infos
		StateMachine.GameViewIsVisible = false;
		LevelManager.loadingProgress = 0;
		LevelManager.loadingDone = false;
	    LevelManager.isReady = false;
		
		// Start session...
		Gameplay.StartSession();
		
		// Show Loading Screen
		UIManager.ShowBrick("loading_tutorial");
		// The loading screen must survive the scene load below; the flag is cleared once loading
		// finishes.
		UIManager.GetBrick("loading_tutorial").keepOnLevelChange = true;
		UILoading.Reset(UILoading.loadingScreens.Slideshow);
		UIManager.HideBrick("fader");
		
		yield return new WaitForSeconds(2);

        // Prevent the early initialization of level when the scene is loaded.
        LevelSystem.allowRefresh = false;
		
		// Load Game
		if(!StateMachine.instance._StartGameDirectly)
		{
            // Save any changed data.
            ProfileManager.SaveProfiles();
			
			// Load game...
			Debug.Log("StateTransitions.GameStart() loading game world from menu");
			// Debug is disabled for levels loaded from the menu, and this value is passed to
			// Initialize below.
			allowDebug = false;
			Application.LoadLevel(SCENE_game);
		}

        // Wait for game load...
        while(LevelManager.Current == null)
			yield return null;
		
		// Load Tracks
		if(SettingsManager.Settings.useRadio) 
			SoundManager.LoadIngameTracks();
		
		if(log) Debug.Log("StateTransitions.GameStart() level loaded");
		
		// Initialize Level
		if(log) Debug.Log("StateTransitions.GameStart()initializing level");
		// Initialize runs as its own coroutine; readiness is read from LevelManager.isReady, not
		// from this call.
		StateMachine.instance.StartCoroutine(LevelManager.Current.Initialize(allowDebug));
		
		while (!LevelManager.isReady)
			yield return null;

        if(log) Debug.Log("StateTransitions.GameStart()level ready");

        StateMachine.EngineState = EngineState.Game;
        StateMachine.GameRunning = true;
		
		// Show loading completed screen
		CameraControl.setLocked = true;
		yield return new WaitForSeconds(1);
        UILoading.isCompleted = true;

        while (!UILoading.displayIsCompleted)
            yield return null;

        // Polled every frame, so only a held Space key confirms; nothing else continues.
        while (!Input.GetKey(KeyCode.Space))
            yield return null;

        UIManager.PlaySoundClick();

		yield return new WaitForSeconds(0.25f);

		CameraControl.setLocked = false;
        UIManager.ShowBrick("fader");
		
		yield return new WaitForSeconds(2);
		
        // A low alpha before hiding makes the loading screen disappear quickly behind the fader.
        UIManager.GetBrick("loading_tutorial").alpha = 0.1f;
        UIManager.HideBrick("loading_tutorial");
        UIManager.GetBrick("loading_tutorial").keepOnLevelChange = false;
		UIManager.HideBrick("fader");
		
		while(UIManager.GetBrickState("fader"))
			yield return null;
		
		StateMachine.GameViewIsVisible = true;
        
        // Start game update...
        if(log) Debug.Log("Game_Start() begin GameUpdate");
        StateTransitions.GameUpdate();
    }
	
	static public void GameExit(EngineState targetState)
	{
		// Stops every coroutine on the state machine, including the game update, the game timer
		// and any admin timer, before the exit sequence starts on the same object.
		StateMachine.instance.StopAllCoroutines();
		
		StateMachine.instance.StartCoroutine(_GameExit(targetState));
	}
	static private IEnumerator _GameExit(EngineState targetState)
	{
        if(log) Debug.Log("StateTransitions.GameExit()");

		// Unpausing first restores time scale, otherwise the WaitForSeconds calls below would
		// never finish under a zero time scale; the pause menu is hidden with it.
		if(StateMachine.GamePaused) 
			StateTransitions.SetPaused(false, true, false);
		
		// Hide Game View
		StateMachine.GameViewIsVisible = false;
		Screen.showCursor = false;
		
        // Clear Tutorial Screens.
        UITutorial.ClearScreens();

		// Show loading Screen.
		UIManager.ShowBrick("loading_simple");
		UIManager.GetBrick("loading_simple").keepOnLevelChange = true;
		
		yield return new WaitForSeconds(2);

        // Should disable the camera because despite the fact it doesn't see anything, it continue to generate texture for nothing.
		CameraControl.Camera.enabled = false;
		
		// Reset status
        StateMachine.GamePause_Script = false;
		
		// Clear level.
		LevelManager.Remove();
		HUDElements.HideAll();
		
        // Hide Ingame UI
        UIManager.HideSectorAndAllChilds("ingame");
		
		yield return new WaitForSeconds(1);

        // Stop Radio.
        SoundManager.Radio_Stop(false);

        // Clear current mission.
        if (Mission.Active)
            Mission.Clear();

        // Free memory.
        if(targetState == EngineState.Admin || targetState == EngineState.Menu)
        {
            // Loading the menu scene drops the game scene, so the unused asset unload and
            // collection that follow can free its memory.
            Application.LoadLevel(SCENE_menu);
            yield return Resources.UnloadUnusedAssets();
		    GC.Collect(2); // LevelManager.Remove() already destroy the level and his children. No needs to do anything else, there's no reference to remove for Garbage Collector.
        }

        // Reset session informations.
        StateMachine.GameRunning = false;
        Gameplay.ResetStartInfo();
        Mission.Remove();
		
		SoundManager.Music_Stop();
		
		UIMessage.ClearWarnings();

		// Cleared only after the menu scene load, so the loading screen stays up through that
		// load.
		UIManager.GetBrick("loading_simple").keepOnLevelChange = false;

        StateTransitions.AdminStart(EngineState.Game);
	}
	
	/// <summary>
	/// Both loops end once GameRunning turns false; the game timer does not wait for it to become
	/// true.
	/// </summary>
	static public void GameUpdate() { StateMachine.instance.StartCoroutine(_GameUpdate()); StateMachine.instance.StartCoroutine(_GameTimer()); }
    static private IEnumerator _GameUpdate()
	{
		// GameUpdate may be started before GameRunning is set, so the loop waits rather than
		// exiting at once.
		while(!StateMachine.GameRunning)
			yield return null;

        while (StateMachine.GameRunning)
        {
			#region Cheats
			if(BuildManager.UseCheats)
			{
	            if(Cheats.Visible)
	            {
	                // While the console is open, gameplay input is ignored; one extra frame after
	                // it closes keeps the closing key from also reaching the menu checks.
	                while(Cheats.Visible)
	                    yield return null;

	                yield return null;
	            }
	            else if(InputManager.GetControlDown("base.console"))
	                Cheats.Visible = true;
			}
			#endregion

            #region Actions
            if(ActionManager.Visible) // Hide Action System. If the menu open, an action cannot be displayed. So we check first if ActionMenu is visible.
            {
                while (ActionManager.Visible)
                {
                    if (InputManager.GetControlDown("base.menu"))
                        ActionManager.Hide();

                    // The entry point is checked as a known control first, so a missing control
                    // name never reaches GetExistingControlDown.
                    if (InputManager.IsControl(ActionManager.EntryPointScreen) && InputManager.GetExistingControlDown(ActionManager.EntryPointScreen))
                        ActionManager.Hide();

                    yield return null;
                }

                yield return null;
            }
            #endregion
            #region Menu
            if (StateMachine.GamePaused) // Resume gameplay
            {
                if (InputManager.GetControlDown("base.menu"))
                    StateTransitions.SetPaused(false, true, false);
            }
            else // Execute gameplay
            {
                // Open the menu only if there's no active menu.
                if (!UIDialog.Visible)
                {
                    if (InputManager.GetControlDown("base.menu"))
                    {
                        StateTransitions.SetPaused(true, true, false); // Summon the escape menu...

                        // While the key is not released...
                        while (InputManager.GetControlPressed("base.menu"))
                            yield return null;
                    }

                    // Summon the Action System
                    if(!ActionManager.Visible && InputManager.GetControlDown("base.action"))
                    {
                        ActionManager.ShowActionScreen();

                        while (InputManager.GetControlPressed("base.action"))
                            yield return null;
                    }

                    // Key event system.
                    foreach(InputManagerControl control in InputManager.DirectActionKeys[ControlContext.Base])
                    {
                        if(InputManager.GetExistingControlDown(control.name))
                            ActionManager.ExecuteAction(control.name);
                    }
                    foreach(InputManagerControl control in InputManager.DirectActionKeys[InputManager.ActiveControlContext])
                    {
                        if(InputManager.GetExistingControlDown(control.name))
                            ActionManager.ExecuteAction(control.name);
                    }
                }
            }

            // Force HUD to be updated if its mode is different of the game mode. But only if there are difference existing between them.
            if(HUDElements.ModeOfHUD != StateMachine.GameMode)
                HUDElements.ShowDefaultForGameMode(StateMachine.GameMode);
            #endregion

            yield return null;
        }
    }
	
	static private IEnumerator _GameTimer()
	{
        while(StateMachine.GameRunning)
		{
            // The timer keeps running while paused and just skips the session update, so resuming
            // needs no restart of the coroutine.
            if(!StateMachine.GamePaused)
                Gameplay.UpdateSession(true);
			
			// Interval shrinks as the runtime factor grows: a factor of 2 ticks every 0.5 s, a
			// factor of 0.5 every 2 s. With integer operands this would be integer division, so
			// the factor must be a floating-point value and never zero.
			yield return new WaitForSeconds(1 / Gameplay.GAME_RuntimeFactor);
		}
	}

	static public void EngineExit()
	{
        // Restores time scale and audio so the exit coroutine and its waits run normally.
        SetPaused(false, false, false);
		StateMachine.instance.StartCoroutine(StateMachine.EngineExit());
	}
}
