/*
 * Drives a second playable character that is spawned beside the player's vehicle, walks on foot
 * under key control and can ride a step platform on that vehicle. Create instantiates it and
 * starts Initialize, which sets up audio, head look, shadow, map marker and animations before
 * setting isReady. Update then runs movement only when this character has control, isReady is set,
 * it is not riding, not animating, controls are unlocked and the game mode is Ego. Static fields
 * carry the collector's positions, platforms and carried item so other code can read them without
 * a reference. Stepping on and off a platform are coroutines that hold the mechanic lock, wait for
 * the platform and the action animation, and switch GameMode between Truck and Ego.
 */
using UnityEngine;
using System.Collections;

// Switch between Avatars

[AddComponentMenu("Actor/Collector")]
public class ActorCollector : Actor {
	/// <summary>
	/// Captured at the end of Initialize and again after stepping off a platform; Recover places
	/// the collector relative to it.
	/// </summary>
	public static Vector3	_InitialPosition;
	public static Quaternion _InitialRotation;
	
    // Platform
	public new static Vector3 _Position;
    /// <summary>
    /// Same position with height fixed at 1, e.g. (3, 0.2, 7) becomes (3, 1, 7).
    /// </summary>
    public new static Vector3 _Position_2D;
	
    /// <summary>
    /// Set when stepping on and cleared only after the platform has closed at the end of stepping
    /// off, so it is null on foot.
    /// </summary>
    public static Mechanics_StepPlatform CurrentPlatform;
    /// <summary>
    /// Pool that the parameterless StepOnPlatform picks from at random.
    /// </summary>
    public static Mechanics_StepPlatform[] VehiclePlatforms;

    public static GarbageItem GarbageItemCarried;

    /// <summary>
    /// True exactly while an item reference is held; Update uses it to switch head look off.
    /// </summary>
    public static bool CarriesGarbageItem
    {
        get { return GarbageItemCarried != null; }
    }

	public static void Recover()
	{
		// Places the collector 1.5 units above the stored start; rotation is left unchanged.
		Collector.myTransform.position = _InitialPosition + Vector3.up * 1.5f;
	}
	
	public static bool AvailableForActions
	{
		// False whenever another character has control or the collector is riding a platform.
		get { return ActorCollector.ControlCollector && !Collector.isOnVehicle; }
	}

    /// <summary>
    /// Map marker created in Initialize; stays null when no asset container exists.
    /// </summary>
    public static Transform guiMarker;

    AudioSource movementSound;
    float currentSpeedInput;
    float currentSpeed;
    float movementFac;
    bool shift;
    /// <summary>
    /// shiftFactor doubles travel speed while the faster control is held, shiftAnimFactor plays the
    /// walk clip 1.5 times faster.
    /// </summary>
    float shiftFactor;
    float shiftAnimFactor;
    /// <summary>
    /// Scratch values for turning, kept as fields; tmp_TargetAngle carries over between frames.
    /// </summary>
    Quaternion tmp_Rotation;
    float tmp_Angle;
    float tmp_TargetAngle;
    float tmp_AngleAdd;
	
	protected override void Animation_Ini()
	{		
		// Rest offsets recorded before any animation moves the rig or feet.
		bodyRig_origin	= bodyRig.localPosition;
		feet_origin		= feet.localPosition;

		myAnimation[ANM_GetOn].speed = 1.75f;
        myAnimation[ANM_JumpOut].speed = 1.5f;
		myAnimation.Play(ANM_Stand);
		
	}

	// Create transition
	public static void Create()
	{
		// Spawns 5 units along the driver's left from the player's position.
		Vector3 position = ActorPlayer._Position - Driver.transform.right * 5f;
		Collector = (ActorCollector)RuntimeUtil.InstantiateFromResourceWithComponent ("Player_Collector", position, Quaternion.identity, typeof(ActorCollector));
		// Initialize runs as a coroutine on the level manager rather than on the new object.
		LevelManager.Current.StartCoroutine(Collector.Initialize());
        ActionMark_ActorSwitch.Create();
	}
	
	IEnumerator Initialize()
	
