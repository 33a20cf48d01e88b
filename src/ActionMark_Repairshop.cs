using UnityEngine;

/// <summary>
/// Action  mark repairshop.
/// </summary>
[AddComponentMenu("Game Play/Action Mark Repairshop")]
public class ActionMark_Repairshop : ActionMark
{
  /// <summary>
  /// The buttons.
  /// </summary>
  static private string[] buttons;                    						// Button texts

  /// <summary>
  /// The button state.
  /// </summary>
  static bool[] buttonState = new bool[] {true, true};                    	// State

  /// <summary>
  /// The result.
  /// </summary>
  int result;
  
  /// <summary>
  /// Draw this instance.
  /// </summary>
  public override void Draw() {													// Draw the content of the menu
    
	// Repair is only enabled while the vehicle is damaged; upgrade is always enabled.
	buttonState[0] = ActorPlayer.Truck.hangarVehicle.damage > 0;                    // Active repair button

	buttonState[1] = true;			                                                // Active upgrade button

    result = DrawScreenAdvanced(LocManager.loc["actionmark.repairshop.title"], buttons, buttonState);		// Draw dialog

    switch (result) {															// When upgrade is hit...

        // Result 1 opens the modify dialog, result 2 the repair dialog, which is the reverse of
        // the state order above.
        case 1 :

          Dialogs.Show_Vehicle_Modify(ActorPlayer.Truck.hangarVehicle);					// Show the dialog

          break;

		case 2 :

         Dialogs.Show_Vehicle_Repair(ActorPlayer.Truck.hangarVehicle);					// Show the dialog

          break;
    }

  }

  /// <summary>
  /// Start this instance.
  /// </summary>
  void Start() {        																// On instance creation

    Range = 1.0f;                                       							// Set range  
    TargetGameMode = GameMode.Truck;												// Set visibility flag
    Check = CheckVehicle;															// Check for proper radius

    matOff = mat_Action_off;														// Set different material for active and inactive state
    matOn = mat_Action_on;

    Initialize();                                                                   // Initialize the mark

    // Button text is set after Initialize.
    buttons = new string[] {LocManager.loc["actionmark.repairshop.button1"] , LocManager.loc["actionmark.repairshop.button2"]};

  }
}
