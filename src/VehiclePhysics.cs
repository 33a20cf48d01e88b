/*
 * Runs a Unity rigidbody vehicle. It builds WheelColliders from the assigned wheel transforms,
 * turns smoothed gas, brake and steering input into engine torque in manual or automatic gears,
 * spins and steers the wheel models, and lays skidmarks. Start replaces the Rigidbody, builds the
 * wheels and runs Initialize, which sets isInitialized; RecoverAfterInitialisation waits on that
 * flag. A second VehiclePhysics can be towed through a HingeJoint; a towed instance leaves Start
 * early and is set up through StartTow instead. TimeNotOnGround links the recover methods and the
 * collision handlers: after a recover it is negative, and during that window collisions with
 * pedestrians or cars trigger another recover instead of being recorded.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Vehicle/Physics")]
public partial class VehiclePhysics : MonoBehaviour
{
    /// <summary>
    /// Used as both the positive and negative hinge limit in SetupJoint, so a towed vehicle can
    /// swing at most 75 degrees to either side of straight.
    /// </summary>
    private const float k_AllowTowAngle = 75.0f;

    #region public Parameters
    /// <summary>
    /// Set at the end of Initialize for a driven vehicle and at the end of StartTow for a towed
    /// one.
    /// </summary>
    public bool isInitialized;
    /// <summary>
    /// Set only by _RecoverAfterInitialisation, after Recover has placed the vehicle.
    /// </summary>
    public bool isPositioned;
    /// <summary>
    /// While false, Wheels_Update puts every wheel collider and wheel model back at its original
    /// local position on each call.
    /// </summary>
    public bool isActive;

    /// <summary>
    /// Records which collision or trigger branch last called Recover.
    /// </summary>
    public string debugMessage;
    /// <summary>
    /// Start sets this to true whenever LevelManager.Active is false.
    /// </summary>
    [HideInInspector]
    public bool debug = false;

    /// <summary>
    /// Supplies mass, drag, centre-of-gravity height, suspension, wheel radius, gear tables, RPM
    /// limits and smoothing strengths. Start, StartTow and Wheels_Setup read it directly, so it
    /// must be assigned before they run.
    /// </summary>
    public VehicleEngineSettings engine;

    /// <summary>
    /// Wheels_Setup always puts the front pair in wheels[0] and wheels[1] and the rear pair in
    /// wheels[2] and wheels[3]. The middle pair gets slots of its own, or it only mirrors the rear
    /// wheels as secondary graphics when engine.middleAxisIsDummy is set.
    /// </summary>
    public Transform wheelFR;		// front wheels
    public Transform wheelFL;
    public Transform wheelMR;		// middle wheels
    public Transform wheelML;
    public Transform wheelBR;		// back wheels
    public Transform wheelBL;

    public Transform rotationPivot;

    /// <summary>
    /// When an axle is set, Wheels_Setup reparents its wheel models under it and places the wheel
    /// collider at the axle-transformed position.
    /// </summary>
    public Transform frontAxle;		// front wheels axis, optional
    public Transform middleAxle;	// middle wheels axis, optional
    public Transform rearAxle;		// rear wheels axis, optional

    /// <summary>
    /// Start logs an error when this is unset. HandlePhysics_Tow rolls it around its local z axis
    /// according to steering.
    /// </summary>
    public Transform chassis;
    /// <summary>
    /// Start points this at the Truck component for a driven vehicle and at the TruckTow component
    /// for a towed one.
    /// </summary>
    [HideInInspector]
    public Vehicle vehicle;
    [HideInInspector]
    public Truck truck;
    /// <summary>
    /// Filled lazily by the isTow getter.
    /// </summary>
    [HideInInspector]
    public TruckTow tow;
    [HideInInspector]
    public TruckChassis truckChassis;
    #endregion

    #region read-only
    [HideInInspector]
    public float currentAxleAngle; // used for the animations
    [HideInInspector]
    public float currentEngineRPM;
    [HideInInspector]
    public bool onGround;
    [HideInInspector]
    public StreetSegmentRuntime curStreetSegment;
    [HideInInspector]
    public bool hasHitWater;
    [HideInInspector]
    public bool isTilting;
    [HideInInspector]
    public bool isLayingOnSide;
    [HideInInspector]
    public bool isLayingOnHead;

    /// <summary>
    /// Smoothed pedal values that persist between frames through SmoothGasPedal and
    /// SmoothBrakePedal. Pressing one pedal zeroes the other.
    /// </summary>
    [HideInInspector]
    public float currentGasPower;
    [HideInInspector]
    public float currentBrakePower;
    /// <summary>
    /// Smoothed steering in the range set by SmoothSteeringWheel. Wheels_Update multiplies it by
    /// each wheel's maxSteerAngle.
    /// </summary>
    [HideInInspector]
    public float currentTurningPower;

    // waypoint and gamelogic vars
    [HideInInspector]
    public WaypointRuntime lastWaypoint;
    /// <summary>
    /// These collision fields hold the highest CurrentSpeed seen at impact in each category. The
    /// collision handlers only ever raise them.
    /// </summary>
    [HideInInspector]
    public float collisionPassant = 0f;
    [HideInInspector]
    public float collisionVehicle = 0f;
    [HideInInspector]
    public float collisionProps = 0f;
    [HideInInspector]
    public float collisionBuildings = 0f;
    [HideInInspector]
    public bool redLightViolation;
    [HideInInspector]
    public TrafficLight redLightViolation_TrafficLight;
    [HideInInspector]
    public float speedLimitViolation;		// speed of the speedlimit infraction
    [HideInInspector]
    public bool wrongLaneViolation;		// driver was in the wrong street lane
    #endregion

    #region controls
    /// <summary>
    /// Awake and Start both clear it. DrivingEnabled also requires Actor.ControlCollector to be
    /// false.
    /// </summary>
    [HideInInspector]
    public bool _drivingEnabled;
    [HideInInspector]
    public bool suppressRespawn;
    [HideInInspector]
    public bool cruiseControlEnabled;
    [HideInInspector]
    public bool isDrawingSkidmarks;

    /// <summary>
    /// A value of 0 or below counts as reverse: CurrentSpeedAbsolute turns negative and the
    /// gas/brake absolute properties swap. Only ShiftDown can reach 0. Both automatic paths stop at
    /// 1 when shifting down.
    /// </summary>
    [HideInInspector]
    public int gear = 1;

    /// <summary>
    /// Reset to true at the start of Wheels_Update and cleared when any wheel collider is off the
    /// ground, so it is true only when all wheels are down.
    /// </summary>
    [HideInInspector]
    public bool isGrounded;
    #endregion

    #region AI
    /// <summary>
    /// Set by MoveWaypoints from child waypoints whose names contain "Entry" or "Exit". If several
    /// names match, the last one found is kept.
    /// </summary>
    [HideInInspector]
    public WaypointRuntime overTakeEntry;
    [HideInInspector]
    public WaypointRuntime overTakeExit;

    /// <summary>
    /// speedLimitTolerance is derived from this value.
    /// </summary>
    [HideInInspector]
    public float currentSpeedLimit = 50.0f;
    /// <summary>
    /// Filled by MoveWaypoints, together with overtakepointOffsets at matching indices.
    /// </summary>
    [HideInInspector]
    public WaypointRuntime[] overtakepoints;
    [HideInInspector]
    public Vector3[] overtakepointOffsets;
    #endregion

    #region tow
    /// <summary>
    /// The towed vehicle. ConnectTow sets it and DisconnectTow clears it.
    /// </summary>
    [HideInInspector]
    public VehiclePhysics attachedTow;
    /// <summary>
    /// Awake overwrites this initializer with 200, or with 0 for a towed vehicle.
    /// </summary>
    [HideInInspector]
    public int maxSpeed = 150;
    /// <summary>
    /// Marks that isTow has already looked up TruckTow, so the GetComponent call runs only once.
    /// </summary>
    private bool _checkIfTow;

    /// <summary>
    /// Local point on the towed vehicle where SetupJoint places the hinge. A zero vector also hides
    /// its gizmo.
    /// </summary>
    public Vector3 towHingeAnchor = Vector3.zero;
    private JointSpring towJointSpring;

    [HideInInspector]
    public float currentAngleToTow;
    #endregion

    #region private Parameters
    private float steerVelo;
    /// <summary>
    /// Zeroed by Freeze and every recover method. CalcEngine cuts motor when brake plus handbrake
    /// exceeds 0.1, and Wheels_Update draws skidmarks when it passes twice the steering threshold.
    /// </summary>
    private float brake;

    /// <summary>
    /// Scaled by speed into handbrakeSlip, which only handbraked wheels (the rear pair) add to
    /// their slip.
    /// </summary>
    [HideInInspector]
    public float handbrake;
    [HideInInspector]
    public float steerRaw;
    [HideInInspector]
    public float accelRaw;

    [HideInInspector]
    public float steer;                               // from controller
    [HideInInspector]
    public float motor;                               // from controller
    /// <summary>
    /// Added to every wheel's slip, while driveSlip is added only on powered wheels.
    /// </summary>
    private float cornerSlip;
    private float driveSlip;
    [HideInInspector]
    public float wheelRPM;
    /// <summary>
    /// Local height of the front-left wheel model, captured at the end of Wheels_Setup.
    /// </summary>
    private float wheelY;

    /// <summary>
    /// Built by Wheels_Setup in the order front pair, rear pair, then middle pair.
    /// </summary>
    private VehiclePhysicsWheelData[] wheels;
    #endregion

    #region public Methods
    /// <summary>
    /// Recover moves the vehicle back to this pose. SetRecover fills it, and SetupPositioning fills
    /// it only while it is still zero.
    /// </summary>
    [HideInInspector]
    public Vector3 recoverPosition = Vector3.zero;
    [HideInInspector]
    public Quaternion recoverRotation = Quaternion.identity;
    /// <summary>
    /// SetRecover stores the attached tow's pose here.
    /// </summary>
    [HideInInspector]
    public  Vector3 backRecoverPosition = Vector3.zero;
    [HideInInspector]
    public Quaternion backRecoverRotation = Quaternion.identity;
    /// <summary>
    /// The recover methods set this to -2, which opens a grace window. OnCollisionStay with terrain
    /// or props adds half a physics step each step, so about 4 seconds of contact brings it back to
    /// 0, and OnCollisionExit jumps it straight to 0. While it is negative, Wheels_Update skips the
    /// wheel-height fit.
    /// </summary>
    [HideInInspector]
    public float TimeNotOnGround = 0f;
    [HideInInspector]
    public float ignoreRedLightViolationTime = 0.0f;
    #endregion

    #region Points & Properties
    /// <summary>
    /// Falls back to a fixed level when ActorPlayer.Area is null.
    /// </summary>
    public static float waterLevel
    {
        get
        {
            return ActorPlayer.Area != null ? ActorPlayer.Area.currentWaterLevel : -8.5f;
        }
    }
    [HideInInspector]
    public static VehicleSkidmarks skidmarks { get { return VehicleSkidmarks.Active; } }
    /// <summary>
    /// A towed vehicle reports zero, so CalcEngine's base torque is 0 for it.
    /// </summary>
    public float maxTorque
    {
        get { return (isTow ? 0 : engine.maxTorque); }
    }
    public float currentSteering
    {
        get { return steerRaw; }
    }

    public bool hasValidStreetPosition
    {
        // True only when the vehicle is upright, not tilting, and every wheel was grounded in the
        // last Wheels_Update.
        get { return !isTilting && !isLayingOnHead && !isLayingOnSide && isGrounded && !isTilting; }
    }
    [HideInInspector]
    public float speedLimitTolerance
    {
        // Never below 5. For example, a limit of 50 gives max(5, 5) = 5, a limit of 80 gives 8,
        // and a limit of 30 gives 5.
        get { return Mathf.Max(5f, currentSpeedLimit * 0.1f); }
    }
    static TrafficLight trafficLight;
    public bool DrivingEnabled
    {
        get { return _drivingEnabled && !Actor.ControlCollector; }
    }

    public bool useAutomatic
    {
        get
        {
            // The non-short-circuit | evaluates all three inputs. Automatic shifting is used if
            // any of them is true.
            return engineAutomatic | Truck.OverrideNonAutomaticEngine | SettingsManager.Settings.useAutomaticEngineAlways;
        }
    }

    public bool engineAutomatic
    {
        get
        {
            // False when truck is null, which is the case for a vehicle without a Truck component.
            return truck != null && truck.hangarVehicle.engine.hasAutomaticTransmission;
        }
    }

    public float currentPitch
    {
        get
        {
            // For example, 1500 RPM with a maxRPM of 3000 gives 0.5.
            return currentEngineRPM / engine.maxRPM;
        }
    }

    [HideInInspector]
    public float CurrentSpeed
    {
        get
        {
            // Velocity magnitude in m/s times 3.6 gives km/h, which is then scaled by
            // TrafficManager.k_AISpeedFactor. For example, 10 m/s gives 36 before the factor.
            return myRigidBody.velocity.magnitude * 3.6f * TrafficManager.k_AISpeedFactor;
        }
    }

    [HideInInspector]
    public float CurrentSpeedAbsolute
    {
        get
        {
            // The sign comes from the gear, not from the direction of travel. In gear 0 the value
            // is negative even while the vehicle rolls forward.
            if (gear > 0)
            {
                return myRigidBody.velocity.magnitude * 3.6f * TrafficManager.k_AISpeedFactor;
            }
            else
            {
                return -(myRigidBody.velocity.magnitude * 3.6f * TrafficManager.k_AISpeedFactor);
            }
        }
    }

    public float CurrentGasAbsolute
    {
        get
        {
            // In reverse, the brake pedal acts as the accelerator, so this property and
            // CurrentBrakeAbsolute swap their sources.
            if (gear > 0)
            {
                return currentGasPower;
            }
            else
            {
                return currentBrakePower;
            }
        }
    }

    public float CurrentBrakeAbsolute
    {
        get
        {
            if (gear > 0)
            {
                return currentBrakePower;
            }
            else
            {
                return currentGasPower;
            }
        }
    }

    public Vector3 vehicleEndPosition
    {
        get
        {
            // Returns the rear marker of the attached tow when there is one, so the end of the
            // whole rig is reported.
            return (attachedTow == null) ? vehicle.markerBack.position : attachedTow.vehicle.markerBack.position;
        }
    }

    [HideInInspector]
    public bool isTow
    {
        get
        {
            // Caches the TruckTow lookup. A null result is kept too, so a component added later is
            // not picked up.
            if (!_checkIfTow)
            {
                tow = GetComponent<TruckTow>();
                _checkIfTow = true;
            }
            return tow != null;
        }
    }

    public bool towConnected
    {
        get
        {
            // A towed vehicle counts as connected once its truck field is set. A towing vehicle
            // counts as connected once attachedTow is set.
            return (isTow && truck != null) || (!isTow && attachedTow != null);
        }
    }

    /// <summary>
    /// Adds the HingeJoint to the towed vehicle and connects it to this body. This vehicle's
    /// Rigidbody must therefore exist, which Awake or Start ensures. SetRecover then records the
    /// current poses of both vehicles.
    /// </summary>
    public void ConnectTow(VehiclePhysics tow)
    {
        attachedTow = tow;

        myJoint = attachedTow.gameObject.AddComponent<HingeJoint>();
        SetupJoint(myJoint, attachedTow.towHingeAnchor);

        myJoint.connectedBody = myRigidBody;

        SetRecover();
    }

    /// <summary>
    /// Destroys the hinge created by ConnectTow before clearing the reference.
    /// </summary>
    public void DisconnectTow()
    {
        DestroyImmediate(myJoint);
        attachedTow = null;
    }

    /// <summary>
    /// A vertical axis lets the trailer yaw only. The spring of 5 with damper 5 pulls it toward a
    /// zero hinge angle, and the limits of ±k_AllowTowAngle with no bounce stop it hard at the
    /// edge.
    /// </summary>
    private void SetupJoint(HingeJoint j, Vector3 pos)
    {
        j.axis = Vector3.up;
        j.anchor = pos;

        towJointSpring = new JointSpring();
        towJointSpring.spring = 5f;
        towJointSpring.damper = 5f;
        j.spring = towJointSpring;
        j.useSpring = true;

        JointLimits limits = new JointLimits();
        limits.max = VehiclePhysics.k_AllowTowAngle;
        limits.min = -VehiclePhysics.k_AllowTowAngle;
        limits.maxBounce = 0;
        limits.minBounce = 0;
        j.limits = limits;
        j.useLimits = true;
    }

    /// <summary>
    /// Both the start pose and the recover pose come from the current transform. An attached tow
    /// also gets its back-recover pose stored.
    /// </summary>
    public void SetRecover()
    {
        startPosition = myTransform.position;
        startRotation = myTransform.rotation;

        recoverPosition = myTransform.position;
        recoverRotation = myTransform.rotation;

        if (attachedTow)
        {
            backRecoverPosition = attachedTow.myTransform.position;
            backRecoverRotation = attachedTow.myTransform.rotation;
        }
    }

    /// <summary>
    /// Unlike the parameterless version, this gives an attached tow the same pose as the towing
    /// vehicle.
    /// </summary>
    public void SetRecover(Vector3 pos, Quaternion rot)
    {
        startPosition = pos;
        startRotation = rot;

        recoverPosition = pos;
        recoverRotation = rot;

        if (attachedTow)
        {
            backRecoverPosition = pos;
            backRecoverRotation = rot;
        }
    }

    /// <summary>
    /// The Euler angles are in degrees. For example, (0, 90, 0) makes the vehicle face world +x.
    /// </summary>
    public void SetRecover(Vector3 pos, Vector3 rot)
    {
        startPosition = pos;
        startRotation = Quaternion.Euler(rot);

        recoverPosition = pos;
        recoverRotation = Quaternion.Euler(rot);

        if (attachedTow)
        {
            backRecoverPosition = pos;
            backRecoverRotation = Quaternion.Euler(rot);
        }
    }

    /// <summary>
    /// Zeroes linear velocity and pedal state. Angular velocity is left unchanged.
    /// </summary>
    public void Freeze()
    {
        if (attachedTow)
        {
            attachedTow.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        }

        myRigidBody.velocity = new Vector3(0, 0, 0);

        currentGasPower = 0f;
        currentBrakePower = 0f;

        motor = 0;
        brake = 0;
    }

    /// <summary>
    /// Runs as a coroutine, so the GameObject must be active. It works before Initialize has
    /// finished because it waits for isInitialized.
    /// </summary>
    public void RecoverAfterInitialisation()
    {
        Debug.LogWarning("VehiclePhysics.RecoverAfterInitialisation()");
        StartCoroutine(_RecoverAfterInitialisation());
    }

    /// <summary>
    /// Polls once per frame until isInitialized is set, then recovers and marks the vehicle as
    /// positioned.
    /// </summary>
    IEnumerator _RecoverAfterInitialisation()
    {
        while (!isInitialized)
        {
            yield return null;
        }

        Recover();
        isPositioned = true;
        Debug.LogWarning("VehiclePhysics.RecoverAfterInitialisation() isPositioned = true");
    }

    /// <summary>
    /// Clears input and crash flags, stops the body and snaps it to recoverPosition and
    /// recoverRotation. An attached tow is placed at truck.TransformPoint(tow.offsetPos) with the
    /// truck's rotation, so truck must be set whenever a tow is attached. Setting TimeNotOnGround
    /// to -2 opens the grace window that the collision handlers check.
    /// </summary>
    public void Recover()
    {
        Debug.Log("Recover()", this);

        this.currentGasPower = 0f;
        this.currentBrakePower = 0f;

        this.motor = 0;
        this.brake = 0;

        this.isTilting = false;
        this.isLayingOnHead = false;
        this.isLayingOnSide = false;
        this.hasHitWater = false;

        myRigidBody.velocity = new Vector3(0, 0, 0);
        myTransform.rotation = recoverRotation;
        myTransform.position = recoverPosition;

        if (attachedTow)
        {
            Rigidbody towCar = attachedTow.GetComponent<Rigidbody>();
            towCar.velocity = new Vector3(0, 0, 0);

            attachedTow.transform.parent = myTransform;

            // The tow is briefly made a child of this vehicle and set kinematic while it is
            // placed, then unparented and made dynamic again.
            attachedTow.transform.position = truck.transform.TransformPoint(attachedTow.tow.offsetPos);
            attachedTow.transform.rotation = truck.transform.rotation;
            attachedTow.myRigidBody.isKinematic = true;
            attachedTow.transform.parent = null;
            attachedTow.myRigidBody.isKinematic = false;
        }
        TimeNotOnGround = -2f;
    }

    /// <summary>
    /// Same steps as Recover, but it returns to startPosition and startRotation instead of the
    /// recover pose.
    /// </summary>
    public void RecoverToStart()
    {
        Debug.Log("RecoverToStart()");

        this.currentGasPower = 0f;
        this.currentBrakePower = 0f;

        this.motor = 0;
        this.brake = 0;

        this.isTilting = false;
        this.isLayingOnHead = false;
        this.isLayingOnSide = false;
        this.hasHitWater = false;

        myRigidBody.velocity = new Vector3(0, 0, 0);
        myTransform.rotation = startRotation;
        myTransform.position = startPosition;

        if (attachedTow)
        {
            Rigidbody towCar = attachedTow.GetComponent<Rigidbody>();
            towCar.velocity = new Vector3(0, 0, 0);

            attachedTow.transform.parent = myTransform;
            attachedTow.transform.position = truck.transform.TransformPoint(attachedTow.tow.offsetPos);
            attachedTow.transform.rotation = truck.transform.rotation;

            attachedTow.myRigidBody.isKinematic = true;
            attachedTow.transform.parent = null;
            attachedTow.myRigidBody.isKinematic = false;
        }
        TimeNotOnGround = -2f;
    }

    /// <summary>
    /// Keeps the current rotation and only steps 0.25 units back along the vehicle's forward axis.
    /// </summary>
    public void RecoverMinimal()
    {
        Debug.Log("RecoverMinimal()");

        this.currentGasPower = 0f;
        this.currentBrakePower = 0f;

        this.motor = 0;
        this.brake = 0;

        this.isTilting = false;
        this.isLayingOnHead = false;
        this.isLayingOnSide = false;
        this.hasHitWater = false;

        myRigidBody.velocity = new Vector3(0, 0, 0);
        // Shifting against transform.forward moves the vehicle backwards by a quarter unit.
        myTransform.position -= this.transform.forward * 0.25f;

        if (attachedTow)
        {
            Rigidbody towCar = attachedTow.GetComponent<Rigidbody>();
            towCar.velocity = new Vector3(0, 0, 0);

            attachedTow.transform.parent = myTransform;
            attachedTow.transform.position = truck.transform.TransformPoint(attachedTow.tow.offsetPos);
            attachedTow.transform.rotation = truck.transform.rotation;
            attachedTow.myRigidBody.isKinematic = true;
            attachedTow.transform.parent = null;
            attachedTow.myRigidBody.isKinematic = false;
        }
        TimeNotOnGround = -2f;
    }

    /// <summary>
    /// Caches the transform and Rigidbody before any other method uses them. A towed vehicle gets
    /// driving disabled and a maxSpeed of 0.
    /// </summary>
    void Awake()
    {
        myTransform = this.transform;
        myRigidBody = GetComponent<Rigidbody>();

        currentSpeedLimit = 50;
        maxSpeed = 200;

        if (isTow)
        {
            _drivingEnabled = false;
            maxSpeed = 0;
        }
    }

    // local variables
    private Transform myTransform;
    private Rigidbody myRigidBody;
    private HingeJoint myJoint;
    private GameObject collObject;

    /// <summary>
    /// A towed vehicle returns early here and relies on StartTow. A driven vehicle gets a fresh
    /// Rigidbody, engine-derived mass and centre of gravity, wheels, and then the Initialize
    /// coroutine.
    /// </summary>
    void Start()
    {
        debug = !LevelManager.Active;

        if (chassis == null)
        {
            Debug.LogError("VehiclePhysics.Start() no chassis-transform attached", this.gameObject);
        }

        _drivingEnabled = false;

        if (isTow)
        {
            tow = GetComponent<TruckTow>();
            vehicle = tow;
            Debug.Log("Exit Start because it is in Tow", this);
            return;
        }

        if (GetComponent<Rigidbody>())
        {
            // After DestroyImmediate, the reference cached in Awake compares equal to null under
            // Unity's overloaded equality, so the next check adds a new Rigidbody.
            DestroyImmediate(GetComponent<Rigidbody>());
        }

        if (myRigidBody == null)
        {
            myRigidBody = (Rigidbody)gameObject.AddComponent(typeof(Rigidbody));
        }

        myRigidBody.mass = engine.mass / 1;
        myRigidBody.drag = engine.drag;
        myRigidBody.angularDrag = 0.8f;

        // Only the height of the centre of mass is overridden. The x and z values Unity computed
        // are kept.
        myRigidBody.centerOfMass = new Vector3(myRigidBody.centerOfMass.x, engine.cogY, myRigidBody.centerOfMass.z);
        myRigidBody.interpolation = RigidbodyInterpolation.Interpolate;

        truck = GetComponent<Truck>();
        vehicle = truck;
        truckChassis = GetComponent<TruckChassis>();

        Wheels_Setup();

        gear = 1; // first gear

        StartCoroutine(Initialize());
    }

    /// <summary>
    /// Setup path for towed vehicles, which skip most of Start. It gives half the engine mass and
    /// sets isInitialized immediately, without the freeze and positioning step.
    /// </summary>
    public void StartTow()
    {
        truck = GetComponent<Truck>();
        tow = GetComponent<TruckTow>();
        truckChassis = GetComponent<TruckChassis>();

        if (myRigidBody == null)
        {
            myRigidBody = gameObject.AddComponent<Rigidbody>();
        }

        myRigidBody.mass = engine.mass / 2;
        myRigidBody.drag = engine.drag;
        myRigidBody.angularDrag = 0.8f;
        myRigidBody.centerOfMass = new Vector3(myRigidBody.centerOfMass.x, engine.cogY, myRigidBody.centerOfMass.z);
        myRigidBody.interpolation = RigidbodyInterpolation.Interpolate;

        Wheels_Setup();

        gear = 1; // first gear

        isInitialized = true;
    }

    /// <summary>
    /// Waits one frame at a time until an attached tow has its Rigidbody, then freezes the vehicle
    /// and positions it. A towed vehicle skips both steps and only gets the flag.
    /// </summary>
    IEnumerator Initialize()
    {
        if (attachedTow)
        {
            while (attachedTow.myRigidBody == null)
            {
                yield return null;
            }
        }

        if (!isTow)
        {
            Freeze();
            SetupPositioning();
        }
        isInitialized = true;
    }

    private Vector3 startPosition;
    private Quaternion startRotation;

    /// <summary>
    /// Moves the body to the stored start pose. recoverPosition is taken from the transform only
    /// while it is still zero, so a recover point set earlier is kept.
    /// </summary>
    void SetupPositioning()
    {
        myRigidBody.MovePosition(startPosition);
        myRigidBody.MoveRotation(startRotation);

        if (recoverPosition == Vector3.zero)
        {
            recoverPosition = myTransform.position;
            recoverRotation = myTransform.rotation;
        }
    }

    /// <summary>
    /// Sizes the array from the complete wheel pairs. For example, front, rear and a real middle
    /// pair give 6 slots, with the middle pair in 4 and 5. Front and middle only give 4, with the
    /// middle pair in 2 and 3. A dummy middle with a rear pair gives 4, and the middle models just
    /// mirror the rear wheels.
    /// </summary>
    void Wheels_Setup()
    {
        int wheelCount = 0;
        if (wheelFL && wheelFR)
        {
            wheelCount += 2;
        }
        if (wheelML && wheelMR && !engine.middleAxisIsDummy)
        {
            wheelCount += 2;
        }
        if (wheelBL && wheelBR)
        {
            wheelCount += 2;
        }

        wheels = new VehiclePhysicsWheelData[wheelCount];

        for (int i = 0; i < wheelCount; i++)
        {
            wheels[i] = new VehiclePhysicsWheelData();
        }

        // Slots 0 and 1 are always filled, so both front wheels must be assigned. These are the
        // only wheels given a steer angle, up to 30 degrees.
        wheels[0].graphic = wheelFL;
        wheels[0].maxSteerAngle = 30.0f;
        wheels[0].axle = frontAxle;

        wheels[1].graphic = wheelFR;
        wheels[1].maxSteerAngle = 30.0f;
        wheels[1].axle = frontAxle;

        if (wheelBL && wheelBR)
        {
            wheels[2].graphic = wheelBL;
            wheels[3].graphic = wheelBR;
            // The rear pair is the only pair marked as powered and handbraked, so drive and
            // handbrake slip apply only to it.
            wheels[2].powered = true;
            wheels[3].powered = true;
            wheels[2].handbraked = true;
            wheels[3].handbraked = true;

            wheels[2].axle = rearAxle;
            wheels[3].axle = rearAxle;
        }
        if (wheelML && wheelMR)
        {
            if (engine.middleAxisIsDummy)
            {
                if (wheelBL && wheelBR)
                {
                    // A dummy middle pair gets no collider of its own. Wheels_Update copies the
                    // rear wheels' rotation and height onto it.
                    wheels[2].secondaryGraphic = wheelML;
                    wheels[3].secondaryGraphic = wheelMR;
                }
            }
            else
            {
                // Middle wheels follow the rear pair when that pair exists and otherwise take its
                // slots.
                int middleIndex = (wheelBL && wheelBR) ? 4 : 2;
                wheels[middleIndex].graphic = wheelML;
                wheels[middleIndex + 1].graphic = wheelMR;
                wheels[middleIndex].powered = false;
                wheels[middleIndex + 1].powered = false;
                wheels[middleIndex].handbraked = false;
                wheels[middleIndex + 1].handbraked = false;

                wheels[middleIndex].axle = middleAxle;
                wheels[middleIndex + 1].axle = middleAxle;
            }
        }

        foreach (VehiclePhysicsWheelData w in wheels)
        {
            if (w.graphic == null)
            {
                Debug.Log("You need to assign all four wheels for the car script!");
            }
            if (!w.graphic.transform.IsChildOf(transform))
            {
                Debug.Log("Wheels need to be children of the Object with the car script");
            }

            // The rotation is captured before reparenting under the axle and the position after
            // it, so originalPosition is relative to the axle when there is one.
            w.originalRotation = w.graphic.localRotation;

            if (w.axle)
            {
                w.graphic.parent = w.axle;
            }

            w.originalPosition = w.graphic.localPosition;

            GameObject go = new GameObject("WheelCollider");
            go.transform.parent = transform;
            // The collider object is a child of the vehicle. With an axle, the wheel's axle-local
            // position is converted into vehicle space so the collider lines up with the model.
            go.transform.localPosition = !w.axle ? w.graphic.localPosition : myTransform.InverseTransformPoint(w.axle.TransformPoint(w.originalPosition));

            w.coll = (go.AddComponent(typeof(WheelCollider))) as WheelCollider;
            w.coll.suspensionDistance = engine.suspensionDistance;

            JointSpring jSpring = w.coll.suspensionSpring;
            jSpring.spring = engine.springs;
            jSpring.damper = engine.dampers;
            w.coll.suspensionSpring = jSpring;

            WheelFrictionCurve fwdFriction = w.coll.forwardFriction;
            fwdFriction.stiffness = 0.82f;
            w.coll.forwardFriction = fwdFriction;

            WheelFrictionCurve sideFriction = w.coll.sidewaysFriction;
            // Towed vehicles get very low sideways stiffness, so a trailer slides sideways and
            // follows the hinge instead of gripping.
            sideFriction.stiffness = isTow ? 0.05f : 0.82f;
            w.coll.sidewaysFriction = sideFriction;

            w.coll.radius = engine.wheelRadius;
        }

        wheelY = wheels[0].graphic.localPosition.y;
    }

    /// <summary>
    /// handbrakeSlip is handbrake times speed times 0.1, capped at 1. For example, a full handbrake
    /// at 15 m/s gives 1.5, which is capped to 1. The grounded and skid flags are reset here and
    /// rebuilt from the wheels below.
    /// </summary>
    void Wheels_Update()
    {
        handbrakeSlip = handbrake * myRigidBody.velocity.magnitude * 0.1f;
        if (handbrakeSlip > 1) handbrakeSlip = 1;

        totalSlip = 0;
        onGround = false;
        isDrawingSkidmarks = false;
        isGrounded = true;

        foreach (VehiclePhysicsWheelData w in wheels)
        {
            // update wheel-model rotation
            w.rotation += wheelRPM / 60 * 360 * Time.fixedDeltaTime;
            w.rotation = Mathf.Repeat(w.rotation, 360);

            // update wheelcollider postion to wheelmodel position
            if (!isActive)
            {
                w.coll.transform.localPosition = w.originalPosition;
                w.graphic.localPosition = w.originalPosition;
            }

            // A towed wheel's collider follows the model horizontally but keeps its own height.
            // The model only spins and is never steered.
            if (isTow)
            {
                w.coll.transform.position = new Vector3(w.graphic.position.x, w.coll.transform.position.y, w.graphic.position.z);
                w.graphic.localRotation = Quaternion.Euler(w.rotation, 0, 0) * w.originalRotation;
                if (w.axle)
                {
                    w.coll.transform.rotation = Quaternion.AngleAxis(w.graphic.eulerAngles.y, Vector3.up) * w.originalRotation;
                }
            }
            else
            {
                // Only the front wheels carry a maxSteerAngle from Wheels_Setup, so the other
                // wheels turn only as far as their own data allows.
                w.graphic.localRotation = Quaternion.Euler(w.rotation, w.maxSteerAngle * currentTurningPower, 0) * w.originalRotation;
            }

            if (w.coll.isGrounded)
            {
                // 1 wheel on the ground is enough to determine if "vehichle.isGrunded"!
                onGround = true;
            }
            else
            {
                isGrounded = false;
            }

            // Each wheel's slip is the corner slip plus drive slip if powered plus handbrake slip
            // if handbraked. The sum is averaged over all wheels at the end.
            slip = cornerSlip + (w.powered ? driveSlip : 0f) + (w.handbraked ? handbrakeSlip : 0);
            totalSlip += slip;

            // add wheel skids
            WheelHit hit;
            if (w.coll.GetGroundHit(out hit))
            {
                Vector3 normalAngle = myTransform.eulerAngles;

                // The roll test passes while z is below 60 or above 300 degrees, meaning within 60
                // degrees of upright, and only outside the grace window. The model moves by at
                // most 0.01 downward per call. For example, with radius 0.5, a centre 0.3 above
                // the hit point raises the model by 0.2 so the rim meets the ground, while a
                // centre 0.6 above lowers it by 0.01.
                if (Mathf.Abs(normalAngle.z - 180.0f) > 120.0f && TimeNotOnGround >= 0f)
                {
                    w.graphic.localPosition = new Vector3(w.graphic.localPosition.x, w.graphic.localPosition.y - Mathf.Min(0.01f, Vector3.Dot(w.graphic.position - hit.point, myTransform.up) - w.coll.radius), w.graphic.localPosition.z);
                }

                // The skid threshold moves from 1.2 toward 0.15 as CurrentSpeed approaches 80
                // km/h, so skidmarks appear more easily at speed.
                float skidMarkSteerOffset = MathS.Lerp(1.2f, 0.15f, CurrentSpeed / 80.0f);

                if (Mathf.Abs(steer) > skidMarkSteerOffset || brake > skidMarkSteerOffset * 2.0f)
                {
                    VehicleSkidmarks.markWidth = engine.wheelWidth;
                    // Passing the previous mark index links the marks into one continuous strip.
                    // Setting it to -1 ends the strip, so the next mark starts a new one.
                    w.lastSkidMark = skidmarks.AddSkidMark(hit.point + new Vector3(0, 0.05f, 0), hit.normal, 1.0f, w.lastSkidMark);
                    isDrawingSkidmarks = true;
                }
                else
                {
                    w.lastSkidMark = -1;
                }
            }
            else
            {
                w.lastSkidMark = -1;
            }

            // A mirrored dummy wheel takes the primary wheel's rotation and height but keeps its
            // own horizontal position.
            if (w.secondaryGraphic)
            {
                w.secondaryGraphic.localRotation = w.graphic.localRotation;
                wheelTmpPos = w.secondaryGraphic.localPosition;
                wheelTmpPos.y = w.graphic.localPosition.y;
                w.secondaryGraphic.localPosition = wheelTmpPos;
            }
        }

        totalSlip /= wheels.Length;
    }

    private static Vector3 wheelTmpPos;

    /// <summary>
    /// Puts every wheel model back at its original local position and treats the vehicle as
    /// grounded, with no slip.
    /// </summary>
    public void Wheels_Reset()
    {
        totalSlip = 0;
        onGround = true;
        isDrawingSkidmarks = false;
        isGrounded = true;

        foreach (VehiclePhysicsWheelData w in wheels)
        {
            w.graphic.localPosition = w.originalPosition;
        }
    }

    /// <summary>
    /// Only acts in forward gears. It stays within 1 to gearEngineRatios.Length - 1 and shifts at
    /// most one step per call.
    /// </summary>
    private void AutomaticTransmission()
    {
        if (gear > 0)
        {
            if (currentEngineRPM > engine.shiftUpRPM && gear < engine.gearEngineRatios.Length - 1)
            {
                gear++;
            }
            if (currentEngineRPM < engine.shiftDownRPM && gear > 1)
            {
                gear--;
            }
        }
    }

    /// <summary>
    /// Blocked while level time is below shiftDelay. A successful upshift locks further shifts for
    /// 1 second.
    /// </summary>
    public void ShiftUp()
    {
        keyReleased = false;

        float t = Time.timeSinceLevelLoad;
        if (t < shiftDelay)
        {
            return;
        }

        if (gear < engine.gearEngineRatios.Length - 1)
        {
            gear++;
            shiftDelay = t + 1f;
        }
    }

    /// <summary>
    /// Can reach gear 0. It drops throttle and locks shifting for only 0.1 seconds.
    /// </summary>
    public void ShiftDown()
    {
        float t = Time.timeSinceLevelLoad;
        if (t < shiftDelay)
        {
            return;
        }

        if (gear > 0)
        {
            gear--;
            motor = 0;
            shiftDelay = t + 0.1f;
        }
    }

    /// <summary>
    /// In the air, RPM rises when motor is above 0.3 and falls below it, and no torque is produced.
    /// For example, full throttle over 0.02 s adds 350 RPM. On the ground, RPM is 700 + wheelRPM ×
    /// mass × 0.000365; for example, 100 wheel RPM at mass 2000 gives 773. At or above maxRPM the
    /// result is zero torque.
    /// </summary>
    private float CalcEngine()
    {
        if (brake + handbrake > 0.1)
        {
            motor = 0;
        }

        if (!onGround)
        {
            currentEngineRPM += (motor - 0.3f) * 25000f * Time.deltaTime;
            currentEngineRPM = Mathf.Clamp(currentEngineRPM, engine.minRPM, engine.maxRPM);
            return 0f;
        }

        currentEngineRPM = 700f + wheelRPM * engine.mass * 0.0005f * 0.73f;
        if (currentEngineRPM < engine.minRPM)
        {
            currentEngineRPM = engine.minRPM;
        }

        if (currentEngineRPM >= engine.maxRPM)
        {
            return 0f;
        }

        float torque = 0f;
        // maxTorque is zero for a towed vehicle, so every torque computed below is zero for it
        // too.
        float baseTorque = motor * maxTorque * 25f;

        if (!useAutomatic)
        {
            if (gear == 5 && CurrentSpeed >= engine.gearEngineRatios[gear])
            {
                torque = baseTorque;
            }
            else
            {
                torque = baseTorque * engine.gearEngineRatios[gear];
            }

            // In gears 3 to 5, torque shrinks per km/h below the previous gear's speed: by 4%, or
            // 3% in fifth. For example, fourth gear with gearSpeeds[3] = 40 at 30 km/h gives 1 -
            // 10 × 0.04 = 0.6. A deficit large enough to turn the factor negative is zeroed by the
            // final check.
            if (gear == 5 && CurrentSpeed < engine.gearSpeeds[4])
            {
                torque *= 1f - (engine.gearSpeeds[4] - CurrentSpeed) * 0.03f;
            }
            if (gear == 4 && CurrentSpeed < engine.gearSpeeds[3])
            {
                torque *= 1f - (engine.gearSpeeds[3] - CurrentSpeed) * 0.04f;
            }
            if (gear == 3 && CurrentSpeed < engine.gearSpeeds[2])
            {
                torque *= 1f - (engine.gearSpeeds[2] - CurrentSpeed) * 0.04f;
            }
            if (gear == 2 && CurrentSpeed < engine.gearSpeeds[1])
            {
                torque *= 0.5f;
            }
        }
        else
        {
            // Torque is computed before the shifts below, so a new gear takes effect on the next
            // call.
            if ((gear >= 0 && gear <= 4) || (gear == 5 && CurrentSpeed < 95f))
            {
                torque = baseTorque * engine.gearEngineRatios[gear];
            }
            else if (gear == 5 && CurrentSpeed >= 95f)
            {
                torque = baseTorque;
            }

            // shift up
            if (gear == 1 && CurrentSpeed > 10f) gear++;
            if (gear == 2 && CurrentSpeed > 25f) gear++;
            if (gear == 3 && CurrentSpeed > 40f) gear++;
            if (gear == 4 && CurrentSpeed > 60f) gear++;

            // shift down
            if (gear == 5 && CurrentSpeed < 50f) gear--;
            if (gear == 4 && CurrentSpeed < 30f) gear--;
            if (gear == 3 && CurrentSpeed < 20f) gear--;
            if (gear == 2 && CurrentSpeed < 10f) gear--;
        }

        // Gear 0 gives no drive above 30 km/h, and forward gears never return negative torque.
        if ((gear == 0 && CurrentSpeed > 30f) || (gear != 0 && torque < 0f))
        {
            torque = 0f;
        }

        return torque;
    }

    private float shiftDelay = 0;
    private bool keyReleased;

    private float handbrakeFactor;
    private float veloSteer;
    private float steerGrip;

    private float maxRotSteer;
    private Vector3 velo;
    private Vector3 dir;
    private Vector3 flatDir;
    private Vector3 flatVelo;

    private float fVelo, veloFactor;
    private float steerVeloInput;
    private Vector3 brakeForce;
    private Vector3 cornerForce;
    [HideInInspector]
    public Vector3 engineForce;
    [HideInInspector]
    public Vector3 tiltForce;
    [HideInInspector]
    public Vector3 towAngleForce;
    [HideInInspector]
    public float tiltFactor;
    [HideInInspector]
    public float engineFactor;
    [HideInInspector]
    public float towAngleFactor;

    private float totalbrake;
    private float tmpBrake;
    private float diff;
    private float cornerAccel;
    private float rev;

    public float towFactor
    {
        get
        {
            return attachedTow == null ? 1.0f : 1.5f;
        }
    }

    public float towSafetyFactor
    {
        get
        {
            return attachedTow == null ? 0.00f : 0.03f;
        }
    }

    /// <summary>
    /// Presses the towed body down with 25000 times its speed. For example, 10 m/s gives 250000 in
    /// Unity's default force mode. The chassis is rolled by steer × speed / 5 degrees, clamped to
    /// ±3; for example, steer 0.5 at 20 m/s gives 2 degrees.
    /// </summary>
    private void HandlePhysics_Tow()
    {
        myRigidBody.AddForce(Vector3.down * Mathf.Abs(myRigidBody.velocity.magnitude) * 25000f);

        chassis.localEulerAngles = new Vector3(chassis.localEulerAngles.x, chassis.localEulerAngles.y, Mathf.Clamp(steer * Mathf.Abs(myRigidBody.velocity.magnitude / 5f), -3f, 3f));
    }

    /// <summary>
    /// Exponential approach to the input. With smoothStrenghtGas 10, full input goes 0 → 0.1 → 0.19
    /// and onward toward 1. On release, the value is multiplied by 0.7 each call.
    /// </summary>
    public float SmoothGasPedal(float pInput)
    {
        if (pInput > 0)
        {
            currentBrakePower = 0f;
            currentGasPower *= 1f - (engine.smoothStrenghtGas * 0.01f);
            currentGasPower += Mathf.Clamp01(pInput * (engine.smoothStrenghtGas * 0.01f));
        }
        else
        {
            currentGasPower *= 1f - (engine.smoothStrenghtGas * 0.03f);
        }

        return currentGasPower;
    }

    /// <summary>
    /// Ramps up like the gas pedal but drops to zero immediately on release.
    /// </summary>
    public float SmoothBrakePedal(float pInput)
    {
        if (pInput > 0)
        {
            currentGasPower = 0;
            currentBrakePower *= 1f - (engine.smoothStrenghtBrake * 0.01f);
            currentBrakePower += Mathf.Clamp01(pInput * (engine.smoothStrenghtBrake * 0.01f));
        }
        else
        {
            currentBrakePower = 0;
        }

        return currentBrakePower;
    }

    /// <summary>
    /// The limit shrinks with speed, with a floor of 0.2. For example, with steerReductionFactor 1,
    /// 50 km/h allows ±0.5 and 90 km/h gives 0.1, which is raised to 0.2. Values below 0.01 snap to
    /// zero so the wheels settle straight.
    /// </summary>
    public float SmoothSteeringWheel(float pInput)
    {
        currentTurningPower *= 1f - (engine.smoothStrenghtSteer * 0.01f);
        currentTurningPower += Mathf.Clamp(pInput * (engine.smoothStrenghtSteer * 0.01f), -1f, 1f);

        maxTurningPowerAtVelocity = Mathf.Max((1f - (CurrentSpeed / 100f)) * engine.steerReductionFactor, 0.2f);

        currentTurningPower = Mathf.Clamp(currentTurningPower, -maxTurningPowerAtVelocity, maxTurningPowerAtVelocity);

        if (Mathf.Abs(currentTurningPower) < 0.01f)
        {
            currentTurningPower = 0f;
        }

        return currentTurningPower;
    }

    private float handbrakeSlip = 0;
    private float totalSlip = 0;
    private float slip = 0;

    static float maxTurningPowerAtVelocity = 0;

    /// <summary>
    /// The hinge anchor cube is drawn in the editor and during play. Overtake waypoints and the
    /// last waypoint are drawn only during play, and only for a non-towed vehicle.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        if (towHingeAnchor != Vector3.zero)
        {
            Gizmos.DrawWireCube(transform.TransformPoint(towHingeAnchor), Vector3.one * 0.1f);
        }

        if (!Application.isPlaying || isTow)
        {
            return;
        }

        Gizmos.color = Color.red;
        if (overtakepoints.Length > 0)
        {
            foreach (WaypointRuntime w in overtakepoints)
            {
                Gizmos.DrawWireCube(w.position, Vector3.one * 0.5f);
                if (w.wayPoints[0] != null)
                {
                    Gizmos.DrawWireCube(w.wayPoints[0].position, Vector3.one * 0.5f);
                    Gizmos.DrawLine(w.position, w.wayPoints[0].position);
                }

                Gizmos.color = Color.blue;
                if (w.previousWayPoint != null)
                {
                    Gizmos.DrawLine(w.position, w.previousWayPoint.position);
                }
            }
        }

        Gizmos.color = Color.white;
        if (lastWaypoint != null)
        {
            Gizmos.DrawWireCube(lastWaypoint.position, Vector3.one * 1.1f);
        }
    }
    #endregion

    #region Collision Logic
    private AI_ParkedCarControl collParkedCar;
    private AI_Control collVehicle;
    private Pedestrian collPedestrian;

    private Vector3 collisionDirection;
    /// <summary>
    /// Contact with terrain or props moves TimeNotOnGround toward zero at half the physics rate,
    /// which slowly ends the grace window.
    /// </summary>
    private void OnCollisionStay(Collision other)
    {
        if (!StateMachine.GameRunning || StateMachine.GamePaused)
        {
            return;
        }

        collObject = other.gameObject;

        if (collObject.layer == (int)Layers.LvlTraffic || collObject.layer == (int)Layers.LvlProps) // terrain/prop
        {
            TimeNotOnGround += Time.fixedDeltaTime * 0.5f;
        }
    }

    /// <summary>
    /// Leaving terrain or props ends the grace window immediately.
    /// </summary>
    private void OnCollisionExit(Collision other)
    {
        if (!StateMachine.GameRunning || StateMachine.GamePaused)
        {
            return;
        }

        collObject = other.gameObject;
        if (collObject.layer == (int)Layers.LvlTraffic || collObject.layer == (int)Layers.LvlProps) // terrain/prop
        {
            TimeNotOnGround = 0;
        }
    }

    /// <summary>
    /// Outside the grace window, street contact updates the current segment and other impacts
    /// record their peak speed. During the window, touching a pedestrian or an AI car only triggers
    /// another recover.
    /// </summary>
    private void OnCollisionEnter(Collision other)
    {
        if (!StateMachine.GameRunning || StateMachine.GamePaused)
        {
            return;
        }

        collObject = other.gameObject;
        if (TimeNotOnGround >= 0f)
        {
            if (collObject.layer == (int)Layers.SrfStreets)
            {
                // register street segment
                if (ActorPlayer.Area.streetSegmentObjectList.Contains(other.transform))
                {
                    // The object list and the segment list are read as parallel lists, so an
                    // object's index in one picks its segment in the other.
                    curStreetSegment = ActorPlayer.Area.streetSegments[ActorPlayer.Area.streetSegmentObjectList.IndexOf(other.transform)];
                }

                // set current street segment for law system
                TrafficManager.curStreetSegment = curStreetSegment;
            }
            else
            {
                if (collObject.layer == (int)Layers.LvlTraffic /* terrain */ || collObject.layer == (int)Layers.LvlProps)
                {
                    // Throttle is cut only when this impact is faster than the recorded peak, so
                    // slower repeat bumps keep the gas.
                    if (collisionProps < CurrentSpeed)
                    {
                        collisionProps = CurrentSpeed;
                        this.currentGasPower = 0f;
                        this.motor = 0;
                    }
                }
                else if (collObject.layer == (int)Layers.LvlBuildings)
                {
                    if (collisionBuildings < CurrentSpeed)
                    {
                        collisionBuildings = CurrentSpeed;
                        this.currentGasPower = 0f;
                        this.motor = 0;
                    }
                }

                // Horizontal push direction from this vehicle toward the other object. It is 2
                // units long before y is zeroed, so at most 2 afterwards.
                collisionDirection = Vector3.Normalize(other.transform.position - myTransform.position) * 2.0f;
                collisionDirection.y = 0f;

                if (collObject.tag.Equals("Passant"))
                {
                    if (collisionPassant < CurrentSpeed)
                    {
                        collisionPassant = CurrentSpeed;
                    }

                    collPedestrian = collObject.GetComponent<Pedestrian>();
                    if (collPedestrian)
                    {
                        collPedestrian.collisionDirection = collisionDirection;
                        collPedestrian.collisionStrenght = 1.5f;
                    }
                }
                else if (collObject.tag.Equals("Car"))
                {
                    if (collisionVehicle < CurrentSpeed)
                    {
                        collisionVehicle = CurrentSpeed;
                        this.currentGasPower = 0f;
                        this.motor = 0;
                    }

                    collParkedCar = collObject.GetComponent<AI_ParkedCarControl>();
                    if (collParkedCar)
                    {
                        collParkedCar.collisionDirection = collisionDirection;
                        collParkedCar.collisionStrenght = 1.0f;
                    }
                    else if (!TrafficManager.useRigidBodies)
                    {
                        collVehicle = collObject.GetComponent<AI_Control>();
                        if (collVehicle)
                        {
                            collVehicle.collisionDirection = collisionDirection;
                            collVehicle.collisionStrenght = 1.0f;
                        }
                    }
                }
            }
        }
        else
        {
            if (collObject.tag.Equals("Passant"))
            {
                Pedestrian p = collObject.GetComponent<Pedestrian>();
                if (p)
                {
                    debugMessage = "Recover From Passant Collision!";
                    this.Recover();
                }
            }
            else if (collObject.tag.Equals("Car"))
            {
                AI_Control p = collObject.GetComponent<AI_Control>();
                if (p)
                {
                    debugMessage = "Recover From Car Collision!";
                    this.Recover();
                }
            }
        }
    }

    /// <summary>
    /// Acts only during the grace window. There, a pedestrian or AI car trigger causes another
    /// recover.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!StateMachine.GameRunning || StateMachine.GamePaused)
        {
            return;
        }

        collObject = other.gameObject;
        if (TimeNotOnGround >= 0f)
        {
            return;
        }

        if (collObject.tag.Equals("Passant"))
        {
            collPedestrian = collObject.GetComponent<Pedestrian>();
            if (collPedestrian)
            {
                debugMessage = "Recover From Passant Trigger!";
                this.Recover();
            }
        }
        else if (collObject.tag.Equals("Car"))
        {
            collVehicle = collObject.GetComponent<AI_Control>();
            if (collVehicle)
            {
                debugMessage = "Recover From Car Trigger!";
                this.Recover();
            }
        }
    }

    /// <summary>
    /// References are resolved through each source's wayPointRuntime, so every runtime counterpart
    /// must already be assigned. MoveWaypoints therefore creates all of them before copying. The
    /// position is the local one, relative to the waypoint's parent.
    /// </summary>
    private static void CopyWaypoint(WayPoint source, WaypointRuntime target)
    {
        target.isEntryPoint = source.isEntryPoint;
        target.isExitPoint = source.isExitPoint;

        target.lane = source.lane;

        target.lastDriveByObject = source.lastDriveByObject;
        target.lastDriveByTime = source.lastDriveByTime;

        if (source.overTakeCheck != null)
        {
            target.overTakeCheck = source.overTakeCheck.wayPointRuntime;
        }

        target.position = source.transform.localPosition;

        if (source.previousWayPoint != null)
        {
            target.previousWayPoint = source.previousWayPoint.wayPointRuntime;
        }

        if (source.streetSegment != null)
        {
            target.streetSegmentID = source.streetSegment.streetSegmentRuntime.segmentID;
        }

        target.wayPoints = new WaypointRuntime[source.wayPoints.Length];
        for (int i = 0; i < source.wayPoints.Length; i++)
        {
            if (source.wayPoints[i] != null)
            {
                target.wayPoints[i] = source.wayPoints[i].wayPointRuntime;
            }
        }
    }

    /// <summary>
    /// Includes inactive children. The first pass creates and links runtime waypoints, the second
    /// copies data and stores each local position as an offset, and the third destroys the editor
    /// waypoint objects. Copying needs every link from the first pass.
    /// </summary>
    public void MoveWaypoints()
    {
        WayPoint[] wayPointObjects = gameObject.GetComponentsInChildren<WayPoint>(true);

        WayPoint[] wayPoints = new WayPoint[wayPointObjects.Length];
        overtakepoints = new WaypointRuntime[wayPoints.Length];
        overtakepointOffsets = new Vector3[wayPoints.Length];

        // create runtime waypoints
        for (int i = 0; i < wayPoints.Length; i++)
        {
            wayPoints[i] = wayPointObjects[i];
            overtakepoints[i] = new WaypointRuntime();

            overtakepoints[i].special1 = wayPoints[i].gameObject.name.Contains("Entry");
            overtakepoints[i].special2 = wayPoints[i].gameObject.name.Contains("Exit");

            if (overtakepoints[i].special1)
            {
                overTakeEntry = overtakepoints[i];
            }
            if (overtakepoints[i].special2)
            {
                overTakeExit = overtakepoints[i];
            }

            wayPoints[i].wayPointRuntime = overtakepoints[i];
        }

        // copy data from waypoints to runtime waypoints
        for (int i = 0; i < overtakepoints.Length; i++)
        {
            CopyWaypoint(wayPoints[i], overtakepoints[i]);
            overtakepointOffsets[i] = overtakepoints[i].position;
        }

        // remove waypoints from the car gameobject
        for (int i = 0; i < wayPoints.Length; i++)
        {
            DestroyImmediate(wayPoints[i].gameObject);
        }
    }
    #endregion
}
