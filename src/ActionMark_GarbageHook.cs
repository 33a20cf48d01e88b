using UnityEngine;

/// <summary>
/// Action  mark garbage  hook.
/// </summary>
[AddComponentMenu("Game Play/Action Mark Garbage Hook")]
public class ActionMark_GarbageHook : ActionMark
{
	/// <summary>
	/// The floor offset.
	/// </summary>
	private const float floor_offset = 0.05f;

	/// <summary>
	/// The transform.
	/// </summary>
	private Transform t;
    
    /// <summary>
    /// The button.
    /// </summary>
    static private string[] button;                    						// Button text

  /// <summary>
  /// The buttonBag.
  /// </summary>
  static private string[] buttonBag;                        // Button text

  /// <summary>
  /// Whether object is just for cans
  /// </summary>
  public bool useForCans;	
	
	/// <summary>
	/// The hook container.
	/// </summary>
	public Transform hookContainer;

  /// <summary>
  /// The button state.
  /// </summary>
  static bool[] buttonState = new bool[] {true, false};                    

  /// <summary>
  /// The hook.
  /// </summary>
  public Mechanics_GarbageHook hook;

	/// <summary>
	/// The _vehicle.
	/// </summary>
	private Vehicle _vehicle;
	
  /// <summary>
  /// The result.
  /// </summary>
  int result;

  /// <summary>
  /// The is in can mode.
  /// </summary>
  private bool isInCanMode = true;

  /// <summary>
  /// Current Mark
  /// </summary>
  public static ActionMark_GarbageHook Current;
  
  /// <summary>
  /// Deactivate this instance.
  /// </summary>
    public override void Deactivate() {       // On deactivation

        // Current is cleared after the base deactivation, so Current is null from then on until a
        // mark activates again.
        base.Deactivate();                                                        // On deactivation
        
        Current = null;

  }

  /// <summary>
  /// Activate this instance.
  /// </summary>
    public override void Activate() {         // On activation

        // Current is set before the base activation, so code run during activation already sees
        // this mark.
        Current = this;

        base.Activate();                                                    // Continue original function
  }

  /// <summary>
  /// Remove this instance.
  /// </summary>
  void Remove() {

    // The hook container is destroyed together with this mark; both belong to the same setup.
    DestroyImmediate(hookContainer);
    DestroyImmediate(gameObject);

  }

  /// <summary>
  /// Start this instance.
  /// </summary>
  void Start() {        																// On instance creation

		
    // Only one of the two hook variants stays in a mission: the can hook is kept for can goods,
    // the bag hook for bag goods.
    if (Mission.Active) {       // Mission active...

      if (useForCans) {    // When able

        // Types below ContainerBag are bags, so the can hook is removed for them.
        if (GameplaySettings_Garbage.CanForGood(Mission.PrimaryEntry.Good) < GarbageCanType.SmallCan) {  // When not suitable

          Remove();       // Delete gameObjects

          // Returning here skips Initialize; the object is already destroyed.
          return;       // stop function

        }

      } else {

        if (GameplaySettings_Garbage.CanForGood(Mission.PrimaryEntry.Good) >= GarbageCanType.SmallCan) {  // When not suitable

          Remove();       // Delete gameObjects

          return;       // stop function

        }

        // The bag hook has no use for the can container, so it is removed.
        DestroyImmediate(hookContainer);          // Delete no longer required gameobject

      }

    }

	t = transform;																	// Cache transform
	
    TargetGameMode = GameMode.Ego;													// Set visibility flag
    
    if (useForCans) {                                                               // When part of the can hook
    
        Check = CheckCollector_Item;                                            // Check for proper radius

    } else {                                                                    // When part of the bag hook

        // The bag hook checks distance only, with no angle condition.
        Check = CheckCollector_ItemWithoutAngle;

    }

    Range = 0.3f;                                       							// Set range  

    // Set button text
    button = new string[] { LocManager.loc["action.hook.activate"], LocManager.loc["action.hook.use"] };
    buttonBag = new string[] { LocManager.loc["action.hook.bag"] };                 

    // Overwrite materials
    matOff = mat_Tool_off;
    matOn  = mat_Tool_on;

	_vehicle = t.parent.GetComponent<Vehicle>();									// Cache vehicle


    if (useForCans) {                                                                   // When part of the can hook

        // The can hook finds its mechanic under the container; the container was removed only for
        // the bag hook, so it is still there on this path.
        hook = hookContainer.GetComponentInChildren<Mechanics_GarbageHook>();

        hook.actionMark = this;

    }
        Initialize();                                                                   // Initialize the mark 
    
  }

