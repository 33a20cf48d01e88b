using UnityEngine;

[AddComponentMenu("UI/UI Sector")]
public class UISector : UIBrick {

  public Rect ScreenSector;
  public float fixedWidth;
  public Rect Position{
    get {
      // Computed once and cached; it is only recomputed while _positionNeedsUpdate is true.
      if (_positionNeedsUpdate){
        // the very first and normal case: this sector is connected to the screen dimensions
        if (fixedWidth < 1 ) {
          int width = (int)Mathf.Floor(ScreenSector.width * SectorWidth);
          if (width == 0) width = 1;

          int height = (int)Mathf.Floor(ScreenSector.height * SectorHeight);
          if (height == 0) height = 1;

          int x = (int)Mathf.Floor(ScreenSector.x * SectorWidth);
          int y = (int)Mathf.Floor(ScreenSector.y * SectorHeight);
          _position = new Rect(x, y, width, height);
          Debug.Log("UISector:"+this+" position updated to:" + _position);
        }else{
          // On screens narrower than 768 the width and height are doubled and the rect is centered
          // horizontally.
          if (Screen.width < 768){
            int height = (int)Mathf.Floor(Screen.height * SectorHeight * 2.0f);
            if (height == 0) height = 1;

            int x = (int)Mathf.Floor((Screen.width - fixedWidth*2) * 0.5f);
            // This subtracts the full height, so the rect sits on the bottom
            // screen edge.
            int y = (int)Mathf.Floor(Screen.height - height);
            _position = new Rect(x, y, fixedWidth*2, height);
            Debug.Log("UISector:"+this+" position updated to:" + _position);
          }else{      
            int height = (int)Mathf.Floor(Screen.height * SectorHeight);
            if (height == 0) height = 1;

            int x = (int)Mathf.Floor(Screen.width * 0.5f - fixedWidth);
            int y = (int)Mathf.Floor(Screen.height - height);
            _position = new Rect(x, y, fixedWidth, height);
            Debug.Log("UISector:"+this+" position updated to:" + _position);
          }
        }

        _positionNeedsUpdate = false;
      }
      return _position;
    }
    // The setter only logs, so the assigned value is discarded.
    set {
      Debug.Log("UISector:"+this+" position new Set Method: "+value);
    }
  }

  public Texture2D Background;
  public ScaleMode BackgroundMode = ScaleMode.ScaleToFit;
  [HideInInspector]
  public UIBrick[] childs;
  public UIBrick[] Dependants;

  private bool _positionNeedsUpdate = true;
  // we need late bound position because the resolution is set on the second frame.
  private Rect _position;

  /// <summary>
  /// ScreenSector is laid out on a 1024x768 screen: the factor from its x and width to pixels.
  /// </summary>
  public static float SectorWidth { get { return Screen.width / 1024f; } }
  /// <summary>
  /// The factor from ScreenSector's y and height (of 768) to pixels.
  /// </summary>
  public static float SectorHeight { get { return Screen.height / 768f; } }

  void Start() {
    childs = GetComponentsInChildren<UIBrick>(true);
  }


  void OnGUI() {
    if (this.gameObject.active == false || isReady == false) return;

    uiColor.a = alpha;
    GUI.color = uiColor;
    GUI.depth = uiLayer;

    if (Background != null){
      GUI.DrawTexture(Position, Background, BackgroundMode);
    }
  }

}
