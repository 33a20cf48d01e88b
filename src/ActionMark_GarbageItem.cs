using UnityEngine;

/// <summary>
/// Action  mark garbage  item.
/// </summary>
[AddComponentMenu("Game Play/Action Mark Garbage Item")]
public class ActionMark_GarbageItem : ActionMark   {
    /// <summary>
    /// The floor offset.
    /// </summary>
    private const float floor_offset = 0f;

    [HideInInspector]
    public string title;
    [HideInInspector]
    public string buttonUp;
    [HideInInspector]
    public string buttonOff;

    /// <summary>
    /// The buttons.
    /// </summary>
    static private string[] buttons = { "" };

  /// <summary>
  /// The item.
  /// </summary>
  public GarbageItem item;

  /// <summary>
  /// The result.
  /// </summary>
  int result;

  /// <summary>
  /// Create the specified item.
  /// </summary>
  /// <param name="item">Item.</param>
  public static ActionMark_GarbageItem Create(GarbageItem item) { // Create the GameObject

    // The mark is built from the asset prefab and sized by the item's can type, which is used as
    // an index into ContainerActionMarkerSize.
    GameObject go = RuntimeUtil.InstantiateGameObject(GameplayLibrary.AssetContainer.GetAsset("ActionMarker_GarbageItem"));    // Create gameObject from assset

    ActionMark_GarbageItem actionmark = go.AddComponent<ActionMark_GarbageItem>();	// create action mark on gameObject

    actionmark.item = item;  // Set item

    actionmark.transform.localScale = Vector3.one * GameplaySettings_Garbage.ContainerActionMarkerSize[(int)item.CanType];

    actionmark.transform.position = item.transform.position;                                   // Copy item location

    actionmark.transform.eulerAngles = item.transform.eulerAngles;                              // Copy item rotation

    // Parenting happens after the copy of world position and rotation, so the mark stays where the
    // item is.
    actionmark.transform.parent = item.transform;                                               // Attach item as new parent

   item.ActionMark = actionmark;                                                              // Tell item about the action mark

      // Types below ContainerBag get bag texts, all others can texts.
      if (item.CanType < GarbageCanType.SmallCan) {

              actionmark.title = LocManager.loc["action.item.bag.title"];
              actionmark.buttonUp = LocManager.loc["action.item.bag.pickup"];
              actionmark.buttonOff = LocManager.loc["action.item.bag.dropoff"];

         } else {

              actionmark.title = LocManager.loc["action.item.can.title"];
              actionmark.buttonUp = LocManager.loc["action.item.can.pickup"]; 
              actionmark.buttonOff = LocManager.loc["action.item.can.dropoff"]; 

         }
    
    
    return actionmark;                                                                      // Return the action mark

  }

  /// <summary>
  /// Activate this instance.
  /// </summary>
  public override void Activate() {                                                 			// On activation

    base.Activate();                                                    			// Continue original function
  }
  
  /// <summary>
  /// Deactivate this instance.
  /// </summary>
  public override void Deactivate() {                                                   	// On deactivation

    base.Deactivate();                                                        		    // On deactivation

    // The flag is reset on deactivation, so suppression does not carry over once this mark is
    // left.
    ActionManager.SuppressForOneFrame = false;                                      		// Reset flag

  }

  /// <summary>
  /// Sets the mode.
  /// </summary>
  /// <param name="s">S.</param>
  public void SetMode(bool s) { 																// Change check cast

	// true switches to the check without an angle condition; false switches to the projected
	// check.
	Check = s ? (EventCondition)CheckCollector_ItemWithoutAngle : CheckCollector_ItemProjected;

  }

  /// <summary>
  /// Start this instance.
  /// </summary>
  void Start() {        																// On instance creation

    TargetGameMode = GameMode.Ego;													// Set visibility flag
    
    // Bags use the near projected check, other cans the regular projected check.
    Check = (int)item.CanType < (int)GarbageCanType.SmallCan ? (EventCondition)CheckCollector_ItemProjected_Near : CheckCollector_ItemProjected;                                                             // Check for proper radius

    Range = 0.35f;                                       							// Set range

    // secondPriority lets the item mark be used whenever the collector is close.
    secondPriority = true;                                                          // Make mark actionable whenever close

    if (item.CanType == GarbageCanType.ContainerCan) {

        // Container cans get 1.5 times the range: 0.35 × 1.5 = 0.525.
        Range *= 1.5f;

    }

    Initialize();                                                                   // Initialize the mark 
  }

  /// <summary>
  /// Update this instance.
  /// </summary>
  void Update() {																		// On frame update
    
    // The mark shows to a collector on foot who carries nothing and the item lies free, or who
    // carries exactly this item.
    TargetGameMode = (Actor.ControlCollector && !Actor.Collector.isOnVehicle && ((!item.CarriedByPlayer && !ActorCollector.CarriesGarbageItem) || (item.CarriedByPlayer && item == ActorCollector.GarbageItemCarried))) ? GameMode.Ego : GameMode.none;       // Set visibility
  
  }

  /// <summary>
  /// Draw this instance.
  /// </summary>
  public override void Draw() {                                                 			// Draw the content of the menu

      // The item's state picks the shared button text: pickup while it lies free, drop-off while
      // it is carried.
      buttons[0] = !item.CarriedByPlayer ? buttonUp : buttonOff ;

      result = DrawScreenSimple(title, buttons);                                        // Draw dialog

      switch (result) {                                                                     // Depending from result...

        case 1 :                                                                            // One of the buttons was hit

          if (item.CarriedByPlayer) {                                                       // When carrying already
            
            item.Dropoff();                                                                 // Dropoff on ground
            
          } else {                                                                          // When not carrying

            item.Pickup();                                                                  // Attach to player

          }

          break;

      }



  }

}
