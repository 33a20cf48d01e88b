using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// game state and session management: <br/>
/// - <a href="StateMachine.html">StateMachine</a> <br/>
/// <br/>
/// references to other managers: <br/>
/// - <a href="BuildManager.html">BuildManager</a> <br/>
/// - <a href="InputManager.html">InputManager</a> <br/>
/// - <a href="ProfileManager.html">ProfileManager</a> <br/>
/// - <a href="SettingsManager.html">SettingsManager</a> <br/>
/// </summary>
/// 
[AddComponentMenu("Framework/State Machine")]
public class StateMachine : MonoBehaviour
{
    /// <summary>
    /// instance of the local singleton instance
    /// </summary>
    public static StateMachine instance;
    // build used in the editor
    public Build activeBuild;
    /// <summary>
    /// setting for enabling/disabling debug mode - drawing trigger Gizmos, info messages in various places
    /// </summary>
    public static bool debugEnabled;
    /// <summary>
    /// save session game start time in order to collect total game time
    /// </summary>
    public static DateTime sessionStartID;
    /// <summary>
    /// engine start flag
    /// </summary>
    public static bool EngineReady;
    /// <summary>
    /// current game engine flag setting
    /// </summary>
    public static EngineState EngineState;
    public static EngineStartMode engineStartMode = EngineStartMode.Normal;

    // Game() main Gamestate flag - intro, title, menu, game flags
    /// <summary>
    /// main GameState flag
    /// </summary>
    public static bool GameViewIsVisible;
    /// <summary>
    /// main mission flag
    /// </summary>
    public static bool GameRunning;
    /// <summary>
    /// saved gameplay speed setting
    /// </summary>
    public static float GamePause_savedTimeScale;
    /// <summary>
    /// pause mode settings - for physical game pause (UI brick, dialogue)
    /// </summary>
    public static bool GamePause_Physical;
    /// <summary>
    /// pause mode settings - for script game pause (cutscene)
    /// </summary>
    public static bool GamePause_Script;
    /// <summary>
    /// pause mode settings - global gameplay pause flags
    /// </summary>
    public static bool GamePaused { get { return GamePause_Physical | GamePause_Script; } }
    // for alternate startup modes
    public IntroHandler intro;
    public DemoHandler demo;
    public bool _StartGameDirectly;
    public EngineStartMode _engineStartMode = EngineStartMode.Normal;
    // player and view mode controls
    private static GameMode _GameMode;
    public static GameMode GameMode
    {
        get { return _GameMode; }
        set
        {
            _GameMode = value;
            // The cast goes by numeric value, so each GameMode member must share its underlying
            // number with the ControlContext member meant for it; reordering either enum silently
            // switches input to the wrong context.
            InputManager.ActiveControlContext = (ControlContext)Enum.ToObject(typeof(ControlContext), _GameMode);
            Gameplay.ShowParkinglots = _GameMode == GameMode.Truck;
        }
    }



    #region bootstrap methods