	{
		// Each Awake overwrites Collector, so a mismatch means a later instance took the slot;
		// outside debug mode this one removes itself.
		if (Collector != null && Collector != this && !debug)
		{	
			Debug.LogError("ActorCollector.Initialize() another Secondary actor is already in scene, only one allowed, redundant one will be removed");
			Destroy(gameObject);
			yield break;
		}
		
		// isReady is set only at the end, so a second run after a finished one exits here.
		if (isReady) // avoid double processing
			yield break;
		
		Debug.Log ("ActorPlayer.Initialize()");

        gameObject.name = "PlayerCollector";
	
	 	SetInputScheme();
		

        MovementMode = PlayerMovement.AllDirectionsByKeys;

		// Two sources: a general one in Audio and a looping movement sound that stays stopped
		// here.
		Audio = gameObject.AddComponent<AudioSource>();
		
		movementSound = gameObject.AddComponent<AudioSource>();	
		movementSound.playOnAwake = false;
		movementSound.clip = SoundManager.Sounds["can_movement"];
		movementSound.loop = true;
		movementSound.Stop ();
		movementSound.volume = 0.5f;
		
		#region AuxFeet
		
        // The object must carry an AnimationConstraint, otherwise setting enabled fails on null.
        constrainFeetLevel = GetComponent<AnimationConstraint>();
        constrainFeetLevel.enabled = false;

		#endregion
		
		#region Color
		
		Actor.SetSkinTexture(body.material, true);
		
		#endregion
		
		
		#region Head
		
		// Look target starts one unit ahead of the eye, and the first segment's responsiveness is
		// kept in originalTorsoResponsiveness.
		headController = GetComponent<HeadLookController>();		
		headController.lookAtObject.position = eyeBone.position + transform.forward;		
		originalTorsoResponsiveness = headController.useSegments[0].responsiveness;
		headController.enabled = false;
		
		#endregion
		
		// Set shadow's layer to ignore mask put on main camera
	     Shadow.gameObject.layer = 14;
		
		displayShadow = true;
		
		// Feet height times vertical scale, taken as positive: local y -0.9 at scale 1.2 gives an
		// offset of 1.08 up.
		feetOffset = Vector3.up * Mathf.Abs(feet.localPosition.y * myTransform.localScale.y);
		
		// instantiate gUI pointer

		if (GameplayLibrary.AssetContainer != null)
		{
			// Marker goes under the map container, takes the world position and rotation as local
			// values, is scaled to 70% and tinted red.
			var collectorPosition = RuntimeUtil.InstantiateGameObject (GameplayLibrary.AssetContainer.GetAsset("collectorPosition"));
			collectorPosition.name = "collectorPosition";
			collectorPosition.transform.parent = UIMap.uiMapContainer;
			collectorPosition.transform.localPosition = transform.position;
			collectorPosition.transform.localRotation = transform.rotation;
			collectorPosition.transform.localScale *= 0.7f;
			collectorPosition.renderer.material.color = Color.red;
			guiMarker = collectorPosition.transform;
		}

        passantCollider = transform.FindChild("PassantColliderBox");
		
		_InitialPosition = myTransform.position; // at the beginning of gameplay, so is kept fixed throughout
		
		Animation_Ini();
		
		// Update's movement gate checks this flag.
		isReady = true;

		yield return null;
	}


    void Start() {
        // With no active level manager the object initializes itself; otherwise Initialize is left
        // to Create.
        debug = !LevelManager.Active;
        if (debug) {
            StartCoroutine(Initialize());
        }
    }
	
	void Update()
	{
        // Head look is recomputed each frame and is off while animating, riding, carrying an item
        // or without control.
        headController.use = CameraControl.EnablePlayerHeadRotation && !this.IsInAnimation && ActorCollector.ControlCollector && !isOnVehicle && !CarriesGarbageItem;
		
		// The body mesh is hidden in the first-person walking camera.
		body.enabled = MeshVisible && CameraControl.inState != CameraMode.Walking1st;
		
		// While riding the collector is parented to the platform, so zero local position pins it
		// there.
		if (isOnVehicle)
			myTransform.localPosition = Vector3.zero;
			

        if (!ActorCollector.ControlCollector)
        {
            // After more than 10 seconds without control a random idle action plays; a roll equal
            // to lastIdleAnim moves to the next index with wrap, e.g. 4 clips, last 3, roll 3
            // becomes 0.
            idleTime += Time.deltaTime;
            if (idleTime > 10f)
            {
                int x = UnityEngine.Random.Range(0, idleAnims.Length);
                if (x == lastIdleAnim) { x++; x %= idleAnims.Length; }

                StartCoroutine(Animation_SetAction(idleAnims[x]));

                idleTime = 0;
            }
        }
        else idleTime = 0;

        // On foot the collector walks while he has control; his position is kept for the marks.
        if (ActorCollector.ControlCollector && isReady && !isOnVehicle && !IsInAnimation && !Gameplay.LockControls && StateMachine.GameMode == GameMode.Ego)
            UpdateMovement();
        _Position = myTransform.position;
        _Position_2D = new Vector3(_Position.x, 1.0f, _Position.z);
				
	}
	
