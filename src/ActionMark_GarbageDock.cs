using UnityEngine;

/// <summary>
/// Action mark garbage dock.
/// </summary>
[AddComponentMenu("Game Play/Action Mark Garbage Dock")]
public class ActionMark_GarbageDock : ActionMark {

  /// <summary>
  /// The buttons.
  /// </summary>
  static private string[] button;                    						
  /// <summary>
  /// The title.
  /// </summary>
  static private string title;                    						
  /// <summary>
  /// Whether object vehicle is looking backwards
  /// </summary>
  public bool isBackwards;

  /// <summary>
  /// The dock.
  /// </summary>
  private Dock_Garbage _dock;

  /// <summary>
  /// if claiming rubbish
  /// </summary>
  private bool isPickup;
  
  /// <summary>
  /// The result.
  /// </summary>
  int result;
  
  /// <summary>
  /// Deactivate this instance.
  /// </summary>
  public override void Deactivate() {                                                // On deactivation
        // Clearing the shared path ID on leave means a later dock lookup will not find the items
        // of this dock.
        Dock.ActivePathID = "";                                               	    // Delete path ID

        base.Deactivate();                                                        	// On deactivation
  }

  /// <summary>
  /// Activate this instance.
  /// </summary>
  public override void Activate() {                                                  // On activation

    // _dock is read here before the null check below, so a missing dock fails on this line before
    // ShowBug can report it.
    Dock.ActivePathID = _dock.PathID;                                         		// Move to target position

    if (_dock == null) BuildManager.ShowBug("ActionMark_GarbageDock.Activate() no dock assigned");// Check dock

    if (Mission.Active) {                                                            // Mission is active...
    
      // Title and button follow the current mission item, so the same dock can offer either pickup
      // or drop-off.
      SetTitle(Mission.CurrentItem.isPickup);                                        // Set title depending from task
      
    }

    // The truck is frozen before it is snapped, so the snap position is not moved again by
    // physics.
    Mission.ActiveTruck.physics.Freeze();                                           // Freeze the truck
    Mission.SnapTruckToDock();
    
                     
    if (Mission.Active) {                                                            // Mission is active...
      
      // The item lookup uses the path ID set at the top of this method, so that assignment must
      // stay before this line.
      if (Mission.ItemsByPathID.ContainsKey(Dock.ActivePathID)) {                    // When there is a matching item

        Mission.ItemsByPathID[Dock.ActivePathID].Active.ShowMessage();               // Show the target delivery or claim message


      } else {

        BuildManager.ShowBug("ActionMark_GarbageDock.Activate() no Item found for PathID");

      }

    }

    
    
    base.Activate();                                                                // Continue original function
  }

  /// <summary>
  /// Sets the title.
  /// </summary>
  /// <param name="forPickup">If set to <c>true</c> for pickup.</param>
  public void SetTitle(bool forPickup) {
 
    // isPickup is stored here; the button text is chosen from it below.
    isPickup = forPickup;                                                    // Remember task for future reference 

    // Only container and dump docks set a title; any other dock type keeps whatever static title
    // and button an earlier call left.
    if (_dock.type == DockType.GarbageContainer) {

      title = LocManager.loc["action.container.title"];

      if (forPickup) {
        
        button = new string[] {LocManager.loc["action.container.exit.pickup"]};
      
      } else {

        button = new string[] {LocManager.loc["action.container.exit.dropoff"]};

      }

    } else if (_dock.type == DockType.GarbageDump) {

        title = LocManager.loc["action.dump.title"];
        button = new string[]{LocManager.loc["action.dump.empty"]};

    }

  }


  /// <summary>
  /// Start this instance.
  /// </summary>
  void Start() {                                                                    // On instance creation

    TargetGameMode = GameMode.Truck;                                                // Set visibility flag

    // The dock must sit on the parent object; only the parent is searched, and a missing dock is
    // reported but Start goes on.
    _dock = transform.parent.GetComponent<Dock_Garbage>();							// Get the according dock

    if (_dock == null) BuildManager.ShowBug("ActionMark_GarbageDock.Start() no dock found");  // Check dock

    	// Backward marks need the truck to reverse into the dock, so a different position check is
    	// used.
    	if (isBackwards) {   															// When the mark is for a backward facing vehicle...
    	
          Check = CheckVehicleBackward;                                             // Check for truck in proper position, backwards facing but forward dock

        } else {

          Check = CheckVehicle;    							                        // Check for proper radius
     
        }

	markedAsBackwards = isBackwards;

	isVehicleMark = true;															// Mark is related to vehicles

	Range = 1.0f;                                                                 	// Set range 

	// The default drop-off text is set here so Draw has a title before any mission item is known.
	SetTitle(false);                                                                // Set title of the dock

    Initialize();                            									    // Initialize the mark
  }

  /// <summary>
  /// Update this instance.
  /// </summary>
  void Update() {
    
    // The mark only shows in the truck while no task runs and the player is not steering the
    // collector; otherwise it is hidden.
    TargetGameMode = !Mission.TaskRunning && !Actor.ControlCollector ? GameMode.Truck : GameMode.none;			// Set visibility flag

  }
  
  /// <summary>
  /// Draws the dock mark and its action screen.
  /// </summary>
  public override void Draw() {                                           			// Draw the content of the menu

    result = DrawScreenSimple(title, button);                                       // Draw dialog

    																						// Depending from result...
    if (result == 1) 																// The button was hit
    {    

      // A container dock runs the regular task, a dump empties the truck; other dock types do
      // nothing when the button is pressed.
      if ( _dock.type == DockType.GarbageContainer) {                              	// Doing task

        Mission.DoTask(false);                                                 			// ... set truck state
      
      } else if (_dock.type == DockType.GarbageDump) {                         // Emptying the truck at the dump site
        
        Mission.DoTask_GarbageDump();

      }
      
      
      	

    } 
    


  }




}
