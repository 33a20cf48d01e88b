using UnityEngine;

/// <summary>
/// Action mark grain dock.
/// </summary>
[AddComponentMenu("Game Play/Action Mark Grain Dock")]
public class ActionMark_SiloDock : ActionMark {

  /// <summary>
  /// The buttons.
  /// </summary>
  static private string[] buttons;                    						// Button text                   
  /// <summary>
  /// The title.
  /// </summary>
  static private string title;                    						// Title text
  /// <summary>
  /// Whether object vehicle is looking backwards
  /// </summary>
  public bool isBackwards;

  /// <summary>
  /// The dock.
  /// </summary>
  private Dock_Silo _dock;

  /// <summary>
  /// If is for pickup
  /// </summary>
  [HideInInspector]
  public bool isPickup;																//  Load or unload
  
  /// <summary>
  /// The result.
  /// </summary>
  int result;

  /// <summary>
  /// The button state.
  /// </summary>
  static bool[] buttonState = new bool[] {true, false, true, false};                    

  /// <summary>
  /// Sets the title.
  /// </summary>
  /// <param name="target">Target.</param>
  /// <param name="forPickup">If set to <c>true</c> for pickup.</param>
  public static void SetTitle(ActionMark_SiloDock target, bool forPickup) {
 
    target.isPickup = forPickup;                                                    // Remember whether to load or unload

    // The third button reads load or unload depending on isPickup; the array is static and shared
    // by all silo marks.
    buttons = new string[] { LocManager.loc["actionmark.graindock.open"], LocManager.loc["actionmark.graindock.close"],

        !target.isPickup ? LocManager.loc["actionmark.graindock.unload"] : LocManager.loc["actionmark.graindock.load"],

        LocManager.loc["actionmark.manager"]
    };
                                                      // Set title
    	
    title = LocManager.loc["actionmark.graindock.title"];
  }

  /// <summary>
  /// Deactivate this instance.
  /// </summary>
  public override void Deactivate() {                                                // On deactivation

    // Clearing the shared path ID on leave means later dock lookups will not find this dock's
    // items.
    Dock.ActivePathID = "";                                               	    	// Delete path ID

    // The active silo is closed down before the base deactivation.
    if (Mechanics_Silo.Active) {                                                  	// When a silo is there

      Mechanics_Silo.Active.Deactivate();                                           // De-activate silo mechanic

    }
  
    base.Deactivate();                                                        		// On deactivation
  }

  /// <summary>
  /// Activate this instance.
  /// </summary>
  public override void Activate() {                                                  // On activation

	if (_dock == null) BuildManager.ShowBug("ActionMark_CargoDock.Activate() no dock assigned");// Check dock

    // The truck is frozen and snapped before the path ID is set; the item lookup below needs that
    // path ID.
    Mission.ActiveTruck.physics.Freeze();                                           // Freeze the truck

    Mission.SnapTruckToDock();

    Dock.ActivePathID = _dock.PathID;                                               // Move to target position

    if (Mission.Active) {                                                            // Mission is active...

        if (Mission.ItemsByPathID.ContainsKey(Dock.ActivePathID)) {                     // When there is a matching item

            SetTitle(this, Mission.ItemsByPathID[Dock.ActivePathID].Active.isPickup);   // Show the claim message in its variant

            Mission.ItemsByPathID[Dock.ActivePathID].Active.ShowMessage();              // Show load or unload message

            // The silo mechanic is taken from the tow or from the truck, whichever the mission
            // targets, so Mechanics_Silo.Active is set before Draw runs.
            if (Mission.TowIsTarget) {                                                  // When to do task at the tow...

              ((Mechanics_Silo)Mission.ActiveTruck.attachedTow.loadingMechanic).Activate();    // ... get the silo at the tow

            } else {

              ((Mechanics_Silo)Mission.ActiveTruck.loadingMechanic).Activate();                // ... get the silo at the truck

            }

        } else {

            BuildManager.ShowBug("ActionMark_CargoDock.Activate() no Item found for PathID");

        }

    }

    base.Activate();                                                                // Continue original function
  }

  /// <summary>
  /// Start this instance.
  /// </summary>
  void Start() {                                                                    // On instance creation

    TargetGameMode = GameMode.Truck;                                                // Set visibility flag

    if (isBackwards) {   															// When the mark is for a backward facing vehicle...
    
          Check = CheckVehicleBackwardDock;                                         // Check for truck in proper position, backwards facing but forward dock

      } else {

          Check = CheckVehicle;    							                        // Check for proper radius
     
      }

    SecondaryCheck = CheckTowBackward;                                              // Check for tow (as secondary unit) to be backwards

	markedAsBackwards = isBackwards;

	isVehicleMark = true;															// Mark is related to vehicles

	Range = 1.0f;                                                                 	// Set range 

    _dock = transform.parent.GetComponent<Dock_Silo>();							    // Get the according dock

    // The dock is looked up on the grandparent when the parent has none.
    if (_dock == null) _dock = transform.parent.parent.GetComponent<Dock_Silo>(); 

    if (_dock == null) BuildManager.ShowBug("ActionMark_CargoDock.Start() no dock found");  // Check dock

	SetTitle(this, false);                                                          // Set title of the dock

    Initialize();                            									    // Initialize the mark

    SetMode();
  }

  /// <summary>
  /// Draws the dock mark and its action screen.
  /// </summary>
  public override void Draw() {                                           			// Draw the content of the menu

	// Open and close are enabled as opposites; dump is enabled only while the silo is open and the
	// dock is not completed.
	buttonState[0] = !Mechanics_Silo.Active.isOpen;
	buttonState[1] = Mechanics_Silo.Active.isOpen;
    buttonState[2] = Mechanics_Silo.Active.isOpen && !_dock.completed;


    result = DrawScreenAdvanced(title, buttons, buttonState);                                       // Draw dialog

																						// Depending from result...
    switch (result) 																// One of the buttons was hit
    {

		// The result numbers are tied to the button order set in SetTitle.
		case 1 :                                                                    // Open Dock

			ActionManager.ShowActionScreen(StateMachine.GameMode.ToString(). ToLower());                                  // Show ingame menu when entering a dock        

          	break;

		case 2 :                                                                   // Dump grain

       		Mission.DoTask_Manual_Silo();
          
          	break;

        case 3 :                                                                   // Close Lid

            Mechanics_Silo.Active.Close();
          
            break;

        case 4 :                                                                   // Open Lid

            Mechanics_Silo.Active.Open();
          
            break;
    }

  }

}