	void Awake()
	{
		// Awake caches animation and controller and claims the Collector slot before Create
		// assigns it again.
		myAnimation = animation;		
		Physics_Controller = (CharacterController)	GetComponent(typeof(CharacterController));
		Collector  = this;
	}

    #region Movement

    public override void Movement_AllDirectionsByKeys()
    {
        shift = InputManager.GetControlPressed("ego.move.faster");
        shiftFactor = shift ? 2f : 1f;
        shiftAnimFactor = shift ? 1.5f : 1f;
        // x comes from the second axis and keys, z from the first.
        Physics_Movement.x = InputManager.GetAxis(InputAxes[1], InputKeys[3], InputKeys[2]);
        Physics_Movement.z = InputManager.GetAxis(InputAxes[0], InputKeys[0], InputKeys[1]);


        // isMoving is true for any nonzero input, while moving needs a component above 0.1.
        isMoving = (Mathf.Abs(Physics_Movement.x) + Mathf.Abs(Physics_Movement.z)) > 0;

        if (CameraControl.inState == CameraMode.Walking1st)
        {
            tmp_TargetAngle = CameraControl.targetRotation.eulerAngles.y;
        }

        // The offset is relative to camera yaw: full forward and right gives 45, back-right gives
        // 180 - 45 = 135, pure sideways ±90.
        if (Mathf.Abs(Physics_Movement.z) > 0.1 || Mathf.Abs(Physics_Movement.x) > 0.1f)
        {
            tmp_AngleAdd = 0;
            if (Physics_Movement.z < 0) // Backwards
            {
                tmp_AngleAdd = 180 - Physics_Movement.x * 45f;
            }
            else if (Physics_Movement.z > 0)
            {
                tmp_AngleAdd = Physics_Movement.x * 45f;
            }
            else
            {
                tmp_AngleAdd = Physics_Movement.x * 90f;
            }

            tmp_TargetAngle = CameraControl.current.transform.rotation.eulerAngles.y + tmp_AngleAdd;

            // Animation
            myAnimation.CrossFade(ANM_Walk);
            myAnimation[ANM_Walk].speed = shiftAnimFactor;

            // Combined input is capped at 1 and currentSpeed eases toward it by deltaTime times 2
            // per frame, about 0.033 at 60 fps.
            currentSpeedInput = Mathf.Min(Mathf.Abs(Physics_Movement.z) + Mathf.Abs(Physics_Movement.x), 1);
            currentSpeed = MathS.Lerp(currentSpeed, currentSpeedInput, Time.deltaTime * 2f);

            // Movement
            Vector3 fwdVect = myTransform.TransformDirection(Vector3.forward);
            // Travel is always along the current facing; the turn toward tmp_TargetAngle below
            // steers it.
            Physics_Controller.SimpleMove(fwdVect * currentSpeed * Physics_WalkSpeed * Time.deltaTime * shiftFactor);
        }
        else
        {
            // With no input the target is the current yaw, so no turn, and the walk clip is frozen
            // before crossfading to stand.
            tmp_TargetAngle = myTransform.rotation.eulerAngles.y;
            currentSpeed = 0f;
            Physics_Controller.SimpleMove(Vector3.zero);

            myAnimation[ANM_Walk].speed = 0f;
            myAnimation.CrossFade(ANM_Stand);
        }

        // LerpAngle blends along the shorter arc, then Quaternion.Lerp smooths the applied
        // rotation at 5 per second.
        tmp_Angle = Mathf.LerpAngle(tmp_TargetAngle, myTransform.rotation.eulerAngles.y, 2 * Time.deltaTime);
        tmp_Rotation = Quaternion.Euler(0, tmp_Angle, 0);
        myTransform.rotation = Quaternion.Lerp(myTransform.rotation, tmp_Rotation, Time.deltaTime * 5f);
    }

