using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Shows the shared message list as stacked labels and up to six warning slots as icon boxes,
/// optionally with a progress bar, stacked from the top of the screen.
/// </summary>
[AddComponentMenu("UI/UI Messager")]
public class UIMessage : UIBrick {

  /// <summary>
  /// A struct, so OnGUI copies an entry, edits the copy and writes it back; edits to the copy alone
  /// would be lost.
  /// </summary>
  private struct WarningItem{
    public string text;
    public bool visible;
    /// <summary>
    /// Seconds left; -1 means untimed and never counts down.
    /// </summary>
    public float time;
    /// <summary>
    /// Set to k_Warning_Height when the slots are allocated.
    /// </summary>
    public int height;
    public Texture2D icon;

    public bool hasProgressbar;
    public float progressBarValue;
    public Color color;
  }

  public const int k_Warning_ScreenY = 32;
  public const int k_Warning_Height = 48;
  public const int k_Warning_HeightSmall = 32;
  public const int k_Warning_BarOffset = 34;


  public const int k_WarningItemCount = 6;
  /// <summary>
  /// Slot indices into warningItems; every value must stay below k_WarningItemCount.
  /// </summary>
  public const int k_Item_Fuel = 0;
  public const int k_Item_Damage = 1;
  public const int k_Item_Wronglane = 2;
  public const int k_Item_Speeding = 3;
  public const int k_Item_Missiontimer = 4;
  public const int k_Item_Custom = 5;

  private static List<UIMsg> _Messages;
  /// <summary>
  /// Created lazily so the static methods work before any instance exists.
  /// </summary>
  public static List<UIMsg> Messages {
    get {
      if (_Messages == null){
        _Messages = new List<UIMsg>();
      }
      return _Messages;
    }
  }
  private bool started;

  private Rect position = new Rect(208, 8, 300.0F, 20.0F);
  public int spacing = 24;
  private int count;
  private Color guialpha = Color.white;
  private GUIStyle MessageStyle;

  private Rect warning_box = new Rect(0, 0, 580, k_Warning_Height);
  private Rect warningBar_bg = new Rect(0, 0, 576, 8);
  private Rect warningBar_bar = new Rect(0, 0, 576, 8);


  /// <summary>
  /// Allocated by Initalize; ClearWarnings tolerates null.
  /// </summary>
  static private WarningItem[] warningItems;
  public static GUIContent warningContent = new GUIContent();
  static private int warningCount = 0;
  static private int warningY = 0;


  public static bool IsMessageVisible(UIMsg m){
    return Messages.Contains(m);
  }

  /* shows an UIMessge and plays a sound */
  /** Displays a Message.
      returns the message to ability to manipulate the message later.*/
  public static UIMsg Display(string str){
    var m = new UIMsg(str);
    Messages.Add(m);
    UIManager.PlaySoundMessage();
    return m;
  }

  /** Displays a Message quietly (without playing any sound).
      returns the message to ability to manipulate the message later.*/
  public static UIMsg DisplayQuiet(string str){
    var m = new UIMsg(str);
    Messages.Add(m);
    return m;
  }

  /** Displays a Message and plays a brief sound,
      Function is used for regurarly required messages*/
  public static void Display(UIMsg m, bool avoidDuplicates){
    if (avoidDuplicates){
      if (!Messages.Contains(m)){
        m.lifetime = 20;
        UIManager.PlaySoundMessage();
        Messages.Add(m);
      }else{
        // do nothing, as we may refereance the message to it manipulate it later
      }
    }else{
      var n = new UIMsg(m.text);
      UIManager.PlaySoundMessage();
      Messages.Add(n);
    }
  }

  /** Displays a Message quietly (without playing any sound),
      Function is used for regurarly required messages*/
  public static void DisplayQuiet(UIMsg m, bool avoidDuplicates){
    if (avoidDuplicates){
      if (!Messages.Contains(m)){
        m.lifetime = 20;
        Messages.Add(m);
      }else{
        // do nothing, as we may reference the message to it manipulate it later
      }
    }else{
      var n = new UIMsg(m.text);
      Messages.Add(n);
    }
  }
  
  /** Warning Message (graphic, icon). */
  public static void Warning(int slot, string msg, string tex){
    // slot must be 0 to 5, and tex must be a key in UIStyles.Icons or the lookup throws.
    warningItems[slot].text = msg;
    // -1 marks the warning untimed, so it stays until HideWarning or ClearWarnings.
    warningItems[slot].time = -1;
    warningItems[slot].hasProgressbar = false;
    warningItems[slot].color = Color.white;
    warningItems[slot].icon = (Texture2D)UIStyles.Icons[tex];
    warningItems[slot].visible = true;
  }

  public static void Warning(int slot, string msg, string tex, float time){
    warningItems[slot].text = msg;
    warningItems[slot].time = time;
    warningItems[slot].hasProgressbar = false;
    warningItems[slot].color = Color.white;
    warningItems[slot].icon = (Texture2D)UIStyles.Icons[tex];
    warningItems[slot].visible = true;
  }

