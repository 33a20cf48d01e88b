using UnityEngine;

/// <summary>
/// Action  mark garbage  hook front.
/// </summary>
[AddComponentMenu("Game Play/Action Mark Garbage Hook Front")]
public class ActionMark_GarbageHook_Front : ActionMark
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
  /// The button state.
  /// </summary>
  static bool[] buttonState = new bool[] {true, false};                    	

  /// <summary>
  /// The hook.
  /// </summary>
  public Mechanics_GarbageHook_Front hook;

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
  public static ActionMark_GarbageHook_Front Current;
  
  /// <summary>
  /// Deactivate this instance.
  /// </summary>
    public override void Deactivate() {       // On deactivation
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
  /// Start this instance.
  /// </summary>
  void Start() {        																// On instance creation

	t = transform;																	// Cache transform
	
    TargetGameMode = GameMode.Ego;													// Set visibility flag

        Check = CheckCollector_Item;

    // The front hook uses a range of 0.6, twice the 0.3 of the side hook.
    Range = 0.6f;                                       							// Set range  

    // Set button text
    button = new string[] { LocManager.loc["action.hook.activate"], LocManager.loc["action.hook.use"] };
                    
    // Overwrite materials
    matOff = mat_Tool_off;
    matOn  = mat_Tool_on;

	_vehicle = t.parent.GetComponent<Vehicle>();									// Cache vehicle

        Initialize();

  }

  /// <summary>
  /// Update this instance.
  /// </summary>
  void Update() {       // On frame update
    
    if (Actor.ControlCollector && !Gameplay.LockGameplayByMechanic) {               // Player controls the collector

        if (ActorCollector.CarriesGarbageItem) {                                    // When carrying any item...

                // Unlike the side hook, the front hook accepts any full item, of any can type.
                TargetGameMode = !ActorCollector.GarbageItemCarried.isEmpty ? GameMode.Ego : GameMode.none;     // Set visibility
         
                if (!ActorCollector.GarbageItemCarried.isEmpty && !isInCanMode) {       // When delete mode

                        matOn = mat_Tool_on;
                        matOff = mat_Tool_off;

                        _renderer.sharedMaterial = IsActivated ? matOn : matOff;

                        isInCanMode = true;

                        Check = CheckCollector_Item;

                }
            
        } else {                                                                    // Nothing is carried

                 TargetGameMode = hook.isActivated ? GameMode.Ego : GameMode.none;     // Set visibility

            // While the hook is active the mark switches to marker materials and a plain radius
            // check; isInCanMode keeps the switch from repeating.
            if (hook.isActivated && isInCanMode) {                                  // When activated and create mode

                        matOn = mat_Marker_on;
                        matOff = mat_Marker_off;

                        _renderer.sharedMaterial = IsActivated ? matOn : matOff;

                        Check = CheckCollector;

                        isInCanMode = false;

                 }

        }

    } else {

            TargetGameMode = GameMode.none;

    }
    
    RaycastHit hit;
    Vector3 source = t.position;                                                // Calculate the source from the object
    // The ray starts at a fixed height of 100, not relative to the mark, so any surface below 100
    // is found within the 200 range.
    source.y = 100; 
    
    if (Physics.Raycast(source, Vector3.down, out hit, 200, (int)Gameplay.surfaceMask)) {            // Find the surface below

      source.y = hit.point.y + 0.0f + floor_offset;                                          // Slightly above the ground

      // All of source is written back, so x and z match the current position and only the height
      // changes.
      t.position = source;           // Set new position

    }
  }

  /// <summary>
  /// Draws the dock mark and its action screen.
  /// </summary>
  public override void Draw() {                                                 // Draw the content of the menu

      button[0] = !hook.isActivated ? LocManager.loc["action.hook.activate"] : LocManager.loc["action.hook.deactivate"];

      // Button 2 is only enabled while the hook is active and a full item is carried.
      buttonState[1] = hook.isActivated && ActorCollector.CarriesGarbageItem && !ActorCollector.GarbageItemCarried.isEmpty;

      result = DrawScreenAdvanced(LocManager.loc["action.hook.title"], button, buttonState);   // Draw dialog

      switch (result) {                                                         // Depending from result...

        case 2 :                                                                // One of the buttons was hit
          if (hook.isActivated) {                                               // When hook is active
            hook.Deactivate();                                                  // Unload the item

          } else {                                                              // Hook is not active
            hook.Activate();                                                    // Activate the item

          }

          break;

        case 1 :

        hook.Hook(ActorCollector.GarbageItemCarried);                                            // Get playersCollector and update it

                break;

      }


  }
}