    /// <summary>
    /// Variant used while facing away from the camera: by default movementFac is -1, so z is
    /// flipped and x kept; holding push sets it to 1, flipping x instead.
    /// </summary>
    public override void Movement_AllDirectionsByKeys_Backwards()
    {
        shift = InputManager.GetControlPressed("ego.move.faster");
        shiftFactor = shift ? 2f : 1f;
        shiftAnimFactor = shift ? 1.5f : 1f;
        movementFac = -1;

        if (InputManager.GetControlPressed("forklift.push"))
        {
            movementFac = 1;
        }

        Physics_Movement.x = -movementFac * InputManager.GetAxis(InputAxes[1], InputKeys[3], InputKeys[2]);
        Physics_Movement.z = movementFac * InputManager.GetAxis(InputAxes[0], InputKeys[0], InputKeys[1]);
        isMoving = (Mathf.Abs(Physics_Movement.x) + Mathf.Abs(Physics_Movement.z)) > 0;

        if (CameraControl.inState == CameraMode.Walking1st)
        {
            tmp_TargetAngle = CameraControl.targetRotation.eulerAngles.y + 180f;
        }

        if (Mathf.Abs(Physics_Movement.z) > 0.1 || Mathf.Abs(Physics_Movement.x) > 0.1f)
        {
            tmp_AngleAdd = 0;
            if (Physics_Movement.z > 0)
            {
                tmp_AngleAdd = 180 - Physics_Movement.x * 45f;
            }
            else if (Physics_Movement.z < 0)
            {
                tmp_AngleAdd = Physics_Movement.x * 45f;
            }
            else
            {
                tmp_AngleAdd = Physics_Movement.x * 90f;
            }

            // Targets are measured from the camera yaw turned by 180.
            tmp_TargetAngle = CameraControl.current.transform.rotation.eulerAngles.y + 180f + tmp_AngleAdd;

            // Animation
            myAnimation.CrossFade(ANM_Walk);
            // With movementFac -1 the clip plays forward at shiftAnimFactor; with push it plays
            // reversed.
            myAnimation[ANM_Walk].speed = movementFac * -shiftAnimFactor;
            // Speed here is capped at 0.5, half the forward walker's cap.
            currentSpeedInput = Mathf.Min(Mathf.Abs(Physics_Movement.z) + Mathf.Abs(Physics_Movement.x), 0.5f);
            currentSpeed = MathS.Lerp(currentSpeed, currentSpeedInput, Time.deltaTime * 2f);

            // Movement
            Vector3 fwdVect = transform.TransformDirection(Vector3.forward);
            // movementFac also scales the velocity, so without push the collector moves backward
            // along its facing.
            Physics_Controller.SimpleMove(fwdVect * movementFac * currentSpeed * Physics_WalkSpeed * Time.deltaTime * shiftFactor);
        }
        else
        {
            tmp_TargetAngle = myTransform.rotation.eulerAngles.y;
            currentSpeed = 0f;
            Physics_Controller.SimpleMove(Vector3.zero);

            myAnimation[ANM_Walk].speed = 0f;
            myAnimation.CrossFade(ANM_Stand);
        }

        // Blends at 0.5 per second instead of 2, so turning is slower here.
        tmp_Angle = Mathf.LerpAngle(tmp_TargetAngle, myTransform.rotation.eulerAngles.y, 0.5f * Time.deltaTime);
        tmp_Rotation = Quaternion.Euler(0, tmp_Angle, 0);
        transform.rotation = Quaternion.Lerp(myTransform.rotation, tmp_Rotation, Time.deltaTime * 5f);
    }

