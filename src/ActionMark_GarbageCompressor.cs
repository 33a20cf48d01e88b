using UnityEngine;

/// <summary>
/// Action  mark  garbage  compressor.
/// </summary>
[AddComponentMenu("Game Play/Action Mark Garbage Compressor")]
public class ActionMark_GarbageCompressor : ActionMark
{

  /// <summary>
  /// The compressor.
  /// </summary>
  public Mechanics_GarbageCompressor compressor;

  /// <summary>
  /// The buttons.
  /// </summary>
  static private string[] buttons;                    						// Button text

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
    
    
    // Button text is looked up after Initialize, so it is filled only once Start has run; the
    // array is static, so every compressor mark shares it.
    buttons = new string[] {LocManager.loc["action.compressor.use"]};                 // Set buttons
	}

  /// <summary>
  /// Update this instance.
  /// </summary>
  void Update() {
    
    // When the compressor cannot be activated or the collector is busy, the mark is switched to
    // Truck mode, which keeps it out of the on-foot view.
    TargetGameMode = (compressor.AllowActivation && ActorCollector.AvailableForActions) ? GameMode.Ego : GameMode.Truck;

  }

  /// <summary>
  /// Draw this instance.
  /// </summary>
  public override void Draw() {

    result = DrawScreenSimple(LocManager.loc["action.compressor.title"], buttons);



    // A result of 1 means the single button was pressed; any other value leaves the compressor
    // untouched.
    switch (result) {

        case 1 :

          compressor.Compress();

           break;  

    }

  }




}
