/*
 * Switches a driven hinge joint between a tight and a loose swing range from one held control.
 * Start fills the two shared limit sets, and Update applies one of them only when the control's
 * state changes while a driver is present.
 */
using UnityEngine;

[AddComponentMenu("Game Play/Cargo Utility")]
[RequireComponent(typeof(BoxCollider))]
public class CargoUtility : Vehicle {



  public string name;
  public CargoUtilityType Type;


  public float maxLiftingWeight;
  public float carrierDistance = 1;

  public BoxCollider scanner;


  /* mobile controllers */
  public AnimationTarget[] lookAtHands;
  /* attachment point for free cams  */
  public Transform fixHandLeft;
  public Transform fixHandRight;

  static JointLimits limits;
  static JointLimits noLimits;

  bool limited;
  bool limitKey;

  void Start(){
    limits = new JointLimits();
    limits.min = -1f;
    limits.max = 1f;

    noLimits = new JointLimits();
    noLimits.min = -45f;
    noLimits.max = 45f;  
  }


  void Update(){
    if (HasDriver){
      limitKey = InputManager.GetControlPressed("forklift.push");

      // Reassigns the joint only on a change of state, so holding the control keeps ±1° with the
      // spring on and releasing it restores ±45° with the spring off.
      if (limited != limitKey){
        Debug.Log("TransportUtility.Update()");
        if (limitKey){
          hingeJoint.limits = limits;
          hingeJoint.useSpring = true;
        }else{
          hingeJoint.limits = noLimits;
          hingeJoint.useSpring = false;
        }
        limited = limitKey;
      }
    }
  }
}