    public override void Movement_ForwardByKeysOrMouse()
    {

        // ForwardByKeys clamps backward input to zero; mouse mode walks at full forward while the
        // right button is held.
        if (MovementMode == PlayerMovement.ForwardByKeys)
        {
            Physics_Movement.z = InputManager.GetAxis(InputAxes[0], InputKeys[0], InputKeys[1]);
            if (Physics_Movement.z < 0) Physics_Movement.z = 0;
        }
        else // Forward by mouse
        {
            if (Input.GetMouseButton(1))
            {
                Physics_Movement.z = 1;
            }
            else
            {
                Physics_Movement.z = 0;
            }
        }

        // x is not written in this method, so whatever value the other modes left is used.
        if ((Mathf.Abs(Physics_Movement.z) > 0.1 || Mathf.Abs(Physics_Movement.x) > 0.1f))
        {
            // Yaw snaps straight to the camera with no smoothing.
            gameObject.transform.rotation = Quaternion.Euler(0, CameraControl.current.transform.rotation.eulerAngles.y, 0);

            myAnimation.CrossFade(ANM_Walk);
            myAnimation[ANM_Walk].speed = 1.15f;

            Vector3 fwdVect = transform.TransformDirection(Vector3.forward) * Physics_Movement.z;
            Physics_Controller.SimpleMove(fwdVect * Physics_WalkSpeed * Time.deltaTime);
        }
        else if (Physics_Movement.z < -0.1)
        {
            gameObject.transform.rotation = Quaternion.Euler(0, CameraControl.current.transform.rotation.eulerAngles.y, 0);
            Vector3 backwardVelocity = transform.TransformDirection(Vector3.back) * Physics_Movement.z;
            Physics_Controller.SimpleMove(backwardVelocity * Physics_WalkSpeed * Time.deltaTime);
            myAnimation.CrossFade(ANM_Walk);
            myAnimation[ANM_Walk].speed = -0.85f;
        }
        else
        {
            Physics_Controller.SimpleMove(Vector3.zero);

            myAnimation[ANM_Walk].speed = 0f;
            myAnimation.CrossFade(ANM_Stand);
        }
    }

    #endregion

    #region Platform
    /// <summary>
    /// Clip names for the current platform side, filled by SetPlatformMode.
    /// </summary>
    string ANM_plat_geton;
    string ANM_plat_getoff;
    string ANM_plat_Ground;
    Color orange;

    /// <summary>
    /// true swaps stand and idle clips to the platform side, with stand at 0.1 speed; false
    /// restores the first idle as stand and the four on-foot idles, leaving the platform names as
    /// they were.
    /// </summary>
    public void SetPlatformMode(bool state)
    {
        if (state)
        {
            if (CurrentPlatform.side == Side.Left)
            {
                ANM_Stand = "plat_L_stand";
                myAnimation[ANM_Stand].speed = 0.1f;
                idleAnims = new string[] { "plat_L_idle01", "plat_L_idle02" };
                ANM_plat_geton = "plat_L_geton";
                ANM_plat_getoff = "plat_L_getoff";
                ANM_plat_Ground = "plat_L_ground";
            }
            else
            {
                ANM_Stand = "plat_R_stand";
                myAnimation[ANM_Stand].speed = 0.1f;
                idleAnims = new string[] { "plat_R_idle01", "plat_R_idle02" };
                ANM_plat_geton = "plat_R_geton";
                ANM_plat_getoff = "plat_R_getoff";
                ANM_plat_Ground = "plat_R_ground";
            }
        }
        else
        {
            ANM_Stand = anims_Idle[0];
            idleAnims = new string[] { "lookdown", "lookup", "lookaround", "watch" };
        }
    }

    public void StepOnPlatform(Mechanics_StepPlatform platform)
    {
        CurrentPlatform = platform;
        StartCoroutine(_StepOnPlatform());
    }

    public void StepOnPlatform()
    {
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1; an
        // empty array fails on the index.
        CurrentPlatform = VehiclePlatforms[Random.Range(0, VehiclePlatforms.Length)];
        StartCoroutine(_StepOnPlatform());
    }