    /// <summary>
    /// game session startup process with master states - major game state checking flags should be set in an engine state
    /// </summary>
    /// <returns></returns>
    public static IEnumerator EngineStart()
    {
        // save session time for performance debugging
        sessionStartID = DateTime.UtcNow;
        // set everything up
        BuildManager.Initialize(Application.isEditor ? instance.activeBuild : null);
        SettingsManager.Initialize();
        LocManager.Initialize();
        InputManager.Initialize();
        GameplayLibrary.Initialize();
        ProfileManager.Initialize();
        UIManager.Initialize();
        SoundManager.Initialize();
        // install bugreporter hook
        if (BuildManager.UseBugreporter)
        { Application.RegisterLogCallback(new Application.LogCallback(BuildManager.HandleLog)); }
        // process intro if instance has an intro handler
        if (instance.intro != null)
        {
            Debug.Log("Intro()");
            instance.intro.StartCoroutine(instance.intro.ShowIntros());
            // Startup does not continue until the intro handler sets readyForTransition. An intro
            // that never sets it stops the whole boot here.
            while (!instance.intro.readyForTransition)
            { yield return null; }
        }
        // cross-fade into title: play title theme
        if (engineStartMode == EngineStartMode.Normal)
        { SoundManager.Music_PlayTitle(); }
        // start up, set flags, states...
        EngineReady = true;
        // These flags are set only after the intro has finished, so code running during the intro
        // still sees EngineReady as false.
        EngineState = EngineState.Starting;
        GameRunning = false;
        GamePause_Physical = false;
        GamePause_Script = false;
        // Assigning through the property also switches the input context and the parking lot
        // display, not just the stored mode.
        GameMode = GameMode.Ego;
        // enter different game startup modes for debugging purposes
        Debug.Log("StateMachine.EngineStart() EngineStartMode: " + engineStartMode);
        switch (engineStartMode)
        {
            case EngineStartMode.Normal: // normal startup
                StateTransitions.MenuStart();
                break;
            case EngineStartMode.AdminMenu: // direct to admin menu
                break;
            case EngineStartMode.CurrentSceneDebug: // warping to scene
                break;
            // Profile slot 0 is overwritten with a debug player only when no profile exists there
            // yet.
            case EngineStartMode.CurrentSceneGame: // immediate game start: no traveling though!
                // create and login player for continue as debug
                if (!ProfileManager.Profiles[0].existing)
                { ProfileManager.Profiles[0] = new Profile("DebugPlayer"); }

                // GameStart must not run before the UI has finished initializing, so this waits
                // frame by frame.
                while (!UIManager.isInitialized)
                { yield return null; }

                StateTransitions.GameStart();
                break;
            case EngineStartMode.MissionEditor: // visual missioneditor
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// global engine cleanup and save
    /// </summary>
    /// <returns></returns>
    public static IEnumerator EngineExit()
    {
        // kill mouse cursor
        Screen.showCursor = false;
        // nag screen: non-BuildManager.IsDemo builds always skip the nagscreen
        if (!BuildManager.IsDemo)
        {
            UIManager.ShowBrick("fader");
            // Polls every 0.1 seconds for as long as GetBrickAlpha returns true for the fader.
            while (UIManager.GetBrickAlpha("fader"))
            { yield return new WaitForSeconds(0.1f); }
        }
        else
        {
            UIManager.ShowBrick("nagscreen");
            // wait some seconds for reading the nagscreen
            while (UIManager.GetBrickAlpha("nagscreen"))
            { yield return new WaitForSeconds(0.1f); }
            // After the nag screen has finished fading, it stays up for one more second before a
            // key or mouse press is accepted.
            yield return new WaitForSeconds(1.0f);
            // wait for buttonpress
            while (!Input.anyKeyDown && !Input.GetMouseButton(0) && !Input.GetMouseButton(1))
            { yield return null; }
        }
        // save profiles, save settings, graceful shutdown
        ProfileManager.SaveOnQuit = false;
        // SaveOnQuit is cleared first so that OnApplicationQuit, which runs after
        // Application.Quit, does not save the profiles a second time.
        ProfileManager.SaveProfiles();
        SettingsManager.SaveSettings();
        if (!Application.isEditor)
        { Application.Quit(); }
        else
        { Debug.Log("StateMachine.EngineExit() editor cant be quit"); }
    }
    #endregion

    #region  Runtime methods

    /// <summary>
    /// ensures singleton: in non-editor mode and not on the OSX player: if more processes, shut them down
    /// </summary>
    private void EnsureSingleInstance()
    {
        // The duplicate check is skipped in the editor and on the OSX player.
        if (Application.isEditor || Application.platform == RuntimePlatform.OSXPlayer)
        { return; }
        try
        {
            Process currentProcess = Process.GetCurrentProcess();
            Process[] processesByName = Process.GetProcessesByName(currentProcess.ProcessName);
            if (processesByName.Length > 1)
            { currentProcess.Kill(); }
        }
        catch (Exception)
        {
            // If the processes cannot be listed, the error is only logged and startup carries on.
            Debug.LogError("StateMachine.EnsureSingleInstance() could not get processes");
        }
    }
    /// <summary>
    /// use script lifetime to get singleton behaviour
    /// </summary>
    void Awake()
    {
        // This runs before the instance check, so every copy checks for duplicates. If another
        // process with the same name already exists, the newer process kills itself and nothing
        // below this call runs.
        EnsureSingleInstance();
        if (instance != null)
        { return; }

        // The first StateMachine to wake claims the static slot. Later copies return above and are
        // destroyed in Start.
        instance = this;
        // not respawn after Mainmenu
        name += "_active"; // rename, so Missioneditor does not find more scripts.
        // The object and this component survive scene loads, so the singleton persists after the
        // main menu.
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(this);
        // set flags
        GameRunning = false;
        GamePause_Script = false;
        GamePause_Physical = false;
        // The current time scale is kept so that a pause can later restore the speed that was in
        // effect.
        GamePause_savedTimeScale = Time.timeScale;
    }

    /// <summary>
    /// startup after awake() script method
    /// </summary>
    void Start()
    {
        if (instance == this)
        {
            // The inspector value is copied into the static field before EngineStart reads it, so
            // the copy must come before StartCoroutine.
            engineStartMode = _engineStartMode;
            Debug.Log("StateMachine.Start()");
            StartCoroutine(EngineStart());
        }
        else
        { DestroyImmediate(gameObject); }
    }
    /// <summary>
    /// per-frame update
    /// </summary>
    void Update()
    {
        if (instance == this)
        { }
    }
    /// <summary>
    /// engine shutdown: all global managers should complete their process here
    /// </summary>
    void OnApplicationQuit()
    {
        if (ProfileManager.SaveOnQuit)
        { ProfileManager.SaveProfiles(); }
        // The bug report is written only when something was logged. The file name is appended
        // directly, so SettingsPath must already end with a separator.
        if (BuildManager.BugreportLog != string.Empty)
        { File.WriteAllText(BuildManager.SettingsPath + "bugreport.txt", BuildManager.BugreportLog); }
    }
    #endregion


}
