using UnityEngine;

/// <summary>
/// Action mark garbage hatch.
/// </summary>
[AddComponentMenu("Game Play/Action Mark Garbage Hatch")]
public class ActionMark_GarbageHatch : ActionMark {

    /// <summary>
    /// The hatch.
    /// </summary>
    public Mechanics_GarbageHatch hatch;

    /// <summary>
    /// The hold.
    /// </summary>
    public VolumeCargoHold hold;
  
    /// <summary>
    /// The buttons.
    /// </summary>
    static private string[] buttons;                    

    /// <summary>
    /// The result.
    /// </summary>
    int result;

  /// <summary>
  /// Start this instance.
  /// </summary>
  void Start() {        																// On instance creation

    TargetGameMode = GameMode.Ego;													// Set visibility flag
    
	Check = CheckCollector;															// Check for proper radius

    Range = 0.3f;                                       							// Set range  


    Initialize();                                                                   // Initialize the mark 
    
    // Start fills in a default; Draw swaps the text every frame to match the hatch state.
    buttons = new string[] {LocManager.loc["action.garbagehatch.close"]};                 // Set default buttons
  
   }

  /// <summary>
  /// Update this instance.
  /// </summary>
  void Update() {
    
    // AllowActivation is static, so it applies to every hatch mark at once.
    TargetGameMode = (Mechanics_GarbageHatch.AllowActivation && ActorCollector.AvailableForActions) ? GameMode.Ego : GameMode.none;

  }

  /// <summary>
  /// Draw this instance.
  /// </summary>
  public override void Draw() {

	// The shared button text is rewritten on each draw so it matches the current hatch state.
	buttons[0] = !hatch.isOpen ? LocManager.loc["action.garbagehatch.open"] : LocManager.loc["action.garbagehatch.close"];

	result = DrawScreenSimple(LocManager.loc["action.garbagehatch.title"], buttons);

    switch (result) {

        case 1 :

            if (!hatch.isOpen) {

                // Opening needs the dock of the current mission item; this line assumes a mission
                // is running and its dock is a Dock_Garbage.
                hatch.Open((Dock_Garbage)Mission.CurrentItem.dockInfo.dock);

            }
            else {

                hatch.Close();
            
            }

           break;  

    }

  }
}
