/*
 * Keeps a static list of localised tutorial pages with a 1-based current page, and draws the
 * current page in a panel pinned to the bottom of the screen. Pages are added with or without
 * showing the panel; Next and Prev page through them, and going back from the first page closes
 * the panel. Initialize must run before any other call, because the list is created there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("UI/UI Tutorial")]
public class UITutorial : UIBrick {

  public static readonly bool isUsed = true;

  public static int displayedScreen = 0;
  public static bool canBeActivated = true;

  /// <summary>
  /// 1-based index into tutorials; any value of 0 or less means no page is selected, and OnGUI then
  /// draws only the title.
  /// </summary>
  public static int currentScreen = -1;
  public static List<string> tutorials;

  /// <summary>
  /// Called by UIManager.Initialize: starts with no screens.
  /// </summary>
  public static void Initialize(){
    tutorials = new List<string>(32);
    currentScreen = -1;
  }

  private static bool _visible = false;
  public static bool Visible{
    get {
      return _visible;
    }
    
    // With no pages the panel is forced hidden whatever is assigned; every assignment shows or
    // hides the "tutorial" brick and plays a click, even when the value does not change.
    set {
      if (screenCount < 1 ) {
        _visible = false;
      }else{
        _visible = value;
      }

      if (_visible) {
        UIManager.ShowBrick("tutorial");
      } else {
       UIManager.HideBrick("tutorial");
      }

      UIManager.PlaySoundClick();
    }
  } 

  public GUIStyle box;
  public GUIStyle text;
  public GUIStyle img;
  public GUIStyle title;
  public GUIStyle footer;
  
  private static Rect pos = new Rect(0, 0, 830, 384);

  public static bool HasScreens{
    get{
      return tutorials.Count > 0;
    }
  }

  public static void AddScreen(string tx){
    // At 32 pages the last page is dropped before the new one is appended, so the count stays 32.
    if(tutorials.Count >= 32){
      tutorials.RemoveAt(tutorials.Count - 1);
    }			
    // Stores the localised text for the key tx, not the key itself.
    tutorials.Add(LocManager.loc[tx]);
  }

  public static void AddScreenAndShow(string tx){
    if(tutorials.Count >= 32){
      tutorials.RemoveAt(tutorials.Count - 1);
    }
    
    // Resets to page 1 only when the index is out of range, e.g. -1 after Initialize; a valid
    // index keeps the reader on the page they were on.
    if (currentScreen < 1 || currentScreen > tutorials.Count + 1){
      currentScreen = 1;
    }
    tutorials.Add(LocManager.loc[tx]);
    Visible = true;
  }

  public static void ClearScreens(){
      tutorials.Clear();
      Visible = false;
  }
  
  public static int screenCount{
    get{
      return tutorials.Count;
    }
  }

  /// <summary>
  /// Stops at the last page, and plays the click only when the page actually advances.
  /// </summary>
  public static void NextScreen(){
    if (currentScreen < screenCount){
      UIManager.PlaySoundClick();
      currentScreen++;
    }
  } 
  
  /// <summary>
  /// On page 1 or before, closes the panel and blocks reactivation until ResetActivatable resumes;
  /// the coroutine runs on StateMachine.instance because a static method has no component of its
  /// own to run it.
  /// </summary>
  public static void PrevScreen(){
    if (currentScreen > 1){
      currentScreen--;
    }else{
      Visible = false;
      canBeActivated = false;
      StateMachine.instance.StartCoroutine(ResetActivatable());
    }
    UIManager.PlaySoundClick();
  }

  void Update(){
    if (isUsed == false){
      this.enabled = false;
    }
  }

  
  /// <summary>
  /// Any yield value that Unity does not treat specially, such as 2, resumes on the next frame, so
  /// canBeActivated comes back one frame later.
  /// </summary>
  public static IEnumerator ResetActivatable() {
    yield return 2;
    canBeActivated = true;
  }



  string footerStr;
  void OnGUI(){
    if (this.gameObject.active == false || isReady == false || Visible == false) return;
    uiColor.a = alpha;
    GUI.depth = uiLayer;
    GUI.color = uiColor;

    // Sets y to the screen height minus the panel's 384-pixel height, which pins the panel to the
    // bottom edge.
    pos.y = Screen.height - 384;

    
    GUILayout.BeginArea(pos,box);
    if (screenCount>1){
      GUILayout.Label(string.Format(LocManager.loc["hud.tutorial.screens"], currentScreen, screenCount), title);
    }else{
      GUILayout.Label(LocManager.loc["hud.tutorial.simple"], title);
    }

    if (currentScreen > 0)  {
      GUILayout.BeginHorizontal();
      GUILayout.Label(tutorials[currentScreen - 1], text);
      GUILayout.Label(tutorials[currentScreen - 1], img);
      
      GUILayout.EndHorizontal();
      // Picks the footer by position: footer2 when there is a single page, footer1 on the first of
      // several pages, footer4 on the last (e.g. page 3 of 3), and footer3 otherwise.
      if (currentScreen < 2 && screenCount < 2){
        footerStr = LocManager.loc["hud.tutorial.footer2"];
      }else if (currentScreen < 2){
        footerStr = LocManager.loc["hud.tutorial.footer1"];
      }else if (currentScreen == screenCount){
        footerStr = LocManager.loc["hud.tutorial.footer4"];
      }else{
        footerStr = LocManager.loc["hud.tutorial.footer3"];
      }
      GUILayout.Label(footerStr , footer);

      
    }

    GUILayout.EndArea();    

  }
}