    IEnumerator _StepOnPlatform() {

        // set mechanic lock
        Gameplay.LockGameplayByMechanic = true;

        // place in custom platform stance
        SetPlatformMode(true);

        // Actions are suppressed for a frame, and IsInAnimation is cleared so the later wait
        // tracks only the get-on action.
        ActionManager.SuppressForOneFrame = true;
        IsInAnimation = false;
        myAnimation.CrossFade(ANM_plat_Ground);

        // slightly nudge the actor down to prevent imbalance during transition
        myTransform.position += Vector3.up * -0.05f;
        // set rotation to the direction of the platform
        StartCoroutine(AnimationUtil.TweenEulerAxisUp(myTransform, CurrentPlatform.transform.eulerAngles.y, 1f));

        // start platform animation
        CurrentPlatform.Open();
        // Waits frame by frame until the platform reports open.
        while (!CurrentPlatform.isOpen)
        {
            yield return null;
        }

        // Collisions are turned off before parenting to the platform's position transform and stay
        // off until stepping off finishes.
        Physics_Controller.detectCollisions = false;
        collider.isTrigger = true;
        rigidbody.detectCollisions = false;        
        myTransform.parent = CurrentPlatform.position;

        // play platform sit animation
        StartCoroutine(Animation_SetAction(ANM_plat_geton, 1, ANM_Stand));

        // nudge to the center of the platform
        StartCoroutine(AnimationUtil.TweenPosition(myTransform, Vector3.zero, 1f));

        // IsInAnimation is held by the get-on action started above.
        while (IsInAnimation)
        {
            yield return null;
        }

        StartCoroutine(AnimationUtil.TweenEulerAxisUp(myTransform, CurrentPlatform.targetAngle, 2));

        // isOnVehicle makes Update pin the local position, stops movement and makes
        // AvailableForActions false.
        isOnVehicle = true;
        Actor.SetRadiusLimit(false);
        // Riding, the collector is in the truck's mode (the driver's seat); on foot in Ego.
        StateMachine.GameMode = GameMode.Truck;
        
        // The switch mark is active only while riding.
        ActionMark_ActorSwitch.Active = true;

        // release mechanic lock
        Gameplay.LockGameplayByMechanic = false;

    }

    public void StepOffPlatform() {
        StartCoroutine(_StepOffPlatform());
    }

    /// <summary>
    /// Reverse order: mode and parent change at once, while collisions return only after the
    /// get-off animation ends.
    /// </summary>
    IEnumerator _StepOffPlatform() {
        
        // set mechanic lock
        Gameplay.LockGameplayByMechanic = true;

        ActionManager.SuppressForOneFrame = true;

        ActionMark_ActorSwitch.Active = false;

        IsInAnimation = false;

        // Trigger is cleared first, but detectCollisions stays off until the wait below.
        collider.isTrigger = false;

        isOnVehicle = false;
        myTransform.parent = null;
        StateMachine.GameMode = GameMode.Ego;

        // play platform stand off animation
        StartCoroutine(Animation_SetAction(ANM_plat_getoff, 1, ANM_plat_Ground));

        // nudge to the materia position
        StartCoroutine(AnimationUtil.TweenPosition(myTransform, CurrentPlatform.actionMark.position - Vector3.up * 0.05f, 2));
        // tween to the rotation and wait for actor to stand up
        StartCoroutine(AnimationUtil.TweenEulerAxisUp(myTransform, CurrentPlatform.actionMark.eulerAngles.y, 1f));

        // Waits for the get-off action so the tweens can finish before collisions return.
        while (IsInAnimation)
        {
            yield return null;
        }

        rigidbody.detectCollisions = true;
        Physics_Controller.detectCollisions = true;


        // enable movement, return to stand pose
        SetPlatformMode(false);
        // Crossfades to stand after SetPlatformMode(false) has restored the on-foot stand clip.
        myAnimation.CrossFade(Actor.ANM_Stand);
        
        // update Initialposition
        ActorCollector._InitialPosition = myTransform.position;

        // update radius limit last position
        Actor.RadiusLimitValue = 30f;
        // The radius limit, off while riding, is turned back on with a 30 unit radius.
        Actor.SetRadiusLimit(true);

        CurrentPlatform.Close();
        
        // CurrentPlatform is kept until the platform reports closed, then cleared.
        while (CurrentPlatform.isOpen)
        {
            yield return null;
        }

        CurrentPlatform = null;
        
        Gameplay.LockGameplayByMechanic = false;
    }

    #endregion

    void OnDrawGizmos()
	{
		// Draws only in play mode while the collector has control: red at Position, blue at
		// Position_2D, yellow for the radius limit.
		if (!Application.isPlaying || !ControlCollector) return;
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (Actor.Position, 0.25f);
		
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (Actor.Position_2D, 0.25f);
		
		if (Actor.RadiusLimit)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(Actor._RadiusLimitOrigin, Actor.RadiusLimitValue);
			// Yellow line from the radius origin to the collector's current position.
			Gizmos.DrawLine(Actor._RadiusLimitOrigin, ActorCollector._Position);
			Gizmos.DrawCube(Actor._RadiusLimitOrigin, 0.25f * Vector3.one);
			Gizmos.DrawWireCube(Actor._RadiusLimitLast, 0.25f * Vector3.one);
		}
	}


}
