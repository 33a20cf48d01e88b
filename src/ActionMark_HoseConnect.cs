using UnityEngine;

/// <summary>
/// Action  mark hose  connect.
/// </summary>
[AddComponentMenu("Game Play/Action Mark Hose Connect")]
public class ActionMark_HoseConnect : ActionMark
{

    /// <summary>
    /// The button.
    /// </summary>
    static private string[] button;

  /// <summary>
  /// The button state.
  /// </summary>
  static bool[] buttonState = new bool[] { true, false };

  /// <summary>
  /// The result.
  /// </summary>
  int result;

    #region Action mechanics  

  /// <summary>
  /// Deactivate this instance.
  /// </summary>
  public override void Deactivate() {       // On deactivation

        base.Deactivate();                                                        // On deactivation
  }

  /// <summary>
  /// Activate this instance.
  /// </summary>
  public override void Activate() {         // On activation
        base.Activate();                                                    // Continue original function
  }

  /// <summary>
  /// Start this instance.
  /// </summary>
  void Start() {        																// On instance creation

    TargetGameMode = GameMode.Ego;													// Set visibility flag
    
    Check = CheckPlayer;															// Check for proper radius

    Range = 0.3f;                                       							// Set range

    // Overwrite materials
    matOff = mat_Tool_off;
    matOn = mat_Tool_on;

    // Compose button text
    button = new string[] {LocManager.loc["actionmark.dock.open"],LocManager.loc["actionmark.dock.close"] };
    
    Initialize();                                                                   // Initialize the mark 
    
  }



  /// <summary>
  /// Update this instance.
  /// </summary>
  void Update() {
    
    // The mode is reset to none every frame, so this mark is never shown.
    TargetGameMode = GameMode.none;
  }

  /// <summary>
  /// Draws the dock mark and its action screen.
  /// </summary>
  public override void Draw() {                                     // Draw the content of the menu

    result = DrawScreenAdvanced(LocManager.loc["actionmark.dock.title"], button, buttonState);     // Draw dialog

        // Both results are accepted but nothing happens in either case.
        if (result == 2) {
        } else if (result == 1){
        }

  }
    #endregion
}
