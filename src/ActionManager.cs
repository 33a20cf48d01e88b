/*
 * Drives an in-game action menu drawn with Unity's immediate-mode GUI. A static delegate holds
 * whichever window is shown, and OnGUI calls it on every GUI event. Start builds each serialized
 * ActionScreen from InputManager controls and registers it by name, so showing or switching
 * screens by name works only after Start has run. Picking an entry either swaps the shown delegate
 * to a sub screen or passes the entry's name to ExecuteAction, which routes it by a "base." prefix
 * and the active control context, then hides the menu. EntryPointScreen remembers the first screen
 * opened, so that screen offers close and its sub screens offer back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[AddComponentMenu("Controller/Action Manager")]
public class ActionManager : UIBrick
{
  /// <summary>
  /// Assigned in Awake, so it refers to the ActionManager component that woke last.
  /// </summary>
  public static ActionManager Instance;

  public static bool log;
  public static bool isInitialized;
  /// <summary>
  /// Compared by value against ActionScreen.name to choose between the close and back buttons; Hide
  /// resets it to empty.
  /// </summary>
  public static string EntryPointScreen = ""; // remember where we were
  /// <summary>
  /// True while any window is shown, including one supplied by a mark or passed in directly, not
  /// just named action screens.
  /// </summary>
  public static bool Visible
  {
    get { return (Active != null); }
  }



  // globally suppress opening for one frame -- works around double send/up event bug
  public static bool SuppressForOneFrame;

  /// <summary>
  ///  UI
  /// </summary>

  public delegate void UIWindow();

  /// <summary>
  /// Evaluated once, when the class is first used, from the screen size at that moment: a
  /// 440px-wide, full-height column centred horizontally, e.g. a width of 1920 gives x = 960 - 220
  /// = 740. A later resolution change does not move it.
  /// </summary>
  public static Rect ListPos = new Rect(
      (float)Screen.width * 0.5f - 220f,
      0f, 440f, (float)Screen.height
      );

  /// <summary>
  /// The window OnGUI draws each GUI event; null means nothing is shown. Often an ActionScreen's
  /// Draw, but any parameterless method fits.
  /// </summary>
  private static UIWindow Active;

  /// <summary>
  /// Serialized screen definitions; each registers itself in ScreensByName during Start.
  /// </summary>
  public ActionScreen[] screens;

  /// <summary>
  /// Keyboard or joystick selection: -1 is the close/back button, 0 is the last action entry and
  /// actions.Length - 1 the first, because Draw matches entry i against actions.Length - i - 1.
  /// </summary>
  public static int SelectedEntry;

  /// <summary>
  /// Null until Start runs, so any lookup before then throws instead of finding nothing.
  /// </summary>
  public static Dictionary<string, ActionScreen> ScreensByName;

  /// <summary>
  /// Consumes a pending suppression, then either hides the menu (the same named screen is already
  /// shown while an entry point exists) or shows the screen. The equality check works because
  /// delegates built from the same method on the same ActionScreen instance compare equal. Unlike
  /// the other overloads this one plays no sound. An unregistered name throws KeyNotFoundException
  /// from the dictionary.
  /// </summary>
  public static void ShowActionScreen(string screen)
  {
    if (SuppressForOneFrame)
    {
      SuppressForOneFrame = false;
      Debug.LogWarning("ActionManager.ShowActionScreen() SuppressForOneFrame: " + screen);
      return;
    }

    // just hide window when calling same screen twice -- open/close behavior
    if (EntryPointScreen != "" && Active == (UIWindow)ScreensByName[screen].Draw)
    {
      Debug.LogWarning("ActionManager.ShowActionScreen() hide visible screen: " + screen);
      ActionManager.Hide();
      return;
    }

    // Only the first screen opened becomes the entry point; opening another while one is recorded
    // leaves it in place, so the new screen draws a back button instead of close.
    if (EntryPointScreen == "")
    {
      EntryPointScreen = screen;
    }

    Active = (UIWindow)ScreensByName[screen].Draw;
    SelectedEntry = -1; // first entry is a backup safety entry selected on ActionScreen show
  }


  /// <summary>
  /// Prefers the UI of the active mark; otherwise opens the screen named after the control context
  /// in lower case, e.g. ControlContext.Truck opens "truck". Unlike the named overload it never
  /// toggles an open screen closed.
  /// </summary>
  public static void ShowActionScreen()
  {
    if (SuppressForOneFrame)
    {
      SuppressForOneFrame = false;
      return;
    }

    if (ActionMark.ActiveUI != null)
    {
      Active = ActionMark.ActiveUI;
      EntryPointScreen = ""; // so close button does not appear
    }
    else
    {
      string screen = InputManager.ActiveControlContext.ToString().ToLower();
      Debug.LogWarning("ActionManager.ShowActionScreen() base screen: " + screen);
      EntryPointScreen = screen;
      Active = (UIWindow)ScreensByName[screen].Draw;
    }

    SelectedEntry = -1; // first entry is a backup safety entry selected on ActionScreen show
    UIManager.PlaySoundWindowShow();
  }

  /// <summary>
  /// Shows an arbitrary window without touching EntryPointScreen, so if that window is an
  /// ActionScreen its close/back choice depends on whatever entry point was recorded before.
  /// </summary>
  public static void ShowActionScreen(UIWindow wnd)
  {
    if (SuppressForOneFrame)
    {
      SuppressForOneFrame = false;
      return;
    }

    Active = wnd;
    SelectedEntry = -1; // first entry is a backup safety entry selected on ActionScreen show
    UIManager.PlaySoundWindowShow();
  }

  /// <summary>
  /// Resets all menu state at once, so the next screen opened becomes the new entry point and
  /// selection starts on the close button.
  /// </summary>
  public static void Hide()
  {
    EntryPointScreen = ""; // closing some screen -> new entry point
    Active = null;
    SelectedEntry = -1;
    UIManager.PlaySoundWindowHide();
  }

  /// <summary>
  /// Hides the action screen only while it shows the given window (e.g. the Draw of a mark that
  /// is left), so another mark's screen stays open.
  /// </summary>
  public static void Hide(UIWindow wnd)
  {
    if (Active != null && Active == wnd)
    {
      Hide();
    }
  }

  private void Awake()
  {
    Instance = this;
  }

  /// <summary>
  /// The suppression lasts for the frame it was set in only.
  /// </summary>
  private void LateUpdate()
  {
    SuppressForOneFrame = false;
  }

  /// <summary>
  /// Draws the window shown (an action screen or a mark's screen); nothing while none is shown.
  /// </summary>
  private void OnGUI()
  {
    // Skips drawing while the component is inactive or not ready, or while no window is shown;
    // otherwise applies the shared skin, layer and faded colour before the window draws.
    if (!gameObject.active || !isReady || Active == null) return;

    uiColor.a = alpha;
    GUI.skin = mainSkin;
    GUI.depth = uiLayer;
    GUI.color = uiColor;

    Active();
  }

  private void Start()
  {
    // Must exist before Initialize runs, since each screen adds itself to it; a second Start would
    // replace it and drop earlier registrations.
    ScreensByName = new Dictionary<string, ActionScreen>();

    for (int i = 0; i < screens.Length; i++)
    {
      screens[i].Initialize();
    }

    // Set only after every screen is registered.
    isInitialized = true;
  }

  /*
 *  ACTIONS 
 */

  public static void ExecuteAction(string action)
  {
    // Ignores every action while the game is paused. Actions containing "base." are handled
    // whatever the control context; the rest go by the current context, and contexts not listed do
    // nothing.
    if (StateMachine.GamePaused)
    {
      return;
    }

    // empty action - action screen is empty / no action is expected
    if (action == "")
    {
      UnityEngine.Debug.LogError("ActionManager.Execute() trying to execute empty action");
      return;
    }

    UnityEngine.Debug.Log("ActionManager.ExecuteAction() " + action);

    // work around to fixing serialization to enable base -> global action inheritance
    if (action.Contains("base."))
    {
      // Unlisted "base." actions are reported through ShowBug instead of being ignored.
      switch (action)
      {
        case "base.hud":
          ShowActionScreen("base.hud");
          break;
        case "base.hud.map":
          HUDElements.MiniMap_Switch();
          break;
        case "base.hud.maplarge":
          // A pending map suppression swallows exactly one toggle request and is cleared by it.
          if (HUDElements.Map_SuppressForOneFrame)
          {
            HUDElements.Map_SuppressForOneFrame = false;
          }
          else
          {
            HUDElements.Map_Switch();
          }
          break;
        case "base.hud.vehicle":
          // Outside ego mode this cycles three states: hidden -> shown (not rendered) -> shown and
          // rendered -> hidden. For example, ShowTacho=true with UseRenderedTacho=false becomes
          // rendered; a second press clears both. In ego mode only the separate ego flag flips.
          if (CameraControl.IsInEgoMode)
          {
            Profile.Current.ui_HUD_ShowTachoInEgo = !Profile.Current.ui_HUD_ShowTachoInEgo;
          }
          else
          {
            if (Profile.Current.ui_HUD_ShowTacho)
            {
              if (Profile.Current.ui_HUD_UseRenderedTacho)
              {
                Profile.Current.ui_HUD_UseRenderedTacho = false;
                Profile.Current.ui_HUD_ShowTacho = false;
              }
              else
              {
                Profile.Current.ui_HUD_UseRenderedTacho = true;
              }
            }
            else
            {
              Profile.Current.ui_HUD_UseRenderedTacho = false;
              Profile.Current.ui_HUD_ShowTacho = true;
            }            
          }
          break;
        case "base.hud.mission":
          HUDElements.MissionHUD_Switch();
          break;
        case "base.hud.controls":
          MenuWindows.Controls_ViaShortcut = true;
          StateTransitions.SetPaused(true, true, true);
          break;
        case "base.hud.toggleall":
          UIManager.HUD_SwitchAll();
          break;
        case "base.hud.tutorial.onoff":
          // Both tutorial actions show the tutorial when it is hidden and screens exist, or show a
          // message when there are none; they differ only while it is visible, where onoff hides
          // it and next advances.
          if (UITutorial.Visible)
          {
            UITutorial.Visible = false;
          }
          else
          {
            if (UITutorial.HasScreens)
            {
              UITutorial.Visible = true;
            }
            else
            {
              UIMessage.Display(LocManager.loc["msg.no.tutorial"]);
            }
          }
          break;
        case "base.hud.tutorial.next":
          if (UITutorial.Visible)
          {
            UITutorial.NextScreen();
          }
          else
          {
            if (UITutorial.HasScreens)
            {
              UITutorial.Visible = true;
            }
            else
            {
              UIMessage.Display(LocManager.loc["msg.no.tutorial"]);
            }
          }
          break;
        case "base.screenshot":
          // In beta mode the screenshot is still taken, but its returned text is not displayed.
          if (!BuildManager.IsBetaMode)
          {
            UIMessage.DisplayQuiet(SettingsManager.Screenshot());
          }
          else
          {
            SettingsManager.Screenshot();
          }
          break;
        default:
          ShowBug(action);
          break;
      }
      // ego actions
    }
    else if (InputManager.ActiveControlContext == ControlContext.Ego)
    {
      // No default case: unknown ego actions are silently ignored rather than reported.
      switch (action)
      {
        case "ego.camera.ego1st":
          CameraControl.current.SetState(CameraMode.Walking1st, false); // walking mode ego
          break;
        case "ego.camera.walking3rd":
          CameraControl.current.SetState(CameraMode.Walking3rd, false); // walking mode ego
          break;
      }
      // truck actions
    }
    else if (InputManager.ActiveControlContext == ControlContext.Truck)
    {
      // Every truck action is blocked while a mission task runs.
      if (Mission.TaskRunning)
      {
        return;
      }

      // In this mode only the two camera actions respond, using walking camera modes without a
      // message; everything else is ignored.
      if (Actor.ControlCollector)
      {
        switch (action)
        {
          case "truck.camera.ego1st":
            CameraControl.current.SetState(CameraMode.Walking1st, false);
            break;
          case "truck.camera.cockpit3rd":
            CameraControl.current.SetState(CameraMode.Walking3rd, false);
            break;
          default:
            break;
        }
      }
      else
      {
        switch (action)
        {
          // activate sub screens
          case "truck.lights":
            // These go through the named ShowActionScreen, so repeating one while its screen is
            // shown closes the menu.
            ActionManager.ShowActionScreen("truck.lights");
            break;
          case "truck.camera":
            ActionManager.ShowActionScreen("truck.camera");
            break;
          case "truck.cockpit":
            ActionManager.ShowActionScreen("truck.cockpit");
            break;
          case "truck.drive":
            ActionManager.ShowActionScreen("truck.drive");
            break;
          // trigger lights
          case "truck.lights.main":
            // Light, cockpit and honk toggles that return coroutines are run on Actor.Driver; the
            // blinker toggles are called directly.
            Actor.Driver.StartCoroutine(ActorPlayer.Vehicle.lights.LightsToggle());
            break;
          case "truck.lights.far":
            Actor.Driver.StartCoroutine(ActorPlayer.Vehicle.lights.FarlightsToggle());
            break;
          case "truck.lights.farhonk":
            Actor.Driver.StartCoroutine(ActorPlayer.Vehicle.lights.FarlightsHonk());
            break;
          case "truck.lights.fog":
            Actor.Driver.StartCoroutine(ActorPlayer.Vehicle.lights.FoglightsToggle());
            break;
          case "truck.lights.interior":
            Actor.Driver.StartCoroutine(ActorPlayer.Vehicle.lights.InteriorLightsToggle());
            break;
          case "truck.lights.leftblinker":
            ActorPlayer.Vehicle.lights.BlinkerLeftToggle();
            break;
          case "truck.lights.rightblinker":
            ActorPlayer.Vehicle.lights.BlinkerRightToggle();
            break;
          case "truck.lights.warnblinker":
            ActorPlayer.Vehicle.lights.WarnBlinkerToggle();
            break;
          // trigger drive mechanics
          case "truck.drive.manualbrake":
            ActorPlayer.Truck.SwitchManualBrake(false);
            break;
          case "truck.drive.gearup":
            // Gear changes pass a relative step: +1 up, -1 down.
            ActorPlayer.Truck.SwitchGear(1);
            break;
          case "truck.drive.geardown":
            ActorPlayer.Truck.SwitchGear(-1);
            break;
          case "truck.drive.ignition":
            ActorPlayer.Truck.SwitchEngine(true);
            break;
          case "truck.drive.respawn":
            // Respawn is only offered in truck game mode; other modes get a message instead.
            if (StateMachine.GameMode == GameMode.Truck)
            {
              ActorPlayer.Truck.physics.Recover(); // move truck to spot to loose vel
              UIManager.PlaySoundWindowShow();
            }
            else
            {
              UIMessage.Display(LocManager.loc["msg.no.respawn"]);
            }
            break;
          // trigger cockpit
          case "truck.cockpit.wipers":
            Actor.Driver.StartCoroutine(ActorPlayer.Truck.cockpit.SwitchWipers());
            break;
          case "truck.cockpit.tempomatswitch":
            Actor.Driver.StartCoroutine(ActorPlayer.Truck.SwitchTempomat());
            break;
          case "truck.cockpit.sunblend":
            Actor.Driver.StartCoroutine(ActorPlayer.Truck.cockpit.SwitchSunblend());
            break;
          case "truck.cockpit.honk":
            Actor.Driver.StartCoroutine(ActorPlayer.Truck.Honk());
            break;
          // change camera
          case "truck.camera.ego1st":
            // These camera changes use SetStateWithMessage, unlike the ego and control-collector
            // branches that call SetState with false.
            CameraControl.current.SetStateWithMessage(CameraMode.Cockpit1st);
            break;
          case "truck.camera.follow":
            CameraControl.current.SetStateWithMessage(CameraMode.Follow);
            break;
          case "truck.camera.cockpit3rd":
            CameraControl.current.SetStateWithMessage(CameraMode.Cockpit3rd);
            break;
          case "truck.camera.top":
            CameraControl.current.SetStateWithMessage(CameraMode.Top);
            break;
          case "truck.camera.back":
            CameraControl.current.SetStateWithMessage(CameraMode.Back);
            break;
          case "truck.camera.focus":
            CameraControl.current.SetStateWithMessage(CameraMode.Focus);
            break;
          case "truck.camera.orbital":
            CameraControl.current.SetStateWithMessage(CameraMode.Orbital);
            break;
          // travel / drive ai
          case "truck.drive.threat":
            break;
          case "truck.drive.wave":
            break;
          default:
            // Unknown truck actions are reported rather than ignored.
            ShowBug(action);
            break;
        }
      }
      // forklift actions
    }
    else if(InputManager.ActiveControlContext == ControlContext.Forklift)
    {
      // Forklift actions are blocked while a mission task runs, like truck actions.
      if (Mission.TaskRunning) { return; }

      switch (action)
      {
        case "forklift.exit":
          Actor.Driver.StartCoroutine(Actor.Driver.ExitForklift());
          break;
        case "forklift.camera.ego1st":
          CameraControl.current.SetStateWithMessage(CameraMode.Cockpit1st);
          break;
        case "forklift.camera.walking3rd":
          CameraControl.current.SetStateWithMessage(CameraMode.Walking3rd);
          break;
        default:
          ShowBug(action);
          break;
      }
    }
  }

  /// <summary>
  /// Always logs the context and action; in beta builds it also opens a dialog so the gap is
  /// visible in play.
  /// </summary>
  private static void ShowBug(string action)
  {
    string msg = "ActionManager.Execute() action handling not defined, context: " + InputManager.ActiveControlContext.ToString() + ", action: " + action;
    Debug.LogError(msg);
    if (BuildManager.IsBetaMode)
    {
      UIDialog.ShowDialog("Beta Mode Error", msg + ", please report this as a bug!");
    }
  }

  /*
 * ACTION SCREEN
 */

  [Serializable]
  public class ActionScreen
  {
    /// <summary>
    /// Registry key in ScreensByName, entry point name, and localisation key for the title.
    /// </summary>
    public string name;
    /// <summary>
    /// Control names; each is looked up in InputManager.AllControls and also passed to
    /// ExecuteAction when chosen.
    /// </summary>
    public string[] actions;
    /// <summary>
    /// Parallel to actions; an element stays null when its control was missing or virtual at
    /// Initialize.
    /// </summary>
    [HideInInspector]
    public InputManagerControl[] _actions; // run time

    /// <summary>
    /// Parallel to actions: button label and icon, null together with the matching _actions
    /// element.
    /// </summary>
    private GUIContent[] uiActions; // run time
    /// <summary>
    /// Control names shown only as a key-assignment list, not as buttons.
    /// </summary>
    public string[] keys;
    [HideInInspector]
    public InputManagerControl[] _keys; // run time

    /// <summary>
    /// Lays out the title, action buttons, key list and close/back button in ListPos. A button
    /// fires on a click, or on Space/Return key-up while it is the selected entry; consuming the
    /// event keeps later controls in this pass from reacting to it.
    /// </summary>
    public void Draw()
    {
      GUILayout.BeginArea(ActionManager.ListPos, UIStyles.Styles["ActionManager_Window"]);

      GUILayout.Label(LocManager.loc["actionmenu.title"] + " " + LocManager.loc[name], UIStyles.Styles["ActionManager_Title"]);
      GUILayout.Space(8f); // pad 8px from title

      // Wraps the selection: with 3 actions, 3 becomes -1 (close/back) and -2 becomes 2 (the first
      // action).
      if (SelectedEntry > actions.Length - 1)
      {
        SelectedEntry = -1;
      }
      if (SelectedEntry < -1)
      {
        SelectedEntry = actions.Length - 1;
      }

      // actions buttons
      for (int i = 0; i < actions.Length; i++)
      {
        // Entries skipped in Initialize are not drawn but keep their index, so selection numbering
        // still counts them.
        if (uiActions[i] == null) { continue; }

        GUI.SetNextControlName(actions[i]); // must be first!

        // button and joystick event for actions
        if (GUILayout.Button(uiActions[i], UIStyles.Styles["ActionManager_Button"]) ||
            (Event.current.type == EventType.KeyUp && SelectedEntry == (actions.Length - i - 1) &&
              (Event.current.keyCode == KeyCode.Space || Event.current.keyCode == KeyCode.Return)))
        {
          UIManager.PlaySoundClick();

          // check if selected action is another action menu
          if(_actions[i].isActionScreen)
          {
            SelectedEntry = -1;
            // Sub screens replace the shown window directly, keeping EntryPointScreen, so the sub
            // screen draws back rather than close.
            ActionManager.Active = (UIWindow)ActionManager.ScreensByName[actions[i]].Draw; // store active window
            Debug.LogWarning("ActionManager.Screen.Draw() change screen: " + actions[i]);
            Event.current.Use();
          } else {
            // Executes first, then hides; an action that opens a screen itself is therefore closed
            // again by this Hide.
            ActionManager.ExecuteAction(actions[i]);
            ActionManager.Hide();
            Event.current.Use();
          }
        }

        // The key binding is drawn over the button just laid out, using its rectangle.
        if (_actions[i].isMapped)
        {
          GUI.Label(
            GUILayoutUtility.GetLastRect(),
            _actions[i].LocalisedMapping,
            UIStyles.Styles["ActionManager_Key"]);
        }
        // Focus follows SelectedEntry so the selected button is highlighted, except while the
        // cheat UI is visible.
        if(!Cheats.Visible && SelectedEntry == (actions.Length - i - 1))
        {
          GUI.FocusControl(actions[i]);
        }
      }

      GUILayout.Space(24f); // pad 24px from actions

      // info buttons
      if (keys.Length > 0)
      {
        GUILayout.Label(LocManager.loc["actions.key.assignments"], UIStyles.Styles["ActionManager_Info"]);
        GUILayout.Space(-5); // reduce top part of icon as its to big

        // Null keys are skipped; only the heading depends on keys having any entries.
        for (int i = 0; i < _keys.Length; i++)
        {
          if (_keys[i] == null) { continue; }

          GUILayout.Label(_keys[i].LocalisedName, UIStyles.Styles["ActionManager_Info"]);
          if (_keys[i].isMapped)
          {
            GUI.Label(
            GUILayoutUtility.GetLastRect(),
            _keys[i].LocalisedMapping,
            UIStyles.Styles["ActionManager_Key"]);
          }
          GUILayout.Space(-5); // reduce top part of icon as its to big
        }
        GUILayout.Space(16f); // pad 16px from keys
      }

      // start or back
      if(name == ActionManager.EntryPointScreen)
      {
        GUI.SetNextControlName("close"); // must be first!
        if (GUILayout.Button(LocManager.loc["actions.close"], UIStyles.Styles["ActionManager_ButtonSmall"]) ||
          (Event.current.type == EventType.KeyUp && SelectedEntry == -1 &&
            (Event.current.keyCode == KeyCode.Space || Event.current.keyCode == KeyCode.Return)))
        {
          UIManager.PlaySoundClick();
          // Close appears only on the entry point screen and ends the whole menu session.
          ActionManager.Hide();
          Event.current.Use();
        }
        if (!Cheats.Visible && SelectedEntry == -1)
        {
          GUI.FocusControl("close");
        }
      }
      else
      {
        GUI.SetNextControlName("back"); // must be first!
        if (GUILayout.Button(LocManager.loc["actions.back"], UIStyles.Styles["ActionManager_ButtonSmall"]) ||
          (Event.current.type == EventType.KeyUp && SelectedEntry == -1 &&
            (Event.current.keyCode == KeyCode.Space || Event.current.keyCode == KeyCode.Return)))
        {
          UIManager.PlaySoundClick();
          // Back returns to the recorded entry point screen, leaving EntryPointScreen unchanged.
          ActionManager.Active = (UIWindow)ActionManager.ScreensByName[ActionManager.EntryPointScreen].Draw;
          Event.current.Use();
        }
        if(!Cheats.Visible && SelectedEntry == -1)
        {
          GUI.FocusControl("back");
        }
      }

      GUILayout.EndArea();
    }

    /// <summary>
    /// Resolves control names against InputManager.AllControls as they are when this runs, then
    /// registers the screen. Start calls it after creating ScreensByName.
    /// </summary>
    public void Initialize()
    {
      // actions
      if (actions != null && actions.Length > 0)
      {
        // Both arrays keep the length of actions so indices line up with Draw's selection
        // numbering.
        _actions = new InputManagerControl[actions.Length];
        uiActions = new GUIContent[actions.Length];
        for (int i = 0; i < _actions.Length; i++)
        {
          // don't show menu entry if action is not in controls
          // i.e. when control type switches

          if(!InputManager.AllControls.ContainsKey(actions[i]) ||
              InputManager.AllControls[actions[i]].isVirtual)
          {
            // Missing or virtual controls are left null and so hidden from the menu.
            Debug.LogWarning("ActionManager.Start() skipped inactive input control while building action screen: " + actions[i]);
            continue;
          }

          _actions[i] = InputManager.AllControls[actions[i]];
          // Icon choice: the action-screen icon for sub screens, otherwise the control's own icon,
          // falling back to the generic action icon.
          uiActions[i] = new GUIContent(_actions[i].LocalisedName,
                                              _actions[i].isActionScreen ?
                                                UIStyles.Icons["actionScreen"] :
                                                _actions[i].icon != null ?
                                                  _actions[i].icon :
                                                  UIStyles.Icons["actionIcon"]
                                          );
        }
      }

      // keys
      if (keys != null && keys.Length > 0)
      {
        _keys = new InputManagerControl[keys.Length];
        for (int i = 0; i < _keys.Length; i++)
        {
          // An unknown key name is logged and its slot stays null, so Draw leaves it out.
          if (!InputManager.AllControls.ContainsKey(keys[i]))
          {
            Debug.LogError(keys[i]);
            continue; // missing locstring name of caches context in keyboard or such
          }
          _keys[i] = InputManager.AllControls[keys[i]];
        }
      }

      // Dictionary.Add throws ArgumentException if two screens share a name.
      ActionManager.ScreensByName.Add(name, this);
    }
  }
}
