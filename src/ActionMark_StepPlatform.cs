using UnityEngine;

/// <summary>
/// Action  mark  step platform.
/// </summary>
[AddComponentMenu("Game Play/Action Mark Step Platform")]
public class ActionMark_StepPlatform : ActionMark
{
  /// <summary>
  /// The platform.
  /// </summary>
  public Mechanics_StepPlatform platform;

  /// <summary>
  /// The result.
  /// </summary>
  int result;

    #region Action mechanics  

  /// <summary>
  /// Start this instance.
  /// </summary>
  void Start() {        																// On instance creation

    TargetGameMode = GameMode.Ego;													// Set visibility flag
    
    Check = CheckCollector;															// Check for proper radius

    isVehicleMark = false;															// No need to check for vehicle in position

    // The platform receives this transform, so the platform can find its mark.
    platform.actionMark = transform;												// Tell platform about it 

    Range = 0.3f;                                       							// Set range  

    Initialize();                                                                   // Initialize the mark 
  }

  /// <summary>
  /// Activate this instance.
  /// </summary>
  public override void Activate() {                                                 // On activation



        base.Activate();                                                    // Continue original function
  }
  
  /// <summary>
  /// Deactivate this instance.
  /// </summary>
  public override void Deactivate() {                                                // On deactivation

        base.Deactivate();                                                        // On deactivation
  }

  /// <summary>
  /// Update this instance.
  /// </summary>
  void Update() {

    // The mark only shows when the collector is on foot, carries nothing, no hook is active and
    // the hatch cannot be activated; it then uses the current game mode.
    TargetGameMode = (Actor.ControlCollector && !Actor.Collector.isOnVehicle && ActorCollector.CarriesGarbageItem != true && Mechanics_GarbageHook.HooksActive <= 0 && Mechanics_GarbageHatch.AllowActivation != true ) ? (GameMode)StateMachine.GameMode : GameMode.none;     // Set visibility

  }

  /// <summary>
  /// Draw this instance.
  /// </summary>
  public override void Draw() {                                     // Draw the content of the menu

    result = DrawScreenSimple(LocManager.loc["action.step.title"],
                                                        new string[] {
                                                            Actor.Collector.isOnVehicle ? LocManager.loc["action.step.down"] : LocManager.loc["action.step.up"]
                                                            });     // Draw dialog

    if (result == 1) {																// When button is hit
		
		// Only stepping up is done here; pressing the button while already on the vehicle does
		// nothing.
		if (!Actor.Collector.isOnVehicle) {											// When going up to the platform...

        	Actor.Collector.StepOnPlatform(platform);					    		// Let the collector get on the platform
		}

    }
  }

    #endregion
}
