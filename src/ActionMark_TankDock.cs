using UnityEngine;

/// <summary>
/// Action  mark  tank dock.
/// </summary>
[AddComponentMenu("Game Play/Action Mark Tank Dock")]
public class ActionMark_TankDock : ActionMark
{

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
  private Dock _dock;

  /// <summary>
  /// The result.
  /// </summary>
  int result;

  /// <summary>
  /// Sets the title.
  /// </summary>
  /// <param name="forPickup">If set to <c>true</c> for pickup.</param>
  /// <param name="goodClass">Good class.</param>
  /// <param name="type">Type.</param>
  public static void SetTitle(bool forPickup, CargoGoodClass goodClass, DockType type) {
 
   // Fluid goods get tank texts, every other good class cargo texts; the button order stays the
   // same.
   if (goodClass == CargoGoodClass.Fluid) {                                    // When used for fluids...

        buttons = new string[] {LocManager.loc["actionmark.tankdock.auto"], LocManager.loc["actionmark.tankdock.manual"], LocManager.loc["actionmark.manager"] }; // Set distinct buttons   

      title = LocManager.loc["actionmark.tankdock.title"];
         
    } else {

        buttons = new string[] {LocManager.loc["actionmark.cargodock.auto"], LocManager.loc["actionmark.cargodock.manual"], LocManager.loc["actionmark.manager"] };                                                      // Show manual button

      title = LocManager.loc["actionmark.cargodock.title"];

    } 
   

  }

  /// <summary>
  /// Deactivate this instance.
  /// </summary>
  public override void Deactivate() {                                                // On deactivation

    Dock.ActivePathID = "";                                               	    	// Delete path ID

    base.Deactivate();                                                        		// On deactivation
  }

  /// <summary>
  /// Activate this instance.
  /// </summary>
  public override void Activate() {                                                  // On activation

	if (_dock == null) BuildManager.ShowBug("ActionMark_CargoDock.Activate() no dock assigned");// Check dock

    // _dock is read here after a null check that only reports, so a missing dock still fails on
    // this line.
    Dock.ActivePathID = _dock.PathID;                                               // Move to target position

    if (Mission.Active) {                                                            // Mission is active...

        if (Mission.ItemsByPathID.ContainsKey(Dock.ActivePathID)) {                     // When there is a matching item

            SetTitle(Mission.ItemsByPathID[Dock.ActivePathID].Active.isPickup, Mission.ItemsByPathID[Dock.ActivePathID].Active.Entry.GoodClass, _dock.type);                                                // Set title

            Mission.ItemsByPathID[Dock.ActivePathID].Active.ShowMessage();              // Show load or unload message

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
    
          Check = CheckVehicleBackward;                                             // Check for truck in proper position, backwards facing but forward dock

      } else {

          Check = CheckVehicle;    							                        // Check for proper radius
     
      }

    SecondaryCheck = CheckTowBackward;                                              // Check for tow (as secondary unit) to be backwards

	markedAsBackwards = isBackwards;

	isVehicleMark = true;															// Mark is related to vehicles

	Range = 1.0f;                                                                 	// Set range 

    _dock = transform.parent.GetComponent<Dock>();							    // Get the according dock

    // The dock is looked up on the grandparent when the parent has none.
    if (_dock == null) _dock = transform.parent.parent.GetComponent<Dock>();        // Otherwise get the dock from the grandparent

    if (_dock == null) BuildManager.ShowBug("ActionMark_CargoDock.Start() no dock found");  // Check dock

	// The default uses the fluid texts until a mission item sets its own good class.
	SetTitle(false, CargoGoodClass.Fluid, _dock.type);                                      // Set title of the dock

    Initialize();                            									    // Initialize the mark

    SetMode();
  }

  /// <summary>
  /// Draws the dock mark and its action screen.
  /// </summary>
  public override void Draw() {                                           			// Draw the content of the menu

    result = DrawScreenSimple(title, buttons);                                       // Draw dialog

																						// Depending from result...
    switch (result) 																// One of the buttons was hit
    {

		case 1 :

			ActionManager.ShowActionScreen(StateMachine.GameMode.ToString(). ToLower());                                  // Show ingame menu when entering a dock        

          	break;

		case 2 :

        // Case 2 calls DoTask(false) and case 3 DoTask(true), in the button order of SetTitle.
        Mission.DoTask(false);

					break;

		case 3 :
        

		    Mission.DoTask(true);


          	break;

    }

  }

}