  /// <summary>
  /// Update this instance.
  /// </summary>
  void Update() {       // On frame update

    
    if (Actor.ControlCollector && !Gameplay.LockGameplayByMechanic) {               // Player controls the collector

        if (ActorCollector.CarriesGarbageItem) {                                    // When carrying any item...

            // A bag can only be loaded by the bag hook, and only when it is not empty.
            if (ActorCollector.GarbageItemCarried.CanType < GarbageCanType.SmallCan) {      // Item cannot be loaded up

                TargetGameMode = !ActorCollector.GarbageItemCarried.isEmpty && !useForCans ? GameMode.Ego : GameMode.none;     // Set visibility

            } else {                                                                    // Item can be loaded up

                if (useForCans) {                                                           // When part ofht can hook

                    TargetGameMode = !ActorCollector.GarbageItemCarried.isEmpty ? GameMode.Ego : GameMode.none;     // Set visibility
         
                    // The mark goes back to tool mode and the item check once the collector
                    // carries a full can again.
                    if (!ActorCollector.GarbageItemCarried.isEmpty && !isInCanMode) {       // When delete mode

                        matOn = mat_Tool_on;
                        matOff = mat_Tool_off;

                        _renderer.sharedMaterial = IsActivated ? matOn : matOff;

                        isInCanMode = true;

                        Check = CheckCollector_Item;

                    }
            
                } else {

                    TargetGameMode = GameMode.none;

                }

            }

        } else {                                                                    // Nothing is carried

            if (useForCans) {                                                           // When part ofht can hook

                 // With empty hands the can hook is only shown while the hook is active.
                 TargetGameMode = hook.isActivated ? GameMode.Ego : GameMode.none;     // Set visibility

            // While the hook is active the mark switches to marker materials and a plain radius
            // check; isInCanMode keeps this switch from repeating every frame.
            if (hook.isActivated && isInCanMode) {                                  // When activated and create mode

                        matOn = mat_Marker_on;
                        matOff = mat_Marker_off;

                        _renderer.sharedMaterial = IsActivated ? matOn : matOff;

                        Check = CheckCollector;

                        isInCanMode = false;

                 }

            } else {

                TargetGameMode = GameMode.none;

            }

        }

    } else {

            TargetGameMode = GameMode.none;

    }
    
    RaycastHit hit;
    Vector3 source = t.position;                                                // Calculate the source from the object
    // The ray starts 20 units above the mark, so ground up to that height is still found.
    source.y += 20; 
    
    if (Physics.Raycast(source, Vector3.down, out hit, 100, (int)Gameplay.surfaceMask)) {            // Find the surface below

      Vector3 ground = hit.point;                                               // Temp variable

      // With the 0.05 offset, ground at y = 3.2 puts the mark at y = 3.25.
      source.y = ground.y + 0.0f + floor_offset;                                          // Slightly above the ground

      t.position = new Vector3(t.position.x, source.y, t.position.z);           // Set new position

    }

  }

  /// <summary>
  /// Draws the dock mark and its action screen.
  /// </summary>
  public override void Draw() {                                                 // Draw the content of the menu

    if (ActorCollector.CarriesGarbageItem && ActorCollector.GarbageItemCarried.CanType < GarbageCanType.SmallCan) {   // When allowed on this item...

      result = DrawScreenSimple(LocManager.loc["action.hook.title"], buttonBag);

      switch (result) {                                                         // Depending from result...

        case 1 :                                                                // One of the buttons was hit

          ActorCollector.GarbageItemCarried.LoadBag();                                   // Unload the item

          break;

      }

    } else {                                                                    // No bags

      // Button 1 toggles the hook; button 2 is only enabled while the hook is active and a full
      // item is carried.
      button[0] = !hook.isActivated ? LocManager.loc["action.hook.activate"] : LocManager.loc["action.hook.deactivate"];

      buttonState[1] = hook.isActivated && ActorCollector.CarriesGarbageItem && !ActorCollector.GarbageItemCarried.isEmpty;

      result = DrawScreenAdvanced(LocManager.loc["action.hook.title"], button, buttonState);   // Draw dialog

      switch (result) {                                                         // Depending from result...

        // Case 2 reads the hook state when the button is pressed and toggles it.
        case 2 :                                                                // One of the buttons was hit

          if (hook.isActivated) {                                               // When hook is active

            hook.Deactivate();                                                  // Unload the item

          } else {                                                              // Hook is not active

            hook.Activate();                                                    // Activate the item

          }

          break;

        case 1 :

        // Case 1 is only enabled while a full item is carried, so the carried item here is not
        // null.
        hook.Hook(ActorCollector.GarbageItemCarried);                                            // Get playersCollector and update it

                break;

      }

    }

  }
}