  public static void Warning(int slot, string msg, string tex, float time, float value){
    warningItems[slot].text = msg;
    warningItems[slot].time = time;
    warningItems[slot].hasProgressbar = true;
    warningItems[slot].progressBarValue = value;

    if (warningItems[slot].progressBarValue < 0.25f){
      warningItems[slot].color = Color.red;
    }else{
      warningItems[slot].color = Color.white;
    }
    // This overwrite makes the colour white whatever value is passed.
    warningItems[slot].color = Color.white;
    warningItems[slot].icon = (Texture2D)UIStyles.Icons[tex];

    warningItems[slot].visible = true;
  }

  public static void Warning(int slot, string msg, string tex, float time, float value, Color col){
    warningItems[slot].text = msg;
    warningItems[slot].time = time;
    warningItems[slot].hasProgressbar = true;
    warningItems[slot].progressBarValue = value;
    warningItems[slot].color = col;
    warningItems[slot].icon = (Texture2D)UIStyles.Icons[tex];
    warningItems[slot].visible = true;
  }

  public static void Warning(int slot, string msg, string tex, float time, Color col){
    warningItems[slot].text = msg;
    warningItems[slot].time = time;
    warningItems[slot].hasProgressbar = false;
    warningItems[slot].color = col;
    warningItems[slot].icon = (Texture2D)UIStyles.Icons[tex];
    warningItems[slot].visible = true;
  }


  /** Hides an Warning on slot. */
  public static void HideWarning(int slot){
    warningItems[slot].visible = false;
  }

  public static void ClearWarnings(){
    if (warningItems != null){
      for (int i = 0 ; i<  warningItems.Length ; i++){
        warningItems[i].visible = false;
      }
      Debug.Log("UIMessage.ClearWarnings()");
    }
  }

  /// <summary>
  /// Allocates the warning slots (hidden, full height) when the brick is registered.
  /// </summary>
  public override void Initalize()
  {
    warningItems = new WarningItem[k_WarningItemCount];
    for (int i = 0; i < k_WarningItemCount; i++)
    {
      warningItems[i].height = k_Warning_Height;
    }
    started = true;
  }

  /// <summary>
  /// Ages the messages: each fades out over its last second of lifetime and is then removed.
  /// </summary>
  void Update()
  {
    for (int i = Messages.Count - 1; i >= 0; i--)
    {
      UIMsg m = Messages[i];
      if (m != null)
      {
        m.lifetime -= Time.deltaTime;
        m.fading = Mathf.Clamp01(m.lifetime);
      }
      if (m == null || m.lifetime <= 0)
      {
        Messages.RemoveAt(i);
      }
    }
  }

  void OnGUI(){

    if (this.gameObject.active == false || started == false) return;
    uiColor.a = alpha;
    GUI.depth = uiLayer;
    GUI.color = uiColor;
    
    if(StateMachine.EngineState == EngineState.Game)
      MessageStyle = UIStyles.Styles["HUD_Message"];
    else
      MessageStyle = UIStyles.Styles["Menu_Message"];

    // Index order sets the row: the message at index i is drawn at y = 5 + spacing*i, for example
    // 5 + 24*2 = 53 for the third.
    for (int i = 0; i < Messages.Count; i++) {
      UIMsg m = Messages[i];
      if (m != null){
        guialpha.a = m.fading * alpha;

        GUI.color = guialpha;

        position.y = 5 + (spacing * i);
        GUI.Label(position, m.text, MessageStyle);
        
      }
      
    }  
    // Reset every OnGUI pass, since OnGUI runs several times per frame.
    warningCount = 0;
    warningY = 0;
    for(int i = 0 ; i < k_WarningItemCount ; ++i){
      WarningItem wi = warningItems[i];
      if (wi.visible){

        // count lifetime down if warning is timed
        if (Event.current.type == EventType.Layout && wi.time > -1){
          wi.time -= Time.deltaTime;
          if (wi.time < 0){
            wi.visible = false;
          }          
        }
        
        GUI.depth = 128;
        GUI.color = wi.color;
        // Visible warnings stack without gaps: each takes height + 4 pixels below the previous
        // one, starting at y = 32.
        warning_box.y = k_Warning_ScreenY + warningY;
        warning_box.height = wi.height;

        warningBar_bg.y = warning_box.y + k_Warning_BarOffset;
        warningBar_bar.y = warning_box.y + k_Warning_BarOffset;

        // no values under 8 because content is overlayed by the box
        warningBar_bar.width = Mathf.Max(8,warningBar_bg.width * wi.progressBarValue);

        warningContent.text = "  " + wi.text;
        warningContent.image = wi.icon;
        if (wi.hasProgressbar){
          GUI.Box(warning_box, warningContent, UIStyles.Styles["Warning"]);

          GUI.Box(warningBar_bg, "", UIStyles.Styles["WarningBarBG"]);

          GUI.Box(warningBar_bar, "", UIStyles.Styles["WarningBar"]);
        }else{
          GUI.Box(warning_box, warningContent, UIStyles.Styles["WarningBox"]);
        }
        
        warningCount++;
        warningY += wi.height + 4;
        // Writes the copy back so the countdown and hidden state are kept.
        warningItems[i] = wi;
      }
      GUI.color = uiColor;
    }
  }
}
