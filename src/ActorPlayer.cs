/*
 * Controls the player's driver character: walking on foot, walking to marks, climbing into and out
 * of trucks, and pushing or pulling a pallet jack or forklift. The static fields share the one
 * active driver's vehicle, cockpit, position and map markers with the rest of the game. Create
 * instantiates the prefab and runs Initialize on the level manager, while Start runs Initialize
 * itself when no level manager is active. Update moves the character on foot each frame.
 * EnterTruck sets the Truck game mode, parents the driver to the cockpit and starts UpdateDriving,
 * which loops until the mode changes or ExitTruck raises _exitingTruck. Animation_Ini, called from
 * Initialize, must run before UpdateDriving, because it creates the steering animation states that
 * loop uses.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Actor/Player")]
public class ActorPlayer : Actor
{
    /// <summary>
    /// Index into LevelManager.LevelAreas; any negative value makes Area return null.
    /// </summary>
    public static int AreaID = -1;

    /// <summary>
    /// Animation_Ini sets up each of these clips as additive on layer 10 at full weight, so they
    /// play on top of the driving and steering layers.
    /// </summary>
    public static string[] actionAnims = new string[]{ "controlsLeft", "controlsRight", "blinkerLeft", "blinkerRight", "honk"};
	
	public static Vector3 _InitialPosition;
	public static Quaternion _InitialRotation;
	/// <summary>
	/// Places the driver 1.5 units above the stored start point, so it starts above that spot
	/// rather than at it.
	/// </summary>
	public static void Recover()
	{
		Driver.myTransform.position = _InitialPosition + Vector3.up * 1.5f;
	}
	
	
	/// <summary>
	/// Update copies the transform position here each frame. _Position_2D is the same point with y
	/// fixed at 1, so comparisons with it ignore height.
	/// </summary>
	public static Vector3 _Position;
    public static Vector3 _Position_2D;

    /// <summary>
    /// Midpoint of the vehicle's back and front markers: with the back at (0,0,0) and the front at
    /// (0,0,10), the result is (0,0,5). When there is no vehicle, it falls back to Position.
    /// </summary>
    public static Vector3 Position_VehicleCenter
    {
        get
        {
            if (Vehicle != null)
            {
            	return MathS.Vector3Lerp(Vehicle.markerBack.position,Vehicle.markerFront.position,0.5f);
            }
            else
            {
                return Position;
            };
        }
    }

    /// <summary>
    /// Same midpoint rule for the tow attached to the truck. It goes through the Truck cast, so it
    /// expects Vehicle to be a Truck.
    /// </summary>
    public static Vector3 Position_TowCenter
    {
        get
        {
            if (Truck != null && Truck.attachedTow != null)
            {
                return MathS.Vector3Lerp(Truck.attachedTow.markerBack.position,Truck.attachedTow.markerFront.position,0.5f);
            }
            else
            {
                return Position;
            };
        }
    }

    public static Vehicle Vehicle;
	/// <summary>
	/// Explicit cast of Vehicle: it gives null when Vehicle is null and throws when Vehicle holds a
	/// vehicle that is not a Truck.
	/// </summary>
	public static Truck Truck { get { return (Truck)Vehicle; } }
	public static Vehicle Tow;
    
    public static GameObject ActorGO { get { return Driver.gameObject; } }
    public static GameObject TruckGO { get { return Vehicle!=null ? Vehicle.gameObject : null; } }
    /// <summary>
    /// Null when there is no vehicle or no attached tow; otherwise the tow's GameObject, read
    /// through the Truck cast.
    /// </summary>
    public static GameObject TruckTowGO { get { return Vehicle != null ? Truck.attachedTow != null ? Truck.attachedTow.gameObject : null : null; } }

    /// <summary>
    /// Set in EnterTruck and cleared in ExitTruck. SteeringWheel and UpdateDriving read the seat,
    /// arm values and wheel from it.
    /// </summary>
    public static TruckCockpit Cockpit;
    /// <summary>
    /// Initialize overwrites this with every Rigidbody found in the children.
    /// </summary>
    public Rigidbody[] ragdoll;
    
    /// <summary>
    /// Both arm controls are enabled only while UpdateDriving runs; that loop copies the cockpit's
    /// arm reach, tilt and radius into them each frame.
    /// </summary>
    public AdditiveJointOffset armsReachControl;
    public AdditiveJointOffset armsRadiusControl;
    [HideInInspector]
    public Transform hands;
    public Transform handLeft;
    public HeadLookController handLeftController;
    public Transform handRight;
    public HeadLookController handRightController;

    /// <summary>
    /// Map markers made in Initialize, but only when GameplayLibrary.AssetContainer exists.
    /// SetGUIMarker and SetGuiTarget use them without a null check.
    /// </summary>
    public static Transform guiMarker;
    public static Transform guiTargetMarker;

    private static Vector3 targetPosition;
    private static bool targetMarkerActive;
    
    public Transform hoseMarker;

    /// <summary>
    /// Runs from -105 to 105. Its sign picks the left or right steering pose, and its size drives
    /// both the pose and the wheel angle.
    /// </summary>
    [HideInInspector]
    public float Steering;
    [HideInInspector]
    public float SteeringDirection;
    /// <summary>
    /// Cache for the cockpit's wheel. ExitTruck resets it to null so the next truck's wheel is
    /// fetched again.
    /// </summary>
    private Transform _SteeringWheel;
    private RaycastHit hitInfo;
    public bool debugSteering;
    /// <summary>
    /// While debugSteering is on, UpdateDriving uses this value, clamped to ±105, instead of the
    /// vehicle's steering.
    /// </summary>
    public float debugSteeringValue;
    private Color orange;

    public static LevelArea Area { get { return (LevelManager.LevelAreas != null && AreaID >= 0) ? LevelManager.LevelAreas[AreaID] : null; }  }

    /// <summary>
    /// True only with the engine off and the manual brake on. It reads through the Truck cast, so
    /// Vehicle must hold a Truck.
    /// </summary>
    public static bool allowVehicleExit { get { return Truck.Engine_IsRunning==false && Truck.Engine_ManualBrake == true; } }
    
    
    public bool AllowSteeringControl
    {
        get { return true; }
    }
    
    /// <summary>
    /// Always hides the target marker object, whatever state is passed; the flag is only recorded.
    /// guiTargetMarker must already exist.
    /// </summary>
    public static void SetGuiTarget(bool state)
    {
        guiTargetMarker.gameObject.active = false;
        targetMarkerActive = state;
    }

    /// <summary>
    /// In truck mode the map markers are larger (4.5 and 3) than on foot (3.5 and 2). Enter and
    /// ExitTruck call this after changing GameMode, so the scale follows the new mode.
    /// </summary>
    void SetGUIMarker()
    {
        if (StateMachine.GameMode == GameMode.Truck)
        {
            guiMarker.localScale = Vector3.one * 4.5f;
            guiTargetMarker.localScale = Vector3.one * 3f;
        }
        else
        {
            guiMarker.localScale = Vector3.one * 3.5f;
            guiTargetMarker.localScale = Vector3.one * 2f;
        };
    }


    [HideInInspector]
    public Transform SteeringWheel {
		get
		{
			if (_SteeringWheel == null)
			{
				_SteeringWheel = Cockpit.SteeringWheel;
			};
			
			return _SteeringWheel;
		}
	}

	AnimationState AnimationSteerRight, AnimationSteerLeft;
	AnimationCurve Animation_SteeringCurve;
	AnimationState Animation_Drive;
	/// <summary>
	/// Stores the rest positions of bodyRig and feet; ExitTruck later uses bodyRig_origin to place
	/// the driver after jumping out. It then sets up the steering, action and driving states.
	/// </summary>
	protected override void Animation_Ini()
	{
		bodyRig_origin  = bodyRig.localPosition;
		feet_origin     = feet.localPosition;
		
		AnimationSteerRight 	= myAnimation[ANM_turnLeft];
		AnimationSteerLeft      = myAnimation[ANM_turnRight];
		
		// Layer 5 sits above the driving loop on layer 1, and additive blending adds the arm pose
		// onto it. UpdateDriving sets normalizedTime directly each frame, so these clips act as a
		// pose scrubbed by steering, not as free-running clips.
		AnimationSteerLeft.layer = 5;
		AnimationSteerRight.layer = 5;
		
		AnimationSteerLeft.blendMode = AnimationBlendMode.Additive;
		AnimationSteerRight.blendMode = AnimationBlendMode.Additive;
		
		AnimationSteerLeft.wrapMode = WrapMode.PingPong;
		AnimationSteerRight.wrapMode = WrapMode.PingPong;
		
		AnimationSteerRight.weight = 1.0f;
		AnimationSteerLeft.weight = 1.0f;
		
		AnimationSteerRight.speed = 0.5f;
		AnimationSteerLeft.speed = 0.5f;
		
		// Maps the steering value (0 to 105) to the share of full lock for the pose and the wheel.
		Animation_SteeringCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(105.0f, 1.0f));
		
		foreach(string action in actionAnims)
		{
			AnimationState act = myAnimation[action];
			act.blendMode = AnimationBlendMode.Additive;
			act.layer = 10;
			act.weight = 1.0f;
		};
		
		// EnterTruck and ExitTruck wait until these clips stop playing, so these speeds set how
		// long those coroutines block.
		myAnimation[ANM_GetOn].speed = 1.75f;
		myAnimation[ANM_JumpOut].speed = 1.50f;
		
		Animation_Drive = myAnimation[ANM_drive];
		Animation_Drive.wrapMode = WrapMode.Loop;
		Animation_Drive.speed = ANM_driveSpeed;
		Animation_Drive.layer = 1;
		
		// Off the truck the steering states are disabled, so their additive pose is not added on
		// top of standing or walking.
		if (StateMachine.GameMode == GameMode.Truck)
		{
			myAnimation.Play(ANM_drive);
		}
		else
		{
			myAnimation.Play(ANM_Stand);
			AnimationSteerRight.enabled = false;
			AnimationSteerLeft.enabled = false;
		};
	}
	
	/// <summary>
	/// Looks up the vehicle by its hangar index. SetRadiusLimit(false) runs at once, before the
	/// coroutine has moved the driver.
	/// </summary>
	public void MoveToEntryMark(int truckID)
	{
		StartCoroutine(_MoveToEntryMark(Profile.Current.vehicleHangar[truckID].vehicle));
		SetRadiusLimit(false);
	}
	
	
	/// <summary>
	/// Waits frame by frame until the truck has an entry marker and is initialized, then puts the
	/// driver one unit above that marker.
	/// </summary>
	IEnumerator _MoveToEntryMark(Vehicle truck)
	{
		while (truck.EntryMarker == null || truck.isInitialized == false)
		{
			yield return null;
		};
		
		// Raised just before the position jump, as it is around each mode change and reparenting
		// in this class.
		ActionManager.SuppressForOneFrame = true;
		myTransform.position = truck.EntryMarker.transform.position + Vector3.up;
		
		Debug.LogWarning("ActorPlayer.MoveToEntryMark()");
	}
	
	/// <summary>
	/// Keeps vec's x and z but uses the actor's own height: for an actor at y=2, (3,7,5) becomes
	/// (3,2,5). This makes MoveTo measure distance on the flat.
	/// </summary>
	public Vector3 GetPlanePosition(Vector3 vec)
	{
		Vector3 vec2 = new Vector3(vec.x, myTransform.position.y, vec.z);
		return vec2;
	}
	
	/// <summary>
	/// Turns toward the target at 10×deltaTime and steps forward at 0.75 units per second until
	/// within 0.1 units of it. Each frame it snaps the feet onto ground found by a 1-unit ray down,
	/// testing the given interior collider or, when that is null, the traceGround layers.
	/// </summary>
	IEnumerator MoveTo(Vector3 target, Collider interior)
	{
		
		Vector3 targetPlane = GetPlanePosition(target);
		Vector3 dir;
		
		// Seeded above the 0.1 threshold so the loop runs at least once.
		Body_TargetDistance = 10.0f;
		
		while(Body_TargetDistance > 0.1f)
		{
			dir = targetPlane - myTransform.position;
			
			myTransform.rotation = Quaternion.Lerp (myTransform.rotation, Quaternion.LookRotation ((dir)), Time.deltaTime * 10.0f);
			
			Debug.DrawLine(myTransform.position, myTransform.TransformPoint(Vector3.forward * 0.5f), Color.magenta);
			
			// The walk cross-fade starts only when walking is not already playing. The 0.2 s wait
			// after it pauses this loop once at the start.
			if (!myAnimation.IsPlaying(ANM_Walk))
			{
				myAnimation.CrossFade(ANM_Walk);
				myAnimation[ANM_Walk].speed = 1.15f;
				yield return new WaitForSeconds(0.2f);
			};
			
			// Moves along the current facing, not straight at the target, so the path curves while
			// the actor turns.
			transform.Translate(myTransform.forward * Time.deltaTime * 0.75f, Space.World);
			Body_TargetDistance = Vector3.Distance(myTransform.position, targetPlane);
			
			if (interior != null)
			{
				Collider col = interior;
				Ray ray2 = new Ray(myTransform.position, Vector3.down);
				
				if (col.Raycast(ray2, out hitInfo, 1.0f))
				{
					myTransform.position = new Vector3(myTransform.position.x, hitInfo.point.y + feetOffset.y, myTransform.position.z);
					// After a height snap, targetPlane is rebuilt at the new height so a slope
					// does not leave a vertical gap that keeps the distance above 0.1.
					targetPlane = GetPlanePosition(target);
				};
			}
			else
			{
				Ray ray2 = new Ray(myTransform.position, Vector3.down);
				if (Physics.Raycast(ray2, out hitInfo, 1.0f, (int)traceGround))
				{
					myTransform.position = new Vector3(myTransform.position.x, hitInfo.point.y + feetOffset.y, myTransform.position.z);
					targetPlane = GetPlanePosition(target);
				};
			};
			
			Debug.DrawLine(myTransform.position, targetPlane, Color.green);
			
			
			yield return null;
		};
	}
	
	private LayerMask traceGround;
	private float Body_TargetDistance;
	
	/// <summary>
	/// With true, the bodies become kinematic and their colliders become triggers, so the ragdoll
	/// follows the animation without physical contacts. Initialize calls it with true.
	/// </summary>
	public void SetRagdollKinematic(bool state)
	{
		foreach (Rigidbody rera_body in ragdoll)
		{
			rera_body.isKinematic = state;
			rera_body.collider.isTrigger = state;
		};
	}

    public void RemoveRagdoll()
    {
        foreach (Rigidbody rera_body in ragdoll)
        {
            // The joint is removed immediately and before the Rigidbody, because a CharacterJoint
            // needs a Rigidbody on the same object. The collider is destroyed in the usual
            // deferred way.
            DestroyImmediate(rera_body.GetComponent<CharacterJoint>());
            Destroy(rera_body.collider);
            DestroyImmediate(rera_body);
            
        };
    }
    
    /// <summary>
    /// Smoothed speed factor: up to 1 when walking normally and up to 0.5 in the backwards mode.
    /// </summary>
    float currentSpeedInput;
    float currentSpeed;
    
    float movementFac;
    bool shift;
    float shiftFactor;
    float shiftAnimFactor;
    Quaternion tmp_Rotation;
    float tmp_Angle;
    float tmp_TargetAngle;
    float tmp_AngleAdd;
    
    /// <summary>
    /// Picks a heading relative to the camera's yaw. Forward input adds x×45, backward input gives
    /// 180 − x×45, and pure sideways gives x×90. For example, z=1 and x=1 is 45° right of the
    /// camera, and z=−1 and x=1 is 135°.
    /// </summary>
    public override void Movement_AllDirectionsByKeys()
    {
        shift = InputManager.GetControlPressed("ego.move.faster");
        // Holding the faster control doubles the move speed and plays the walk at 1.5 times speed.
        shiftFactor = !shift ? 1.0f : 2.0f;
        shiftAnimFactor = !shift ? 1.0f : 1.5f;
        
	    Physics_Movement.x  = InputManager.GetAxis(InputAxes[1], InputKeys[3], InputKeys[2]);
	    Physics_Movement.z  = InputManager.GetAxis(InputAxes[0], InputKeys[0], InputKeys[1]);
        isMoving = Physics_Movement.x + Physics_Movement.z > 0.0f;


        // In first-person walking the target starts from the camera's target yaw; the input branch
        // below replaces it whenever there is input.
        if (CameraControl.inState == CameraMode.Walking1st)
        {
            tmp_TargetAngle = CameraControl.targetRotation.eulerAngles.y;
        };
	    
        if (Mathf.Abs(Physics_Movement.z) > 0.1f || Mathf.Abs(Physics_Movement.x) > 0.1f)
	    {
            tmp_AngleAdd = 0.0f;
            
            if (Physics_Movement.z < 0.0f)
            {
                tmp_AngleAdd = 180.0f - Physics_Movement.x * 45.0f;
            }
            else if (Physics_Movement.z > 0.0f)
            {
                tmp_AngleAdd = Physics_Movement.x * 45.0f;
            }
            else
            {
                tmp_AngleAdd = Physics_Movement.x * 90.0f;
            };

            tmp_TargetAngle = CameraControl.current.transform.rotation.eulerAngles.y + tmp_AngleAdd;
	       
	        myAnimation.CrossFade(ANM_Walk);
	        myAnimation[ANM_Walk].speed = shiftAnimFactor;
	        
            // The input size is |z|+|x| capped at 1, eased in at 2×deltaTime, so the speed builds
            // over several frames instead of jumping.
            currentSpeedInput = Mathf.Min(Mathf.Abs(Physics_Movement.z) + Mathf.Abs(Physics_Movement.x) , 1.0f);
            currentSpeed = MathS.Lerp(currentSpeed, currentSpeedInput, Time.deltaTime * 2.0f);
            
            Vector3 forward = transform.TransformDirection(Vector3.forward);
		    Physics_Controller.SimpleMove(forward * currentSpeed * Physics_WalkSpeed * Time.deltaTime * shiftFactor);
	    }
	    else
        {
            // Without input, the target is the current yaw and speed drops to zero at once.
            tmp_TargetAngle = myTransform.rotation.eulerAngles.y;
	        currentSpeed = 0.0f;
	        Physics_Controller.SimpleMove(Vector3.zero);
	        myAnimation[ANM_Walk].speed = 0.0f;
	        myAnimation.CrossFade(ANM_Stand);
	    };
	    
	    // Two stages of smoothing. At deltaTime 0.02, LerpAngle gives a yaw 4% of the way back
	    // from the target toward the current yaw, and the body then turns 10% of the remaining gap
	    // toward it.
	    tmp_Angle = Mathf.LerpAngle(tmp_TargetAngle, myTransform.rotation.eulerAngles.y, 2.0f * Time.deltaTime);
        tmp_Rotation = Quaternion.Euler (0.0f, tmp_Angle, 0.0f);
        
        transform.rotation = Quaternion.Lerp(myTransform.rotation, tmp_Rotation, 5.0f * Time.deltaTime);
    }

    /// <summary>
    /// The pallet-jack variant. The axes are inverted by movementFac, which is −1 unless the push
    /// control is held. Pressing forward gives z=−1, so the body faces away from the camera
    /// direction (camera yaw +180) and forward×−1 moves it toward the camera's forward: the driver
    /// walks backwards, pulling. Holding push flips this.
    /// </summary>
    public override void Movement_AllDirectionsByKeys_Backwards()
    {
        shift = InputManager.GetControlPressed("ego.move.faster");
        shiftFactor = !shift ? 1.0f : 2.0f;
        shiftAnimFactor = !shift ? 1.0f : 1.5f;
        
        movementFac = -1.0f;
        
        if (InputManager.GetControlPressed("forklift.push"))
        {
            movementFac = 1.0f;
        };
        
	    Physics_Movement.x  = -movementFac * InputManager.GetAxis(InputAxes[1], InputKeys[3], InputKeys[2]);
	    Physics_Movement.z  = movementFac * InputManager.GetAxis(InputAxes[0], InputKeys[0], InputKeys[1]);
        isMoving = Physics_Movement.x + Physics_Movement.z > 0.0f;


        if (CameraControl.inState == CameraMode.Walking1st)
        {
            tmp_TargetAngle = CameraControl.targetRotation.eulerAngles.y + 180.0f;
        };
	    
        if (Mathf.Abs(Physics_Movement.z) > 0.1f || Mathf.Abs(Physics_Movement.x) > 0.1f)
	    {
            tmp_AngleAdd = 0.0f;
                       
            if (Physics_Movement.z > 0.0f)
            {
                tmp_AngleAdd = 180.0f - Physics_Movement.x * 45.0f;
            }
            else if (Physics_Movement.z < 0.0f)
            {
                tmp_AngleAdd = Physics_Movement.x * 45.0f;
            }
            else
            {
                tmp_AngleAdd = Physics_Movement.x * 90.0f;
            };

            tmp_TargetAngle = CameraControl.current.transform.rotation.eulerAngles.y + 180.0f + tmp_AngleAdd;
	       
	        myAnimation.CrossFade(ANM_Walk);
	        // The sign follows movementFac: pulling gives a positive walk speed and pushing plays
	        // the walk clip backwards.
	        myAnimation[ANM_Walk].speed = movementFac * -shiftAnimFactor;
	        
            // Speed is capped at 0.5 here, half of normal walking.
            currentSpeedInput = Mathf.Min(Mathf.Abs(Physics_Movement.z) + Mathf.Abs(Physics_Movement.x) , 0.5f);
            currentSpeed = MathS.Lerp(currentSpeed, currentSpeedInput, Time.deltaTime * 2.0f);
            
            Vector3 forward = transform.TransformDirection(Vector3.forward);
		    Physics_Controller.SimpleMove(forward * movementFac * currentSpeed * Physics_WalkSpeed * Time.deltaTime * shiftFactor);
	    }
	    else
        {
            tmp_TargetAngle = myTransform.rotation.eulerAngles.y;
	        currentSpeed = 0.0f;
	        Physics_Controller.SimpleMove(Vector3.zero);
	        myAnimation[ANM_Walk].speed = 0.0f;
	        myAnimation.CrossFade(ANM_Stand);
	    };
	    
	    // Turns at 0.5×deltaTime, slower than normal walking, as befits dragging the load.
	    tmp_Angle = Mathf.LerpAngle(tmp_TargetAngle, myTransform.rotation.eulerAngles.y, 0.5f * Time.deltaTime);
        tmp_Rotation = Quaternion.Euler (0.0f, tmp_Angle, 0.0f);
        
        transform.rotation = Quaternion.Lerp(myTransform.rotation, tmp_Rotation, 5.0f * Time.deltaTime);
    }
    
    /// <summary>
    /// In ForwardByKeys mode only forward input counts, since negatives are clamped to zero.
    /// Otherwise holding the right mouse button walks at full input. When moving, the body snaps
    /// straight to the camera's yaw with no easing.
    /// </summary>
    public override void Movement_ForwardByKeysOrMouse()
    {
        if (MovementMode == PlayerMovement.ForwardByKeys)
        {
            Physics_Movement.z = InputManager.GetAxis(InputAxes[0], InputKeys[0], InputKeys[1]);
            if (Physics_Movement.z < 0.0f){Physics_Movement.z = 0.0f;};
        }
        else if (Input.GetMouseButton(1))
        {
            Physics_Movement.z = 1.0f;
        }
        else
        {
            Physics_Movement.z = 0.0f;
        };
        
	    if (Mathf.Abs(Physics_Movement.z) > 0.1f || Mathf.Abs(Physics_Movement.x) > 0.1f)
	    {
	        gameObject.transform.rotation = Quaternion.Euler(0.0f, CameraControl.current.transform.rotation.eulerAngles.y, 0.0f);
	       
	        myAnimation.CrossFade(ANM_Walk);
	        myAnimation[ANM_Walk].speed = 1.15f;
	        
	        Vector3 forward = transform.TransformDirection(Vector3.forward) * Physics_Movement.z;
		    Physics_Controller.SimpleMove(forward * Physics_WalkSpeed * Time.deltaTime);
	    }
	    else if (Physics_Movement.z < -0.1f)
        {
	        gameObject.transform.rotation = Quaternion.Euler(0.0f, CameraControl.current.transform.rotation.eulerAngles.y, 0.0f);
            
	        Vector3 forward = transform.TransformDirection(Vector3.back) * Physics_Movement.z;
		    Physics_Controller.SimpleMove(forward * Physics_WalkSpeed * Time.deltaTime);
		    
	        myAnimation.CrossFade(ANM_Walk);
	        myAnimation[ANM_Walk].speed = -0.85f;
	    }
        else
        {
	        Physics_Controller.SimpleMove(Vector3.zero);
	        myAnimation[ANM_Walk].speed = 0.0f;
	        myAnimation.CrossFade(ANM_Stand);
	    };
    }

    /// <summary>
    /// Runs every frame while in truck mode and not exiting. It pins the driver to the cockpit
    /// seat, copies the arm values, updates Steering, the steering pose and the wheel, aims the
    /// head and keeps the driving loop playing. On leaving the loop it switches the arm controls
    /// off.
    /// </summary>
    public IEnumerator UpdateDriving()
    {
        armsReachControl.enabled = true;
        armsRadiusControl.enabled = true;
        
        while (StateMachine.GameMode == GameMode.Truck && _exitingTruck==false)
        {
            transform.localPosition = Cockpit.DriverLocalPosition;
            armsReachControl.angleHorizontal = Cockpit.DriverArmsReach;
            armsReachControl.angleVertical = Cockpit.DriverArmsTilt;
            armsRadiusControl.angleHorizontal = Cockpit.DriverArmsRadius;
            armsRadiusControl.angleVertical = Cockpit.DriverTilt;

            // During an animation or while controls are locked, Steering keeps its last value, but
            // the pose and wheel below are still refreshed from it.
            if (IsInAnimation == false && Gameplay.LockControls == false)
            {
                if (debugSteering == true)
                {
                    Steering = Mathf.Clamp(debugSteeringValue, -105.0f, 105.0f);
                }
                else
                {
                    SteeringDirection = Vehicle.physics.currentSteering;

                    if (SteeringDirection != 0.0f)
                    {
                        // Moves at 40 units per second against the sign of the vehicle's steering,
                        // so going from center to full lock (105) takes about 2.6 s.
                        Steering -= Mathf.Sign(SteeringDirection) * Time.smoothDeltaTime * 40.0f;
                        Steering = Mathf.Clamp(Steering, -105.0f, 105.0f);
                    }
                    else
                    {
                        // With no steering input it returns at 50 per second until within ±5, then
                        // snaps to zero. For example, 30 becomes 5 after 0.5 s and 0 on the next
                        // frame.
                        if (Steering < -5.0f)
                        {
                            Steering += Time.smoothDeltaTime * 50.0f;
                        }
                        else if (Steering > 5.0f)
                        {
                            Steering -= Time.smoothDeltaTime * 50.0f;
                        }
                        else
                        {
                            Steering = 0.0f;
                        };
                    };
                };
            };

                // Within ±2 both poses are off. Up to ±98 the active side plays at
                // curve(|Steering|) capped at 0.98, so −52.5 gives 0.5. Beyond ±98 the pose holds
                // at 0.99.
                if (Steering < -2.0f)
                {
                    if (Steering > -98.0f){
                        AnimationSteerRight.enabled = false;
                        AnimationSteerRight.normalizedTime = 0.0f;
                        AnimationSteerLeft.enabled = true;
                        AnimationSteerLeft.normalizedTime = Mathf.Min(Animation_SteeringCurve.Evaluate(-Steering), 0.98f);
                    }
                    else{
                        AnimationSteerRight.enabled = false;
                        AnimationSteerRight.normalizedTime = 0.0f;
                        AnimationSteerLeft.enabled = true;
                        AnimationSteerLeft.normalizedTime = 0.99f;
                    };
                }
                else if (Steering > 2.0f)
                {
                    if (Steering < 98.0f){
                        AnimationSteerLeft.enabled = false;
                        AnimationSteerLeft.normalizedTime = 0.0f;
                        AnimationSteerRight.enabled = true;
                        AnimationSteerRight.normalizedTime = Mathf.Min(Animation_SteeringCurve.Evaluate(Steering), 0.98f);
                    }
                    else{
                        AnimationSteerRight.enabled = true;
                        AnimationSteerRight.normalizedTime = 0.99f;
                        AnimationSteerLeft.enabled = false;
                        AnimationSteerLeft.normalizedTime = 0.0f;
                    };
                }
                else
                {
                    AnimationSteerLeft.enabled = false;
                    AnimationSteerLeft.normalizedTime = 0.0f;
                    AnimationSteerRight.enabled = false;
                    AnimationSteerRight.normalizedTime = 0.0f;
                };
            
            if (SteeringWheel != null)
            {
                // Adds up to 540° (one and a half turns) to the wheel's base angle captured in
                // EnterTruck. Steering 21 gives 0.2×540 = 108°. At zero the curve gives 0, so the
                // sign has no effect.
                SteeringWheel.localEulerAngles = new Vector3(SteeringWheelRotation.x, SteeringWheelRotation.y, SteeringWheelRotation.z + Mathf.Sign(Steering) * 540.0f * Animation_SteeringCurve.Evaluate(Mathf.Abs(Steering)));
            };
            
            
			// The head looks one unit ahead of the eye bone in the camera's direction.
			headController.lookAtObject.position = eyeBone.position + CameraControl.current.transform.rotation * Vector3.forward;
			
			if (IsInAnimation == false && myAnimation.IsPlaying(Animation_Drive.name) == false)
			{
				myAnimation.Play(Animation_Drive.name);
			};
			
			displayShadow = false;
			
			transform.localRotation = Quaternion.identity;
			
			yield return null;
        };
        
        armsReachControl.enabled = false;
        armsRadiusControl.enabled = false;
        
    }
    
	/// <summary>
	/// Instantiates the driver prefab from Resources and stores it in Driver. Initialize runs as a
	/// coroutine on the level manager, not on the new object.
	/// </summary>
	public static ActorPlayer Create(Vector3 pos)
	{
		ResetAnimation();
		
		Driver = (ActorPlayer)RuntimeUtil.InstantiateFromResourceWithComponent("Player_Driver",pos, Quaternion.identity, typeof(ActorPlayer));

        if (Gameplay.StartInfo_Collector == true)
        {
            ActorCollector.Create();
        }
        
        LevelManager.Current.StartCoroutine(Driver.Initialize());
		
		return Driver;
	}
	
	/// <summary>
	/// A second driver is destroyed unless in debug. isReady stops a repeat run. Otherwise it sets
	/// up input, camera, audio, the feet constraint, the head controller, the ragdoll and the map
	/// markers, runs Animation_Ini and StartGame, and only then sets isReady, which Update waits
	/// for.
	/// </summary>
	private IEnumerator Initialize()
	{
		
		
        if (Driver != null && Driver != (Actor)this && debug==false)
        {
			Debug.LogError("ActorPlayer.Initialize() another Main actor is already in scene, only one allowed, redundant one will be removed");
			Destroy(gameObject);
			
			yield break;
		}
		else if (isReady == true)
		{
			yield break;
		}
		else
		{
			Debug.Log("ActorPlayer.Initialize()");
			gameObject.name = "PlayerDriver";
	        SetInputScheme();
	        SetupCamera(this, CameraMode.Walking3rd, null);
	        MovementMode = PlayerMovement.AllDirectionsByKeys;

	        Audio = gameObject.AddComponent<AudioSource>();

			constrainFeetLevel = GetComponent<AnimationConstraint>();
            constrainFeetLevel.enabled = false;
            
            _RadiusLimitMarker = RuntimeUtil.InstantiateFromResource("LimitMark");
            _RadiusLimitMarker.active = false;
            
            SetSkinTexture(body.material, false);
            
            headController = GetComponent<HeadLookController>();
			headController.lookAtObject.position = eyeBone.position + transform.forward;
			// Keeps the torso responsiveness so ConfigureHeadController can restore it later; that
			// method needs this to have run first.
			originalTorsoResponsiveness = headController.useSegments[0].responsiveness;
			headController.enabled = false;

            armsReachControl.enabled = false;
            armsRadiusControl.enabled = false;

			ragdoll = GetComponentsInChildren<Rigidbody>();

			SetRagdollKinematic(true);
			Shadow.gameObject.layer = 14;
			
			// Distance from the pivot down to the feet: feet at local y −0.9 with scale 1.1 give
			// 0.99 up. MoveTo keeps the pivot this far above the ground it hits.
			feetOffset = Vector3.up * Mathf.Abs(feet.localPosition.y * myTransform.localScale.y);
	        
	        if (GameplayLibrary.AssetContainer != null)
	        {
				GameObject guiMarkerGO = RuntimeUtil.InstantiateGameObject(GameplayLibrary.AssetContainer.GetAsset("driverPosition"));
				guiMarkerGO.name = "driverPosition";
				guiMarkerGO.transform.parent = UIMap.uiMapContainer;
				guiMarkerGO.transform.localPosition = transform.position;
				guiMarkerGO.transform.localRotation = transform.rotation;
				ActorPlayer.guiMarker = guiMarkerGO.transform;
				
				GameObject guiTargetGO = RuntimeUtil.InstantiateGameObject(GameplayLibrary.AssetContainer.GetAsset("driverTarget"));
				guiTargetGO.name = "driverTarget";
				guiTargetGO.transform.parent = UIMap.uiMapContainer;
				guiTargetGO.transform.localPosition = transform.position;
				guiTargetGO.transform.localRotation = transform.rotation;
				ActorPlayer.guiTargetMarker = guiTargetGO.transform;
				
				ActorPlayer.guiTargetMarker.gameObject.active = false;
				ActorPlayer.guiTargetMarker.renderer.enabled = false;
				
				ActorPlayer.SetGuiTarget(false);
	        }
			
			passantCollider = transform.FindChild("PassantColliderBox");
			
			hands = new GameObject("hands").transform;
			hands.parent = myTransform;
			
			Animation_Ini();
			
            StartGame();
            
			isReady = true;
			
			yield return null;
		};
	}
	
	/// <summary>
	/// debug is true when no level manager is active. In that case the component initializes
	/// itself, runs Update while the game is stopped or paused, and is not removed as a duplicate.
	/// </summary>
	void Start()
	{
		debug = !LevelManager.Active;

		if (debug)
		    StartCoroutine(Initialize());
	}
	
	void Update ()
	{
		// The body mesh is hidden in first-person walking.
		headController.use = CameraControl.EnablePlayerHeadRotation && IsInAnimation == false;

        body.enabled = MeshVisible && CameraControl.inState != CameraMode.Walking1st;
        
        if (StateMachine.GameMode != GameMode.Truck)
        {
            displayShadow = true;
        };
        
	    // Nothing below runs until Initialize has finished, or while the game is stopped or paused
	    // outside debug.
	    if ((!debug && (!StateMachine.GameRunning || StateMachine.GamePaused)) || !isReady)
            return;

        // On foot (or with the pallet jack) the driver walks while he has control; his position
        // is kept for the marks, the map and the vehicles.
        if (!ControlCollector && !IsInAnimation && !Gameplay.LockControls && (StateMachine.GameMode == GameMode.Ego || StateMachine.GameMode == GameMode.Forklift))
        {
            UpdateMovement();
        }
        _Position = myTransform.position;
        _Position_2D = new Vector3(_Position.x, 1.0f, _Position.z);

        // Idle animations only play on foot.
        if (StateMachine.GameMode != GameMode.Ego)
            return;
		
	    // After 10 s without any key, a random idle clip plays. If it matches the last one, the
	    // next index is used, wrapping around: with 3 clips and last 2, a pick of 2 becomes 3 % 3
	    // = 0.
	    if (!Input.anyKey && IsInAnimation==false)
	    {
	        idleTime += Time.deltaTime;
	
	        if (idleTime > 10.0f)
	        {
	            int ii;
	            ii = Random.Range(0, idleAnims.Length);
	            if (ii == lastIdleAnim)
	            {
	                ii++;
	                ii = ii % idleAnims.Length;
	            };
	            StartCoroutine(Animation_SetAction(idleAnims[ii]));
	            idleTime = 0.0f;
	        };
	    }
        else
        {
	        idleTime = 0.0f;
        };
	}
	
	/// <summary>
	/// Caches the animation and controller, and makes the newest instance the static Driver before
	/// Start or Initialize runs.
	/// </summary>
	void Awake()
	{
		myAnimation = animation;
		
		Physics_Controller  = GetComponent(typeof(CharacterController)) as CharacterController;
        Driver = this;
	}
	
	/// <summary>
	/// Editor debugging only. It draws the hands, both positions and, when a radius limit is
	/// active, its origin, range and last point.
	/// </summary>
	void OnDrawGizmos()
	{
		if (!Application.isPlaying || ControlCollector) return;
		
		// Player
		
		Gizmos.color = Color.yellow;
		if (hands != null)
			Gizmos.DrawWireSphere(hands.position, 0.01f);
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(Position, 0.25f);
		
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(Position_2D, 0.25f);
		
	    if (RadiusLimit == true)
	    {
	        Gizmos.color = Color.yellow;
	        Gizmos.DrawWireSphere(Actor._RadiusLimitOrigin, RadiusLimitValue);
	        Gizmos.DrawLine(Actor._RadiusLimitOrigin, _Position);
	        Gizmos.DrawCube(Actor._RadiusLimitOrigin, Vector3.one * 0.25f);
	        Gizmos.DrawWireCube(Actor._RadiusLimitLast, Vector3.one * 0.25f);
	    };
	}
	
	/// <summary>
	/// Full torso response on foot and reduced response in any other mode. It depends on the value
	/// saved in Initialize.
	/// </summary>
	public void ConfigureHeadController()
	{
		if (StateMachine.GameMode == GameMode.Ego)
		{
			headController.useSegments[0].responsiveness = originalTorsoResponsiveness;
		}
		else
		{
			headController.useSegments[0].responsiveness = reducedTorsoResponsiveness;
		};
	}
    
    /// <summary>
    /// The truck being entered or left. The door events do nothing when it is null, which is the
    /// case outside a transition.
    /// </summary>
    Truck statechangeTruck;
    bool statechangeTruck_doorOpen;
    
    public void AnimEvent_CloseDoor()
    {
        Debug.LogWarning("AnimEvent_CloseDoor()");
        
        if (statechangeTruck == null)
        {
            return;
        };
        
        StartCoroutine(statechangeTruck.chassis.CloseDoor(Side.Left));
        statechangeTruck_doorOpen = false;
    }

    public void AnimEvent_OpenDoor()
    {
        Debug.LogWarning("AnimEvent_OpenDoor()");
        
        if (statechangeTruck == null)
        {
            return;
        };
        
        StartCoroutine(statechangeTruck.chassis.OpenDoor(Side.Left));
        statechangeTruck_doorOpen = true;
    }

    bool _exitingTruck;

	/// <summary>
	/// During a mission, a vehicle outside the compatible list raises a dialog. A Result above 1
	/// ends the coroutine before any state changes, so the player stays on foot.
	/// </summary>
	public IEnumerator EnterTruck(Truck truck, bool atStartup)
	{
		Debug.LogWarning("ActorPlayer.EnterTruck()");
		
		if (Mission.Active == true)
		{
            if (Mission.CompatibleVehicles != null && Mission.CompatibleVehicles.Contains(truck.hangarVehicle)==false)
            {
                UIDialog.ShowDialog(LocManager.loc["admin.mission.wrongvehicle.title"],LocManager.loc["admin.mission.wrongvehicle.text"], new string[] { UIDialog.DefaultYes, UIDialog.DefaultNo } );
                while (UIDialog.Result < 0)
                {
                    yield return null;
                }
                
                if (UIDialog.Result > 1)
                {
                    yield break;
                };
            }
            else
            {
                Mission.ActiveVehicle = truck;
            };
            
            Mission.TaskRunning = false;
		}
		
		// Collisions stay off while climbing in, and ExitTruck turns them back on.
		Physics_Controller.detectCollisions = false;
		
		IsInAnimation = true;
		
		truck.driver = this;
		truck.EntryMarker.gameObject.active = false;
		
		// The suffix is removed again in ExitTruck by Replace.
		truck.name += "_player";
        statechangeTruck = truck;
        statechangeTruck_doorOpen = false;
        
        Vector3 targetPos = Vector3.zero;
		
		Vehicle = truck;
		Cockpit = truck.cockpit;
        isInVehicle = true;
        isOnVehicle = false;
        
        truck.CockpitVisible = true;
        PlayerInTraffic.Set(Vehicle);
        CameraControl.Unparent();
        
        
        // At startup the door, fade and climb are skipped entirely. Otherwise the door opens with
        // a fade to black, or the player walks to anim_EntryGoto and plays the climb.
        if (atStartup == false)
        {
    		if (truck.useGetOnAnimations == false)
            {
                AnimEvent_OpenDoor();
                yield return new WaitForSeconds(0.25f);
                UIManager.ShowBrick("fader_black");
                while (UIManager.GetBrickAlpha("fader_black"))
                {
                    yield return null;
                };
            }
            else
            {
                CameraControl.DisablePlayerHeadRotation = true;

                if (statechangeTruck.anim_EntryGoto != null)
                {
                    targetPos = truck.anim_EntryGoto.position;
                    yield return StartCoroutine(MoveTo(targetPos, truck.collider));
                };

                targetPos = truck.anim_EntryStart.position;

                myTransform.position = targetPos;
                myAnimation.CrossFade(ANM_GetOn, 0.0f);

                myTransform.rotation = truck.transform.rotation;

                constrainFeetLevel.yLevel = truck.EntryMarker.transform.position.y;
                constrainFeetLevel.enabled = true;

                while (myAnimation.IsPlaying(ANM_GetOn) == true)
                {
                    // Doubled so the first half of the clip moves toward the start point, or
                    // toward the steps once the door is open, and the second half moves from there
                    // to the seat. At normalizedTime 0.75 the driver is halfway from the steps to
                    // the seat, with the height left to the clip.
                    float normalizedTime = myAnimation[ANM_GetOn].normalizedTime * 2.0f;
                    yield return new WaitForEndOfFrame();

                    if (statechangeTruck_doorOpen)
                        targetPos = truck.anim_EntrySteps.position;

                    if (normalizedTime > 1.0f)
                    {

                        Vector3 calcPos = Vector3.Lerp(targetPos, truck.cockpit.transform.TransformPoint(truck.cockpit.DriverLocalPosition), normalizedTime - 1.0f);
                        calcPos.y = myTransform.position.y;
                        myTransform.position = calcPos;
                    }
                    else
                    {
                        myTransform.position = Vector3.Lerp(myTransform.position, targetPos, Time.deltaTime);
                    }
                    yield return null;
                };
            };
        }
        
        displayShadow = false;
		ActionManager.SuppressForOneFrame = true;
		// The mode switch is framed by the suppress flag on both sides.
		StateMachine.GameMode = GameMode.Truck;
		ActionManager.SuppressForOneFrame = true;
		
        truck.chassis.SetChassisLayer(true);
		
		// Seated in cockpit space; UpdateDriving keeps resetting this local position and rotation.
		myTransform.parent = truck.cockpit.transform;
		myTransform.localRotation = Quaternion.identity;
		myTransform.localPosition = truck.cockpit.DriverLocalPosition;
		
		myAnimation.CrossFade(Animation_Drive.name);

        // While seated, every ragdoll body stays kinematic and takes no collisions.
        Rigidbody[] ragdoll = this.ragdoll;
        int num = ragdoll.Length;
        for (int i = 0; i < num; i++)
        {
            Rigidbody rigidbody = ragdoll[i];
            rigidbody.isKinematic = true;
            rigidbody.detectCollisions = false;
        }

		SetupCamera(this, CameraMode.Cockpit1st, truck);

        if (atStartup == false)
        {
		    UIMessage.DisplayQuiet(string.Format(LocManager.loc["msg.vehicle.enter"], truck.hangarVehicle.name));
		};
		
		SetGUIMarker();
				
		if (SteeringWheel != null)
		{
			// The wheel's resting angle is taken before UpdateDriving starts adding steering
			// rotation to it.
			SteeringWheelRotation = SteeringWheel.localEulerAngles;
		};
		
		constrainFeetLevel.enabled = false;
			
		IsInAnimation = false;
		SetRadiusLimit(false);
	    CameraControl.DisablePlayerHeadRotation = false;

	    Environment.SetRaindropGlass(truck.chassis.glassFront);
        CameraControl.current.SetState(CameraMode.Cockpit1st, true);
        
        // Started only after GameMode is Truck, because its loop ends as soon as the mode is
        // anything else.
        StartCoroutine(UpdateDriving());
        
        truck.SetActionMarker();
        
        if (atStartup == false)
        {
            AnimEvent_CloseDoor();

    	    yield return new WaitForSeconds(1.0f);
            UIManager.HideBrick("fader_black");
            while (UIManager.GetBrickState("fader_black"))
            {
                yield return 0;
            };
        };
        
        CameraControl.Reparent();
        
        if (BuildManager.BaseProduct == Product.Muell && Gameplay.StartInfo_Collector == true)
        {
            ActorCollector.VehiclePlatforms = truck.GetComponentsInChildren<Mechanics_StepPlatform>(true);
            Actor.Collector.StepOnPlatform();
        }
        
        // Asks only for a manual gearbox, when automatic is not always on and the profile still
        // asks.
        if (SettingsManager.Settings.useAutomaticEngineAlways == false && truck.hangarVehicle.engine.hasAutomaticTransmission==false && Profile.Current.ui_HUD_AskToUseAutomatic == true)
        {
            UIDialog.ShowDialogWithCheckbox(LocManager.loc["dialog.engine.automatic.title"],LocManager.loc["dialog.engine.automatic.text"], Profile.Current.ui_HUD_AskToUseAutomatic==false, new string[] { LocManager.loc["dialog.engine.automatic.hide"] ,UIDialog.DefaultYes, UIDialog.DefaultNo , LocManager.loc["dialog.engine.automatic.always"]} );
            while (UIDialog.Result < 0)
            {
                yield return null;
            }
            
            // A ticked checkbox stops future asking.
            Profile.Current.ui_HUD_AskToUseAutomatic = !UIDialog.CheckboxValue;

                
            // Result 2 clears the automatic override, 3 sets it, and 4 clears it while switching
            // the always-automatic setting on. Any other result leaves the override unchanged.
            if (UIDialog.Result==2)
            {
                global::Truck.OverrideNonAutomaticEngine = false;
            }
            else if (UIDialog.Result==3)
            {
                global::Truck.OverrideNonAutomaticEngine = true;
            }
            else if (UIDialog.Result==4)
            {
                global::Truck.OverrideNonAutomaticEngine = false;
                SettingsManager.Settings.useAutomaticEngineAlways = true;
                
                UIDialog.ShowDialog(LocManager.loc["dialog.engine.automatic.title"],string.Format(LocManager.loc["dialog.engine.automatic.options"],LocManager.loc["useautomaticengine"]));
            };
        };
        
        while (StateMachine.GameViewIsVisible == false)
        {
            yield return null;
        };
        
        truck.StartEngine(true);//Override automatic
        
        // Without a player parking lot, it waits for the manual brake to be released before
        // activating ActionMark_ActorSwitch.
        if (VehicleParkinglot.PlayerParkinglot == null)
        {
            while (truck.Engine_ManualBrake==true)
            {
                yield return null;
            };
            
            ActionMark_ActorSwitch.Active = true;
        };
	}

	public IEnumerator ExitTruck(bool anim)
	{
		Debug.Log("ActorPlayer.ExitTruck()");
        
		// Waits for any running entry animation to finish first.
		while (IsInAnimation == true)
        {
            yield return null;
        };
		
		if (Profile.Current.ui_HUD_AskToUseAutomatic == true)
        {

            global::Truck.OverrideNonAutomaticEngine = false;
        }
        
        statechangeTruck = (Truck)ActorPlayer.Vehicle;

        Truck.physics.Freeze();
        
        if (anim == true && statechangeTruck.useJumpOffAnimations == false)
        {
            AnimEvent_OpenDoor();

            yield return new WaitForSeconds(0.25f);
            UIManager.ShowBrick("fader_black");
            while (UIManager.GetBrickAlpha("fader_black"))
            {
                yield return null;
            };
        };
        
        SetupCamera(this, CameraMode.Walking3rd, null);
        
        // This flag ends UpdateDriving's loop at its next check, so the seat position stops being
        // forced while the driver is moved out.
        _exitingTruck = true;
		IsInAnimation = true;
		
		
		headController.lookAtObject.position = eyeBone.position + transform.forward;
        CameraControl.DisablePlayerHeadRotation = true;
		
        CameraControl.current.SetState(CameraMode.Walking3rd, true);
		
		AnimationSteerRight.enabled = false;
		AnimationSteerLeft.enabled = false;
		myAnimation.Stop();
		
		displayShadow = true;
		
		yield return null;
		
		CameraControl.setLocked = true;
		CameraControl.Unparent();

		if (anim == true && statechangeTruck.useJumpOffAnimations == true)
		{
			Vector3 targetPos = statechangeTruck.EntryMarker.transform.position;
			targetPos.y = myTransform.position.y;
			
			Quaternion lookTarget = Quaternion.LookRotation(targetPos - myTransform.position);
			
			Vector3 targetEuler = lookTarget.eulerAngles;
			
			// Faces 90° off the direction to the entry marker, sideways to it for the jump.
			myTransform.rotation = Quaternion.AngleAxis(targetEuler.y + 90.0f, myTransform.up);
			
			constrainFeetLevel.yLevel = statechangeTruck.EntryMarker.transform.position.y;
			constrainFeetLevel.enabled = true;
			
			myAnimation.CrossFade(ANM_JumpOut, 0.01f);
			
			while (myAnimation.IsPlaying(ANM_JumpOut) == true)
			{
				yield return null;
			};
		};
		
		myAnimation.CrossFade(ANM_Stand, 0.5f);
		ActionManager.SuppressForOneFrame = true;
		myTransform.parent = null;
		
		if (statechangeTruck.useJumpOffAnimations == true)
		{
		    // Moves the root to where the animated body rig ended, lowered by how far the rig
		    // dropped below its rest height: a rest y of 1.0 and a current y of 0.4 lower it by
		    // 0.6.
		    myTransform.position = new Vector3(bodyRig.position.x, myTransform.position.y - (bodyRig_origin.y - bodyRig.localPosition.y), bodyRig.position.z);
		}
		else
		{
			myTransform.position = statechangeTruck.EntryMarker.transform.position;
		};
		
		// Faces 90° left of the truck's heading.
		myTransform.eulerAngles = new Vector3(0.0f, statechangeTruck.transform.eulerAngles.y - 90.0f, 0.0f);

		constrainFeetLevel.enabled = false;

		StateMachine.GameMode = GameMode.Ego;
		
		statechangeTruck.name = statechangeTruck.name.Replace ("_player","");
		
		Vehicle = null;
		PlayerInTraffic.Set(null);
		Cockpit = null;
        isInVehicle = false;
        isOnVehicle = false;
        
		
		SetGUIMarker();
		
		if (anim == true)
		{
			yield return new WaitForSeconds(0.5f);
			
			if (statechangeTruck.useJumpOffAnimations == false)
			{
				UIManager.HideBrick("fader_black");
			    AnimEvent_CloseDoor();
			};
		};
		
		StateMachine.GameMode = GameMode.Ego;
		
		// Inside the mission's truck, the walking range is 20 for tank or gas trucks, and
		// otherwise the distance to the dock action point plus 2, at least 10. So 15 gives 17 and
		// 5 gives 10. Without a dock it is 10.
		if (Gameplay.Failed == false && Mission.Active == true && Mission.ActiveTruck == statechangeTruck)
		{
            if (Mission.CurrentItem != null && Mission.CurrentItem.dockInfo.dock != null)
            {
                if (Mission.ActiveTruck.vehicleType == VehicleType.TankTruck || Mission.ActiveTruck.vehicleType == VehicleType.GasTruck)
                {
                    RadiusLimitValue = 20.0f;
                }
                else
                {
                    RadiusLimitValue = Mathf.Max(Vector3.Distance(Position, Dock.ActiveActionPosition) + 2.0f, 10.0f);
                };
            }
            else
            {
                RadiusLimitValue = 10.0f;
            };
            
            SetRadiusLimit(true);
		}
		else
		{
            SetRadiusLimit(false);
		};
        
        
        {
            // Final cleanup: collisions back on, cockpit hidden, camera unlocked, and truck links
            // cleared. _exitingTruck is reset last, after IsInAnimation.
            Physics_Controller.detectCollisions = true;
            
            statechangeTruck.CockpitVisible = false;
            CameraControl.DisablePlayerHeadRotation = false;

            statechangeTruck.chassis.SetChassisLayer(false);
            
			CameraControl.setLocked = false;
			CameraControl.Reparent();
			
			_SteeringWheel = null;


			statechangeTruck.driver = null;
			statechangeTruck.SetActionMarker();
			statechangeTruck = null;

			UIMessage.ClearWarnings();
			IsInAnimation = false;
			_exitingTruck = false;
			
			ActorCollector.VehiclePlatforms = null;
		};
	}

	/// <summary>
	/// Ignores contact with the forklift, walks to its entry marker and turns toward its center at
	/// 0.25×deltaTime until within 1°. It then switches to Forklift mode with the backwards
	/// movement scheme.
	/// </summary>
	public IEnumerator EnterForklift(CargoUtility forklift)
	{
		Debug.Log("ActorPlayer.EnterForklift()");
		
		ActorPlayer.Vehicle = forklift;
		forklift.driver = this;
		
		Physics.IgnoreCollision(collider, forklift.collider);
		
		yield return MoveTo(ActorPlayer.Vehicle.EntryMarker.transform.position, ActorPlayer.Vehicle.collider);
		
		Vector3 myPos = myTransform.position;
		myPos.y = 0.0f;
		
		Vector3 targetPos = forklift.transform.position;
		targetPos.y = 0.0f;
		
		Quaternion lookTarget = Quaternion.LookRotation(targetPos-myPos);
		
		while (Mathf.Abs(Mathf.DeltaAngle(myTransform.eulerAngles.y, lookTarget.eulerAngles.y)) > 1.0f)
		{
			myTransform.rotation = Quaternion.Lerp(myTransform.rotation, lookTarget, Time.deltaTime * 0.25f);
			yield return null;
		};
		
		StateMachine.GameMode = GameMode.Forklift;
        
        MovementMode = PlayerMovement.AllDirectionsByKeys_Backwards;
        SetInputScheme();

        // Parenting to the driver places the forklift straight ahead at carrierDistance. Putting
        // it back under the driver's parent keeps that world pose without leaving it a child.
        forklift.transform.parent = myTransform;
        forklift.transform.localRotation = Quaternion.identity;
        forklift.transform.localPosition = new Vector3(0.0f, forklift.transform.localPosition.y, forklift.carrierDistance);
        forklift.transform.parent = myTransform.parent;
        
        // The hinge joins the forklift to the driver's rigidbody around the vertical axis. It is
        // limited to ±45°, sprung at 8000 and never breaks, so the load swivels behind the driver.
        if (ActorPlayer.Vehicle.hingeJoint == null)
        {
            ActorPlayer.Vehicle.gameObject.AddComponent<HingeJoint>();
        };
        
        HingeJoint tmp_HingeJoint = ActorPlayer.Vehicle.hingeJoint;
        tmp_HingeJoint.axis = Vector3.up;
        
        tmp_HingeJoint.connectedBody = rigidbody;
        tmp_HingeJoint.breakForce = Mathf.Infinity;
        tmp_HingeJoint.breakTorque = Mathf.Infinity;
        JointLimits tmp_RJL = tmp_HingeJoint.limits;
        tmp_RJL.max = 45.0f;
        tmp_RJL.min = -45.0f;
        tmp_HingeJoint.limits = tmp_RJL;
        tmp_HingeJoint.useLimits = true;
        JointSpring tmp_JSP = new JointSpring();
        tmp_JSP.spring = 8000.0f;
        tmp_HingeJoint.spring = tmp_JSP;
        

        foreach (AnimationTarget target in forklift.lookAtHands)
        {
            target.lookAt = hands;
        }

        SetCarryMode(Carrying.PalletJack, "", 1);
        myAnimation.CrossFade(ANM_Stand);
        // Head turning is cut to 0.2 while handling the forklift, and ExitForklift restores it to
        // 1.
        headController.maxEffect = 0.2f;
        
        
		yield return null;
	}

	/// <summary>
	/// Releases the forklift and restores on-foot movement. The hinge stays on the forklift but is
	/// disconnected. The driver walks one unit back from the current facing, and only then is
	/// contact with the forklift allowed again.
	/// </summary>
	public IEnumerator ExitForklift()
	{
		Debug.Log("ActorPlayer.ExitForklift()");
		CargoUtility forklift = (CargoUtility)ActorPlayer.Vehicle;
		forklift.driver = null;
		
        StateMachine.GameMode = GameMode.Ego;
        MovementMode = PlayerMovement.AllDirectionsByKeys;
        SetInputScheme();
        ((HingeJoint)ActorPlayer.Vehicle.hingeJoint).connectedBody = null;
        
        ActorPlayer.Vehicle = null;
        
        foreach (AnimationTarget target in forklift.lookAtHands)
        {
            target.lookAt = null;
        }
        
        Vector3 backwardsPosition = myTransform.position + myTransform.rotation * Vector3.back;
        
        yield return MoveTo(backwardsPosition, forklift.collider);
        
        SetCarryMode(Carrying.nothing, "", 1);
        myAnimation.CrossFade(ANM_Stand);
        headController.maxEffect = 1.0f;
        
        Physics.IgnoreCollision(collider, forklift.collider, false);
        
        yield return null;
	}
}
