/*
 * Implements a tow vehicle that is attached to a carrier Truck. Initialize copies setup from the
 * carrier, starts the tow physics, chassis and cargo hold, and then connects to the carrier and
 * registers with a dock if one is set. To connect, the tow is first parented kinematically at the
 * hitch offset. Once the carrier's physics is positioned, it is released and joined to the carrier
 * physics. After that, LateUpdate steers the tow axle toward the hitch point in each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

[AddComponentMenu("Vehicle/Truck Tow")]
public class TruckTow : Vehicle
{
    [HideInInspector]
    public TruckChassis chassis;

    [HideInInspector]
    public bool debug;

    [HideInInspector]
    public TowDefinition towDefinition;

    public Transform markerHatch;

    Transform _transform;
    Transform t
    {
        get
        {
            if (_transform == null)
                _transform = transform;
            return _transform;
        }
    }
    public bool isAttached
    {
        get
        {
            return carrier != null;
        }
    }


    public VehicleCargoHold hold;

    [HideInInspector]
    public Truck carrier;

    public Transform towAx;
    public string towDockPathID = string.Empty;

    ActionMark_TowJoint _towJoint;
    [HideInInspector]
    public ActionMark_TowJoint towJoint
    {
        get
        {
            if (_towJoint == null)
            {
                _towJoint = (ActionMark_TowJoint)GetComponentInChildren(typeof(ActionMark_TowJoint));
                _towJoint.tow = this;
            }
            return _towJoint;
        }
    }

    /// <summary>
    /// Resolved on every access through DockInfo.ByPathID, using towDockPathID.
    /// </summary>
    public Dock_Tow towDock
    {
        get
        {
            return DockInfo.ByPathID[towDockPathID].dockTow;
        }
    }

    [HideInInspector]
    public Vector3 offsetPos;

    /// <summary>
    /// The distance between the front and back markers along z. For example, front z 4 and back z
    /// -3 give 7.
    /// </summary>
    public float Length
    {
        get
        {
            return Mathf.Abs(markerFront.localPosition.z) + Mathf.Abs(markerBack.localPosition.z);
        }
    }

    public float GetHatchOffset(bool backwards)
    {
        if (backwards)
            return markerBack.localPosition.z - markerHatch.localPosition.z;
        else
            return markerFront.localPosition.z - markerHatch.localPosition.z;
    }

    /// <summary>
    /// towKnobCarrier is the hitch point in the carrier's local space, captured once at connection.
    /// towKnob is the same point in world space, refreshed in each LateUpdate.
    /// </summary>
    Vector3 towKnob;
    Vector3 towKnobCarrier;

    public float axleFactor = 1;

    /// <summary>
    /// When main is null, as in debug start, the definition and name are not copied and no carrier
    /// connection is made.
    /// </summary>
    public void Initialize(Truck main)
    {

        if (main)
        {
            definition = main.definition;
            hangarVehicle = main.hangarVehicle;
            name = main.name + "_tow";
        }

        carrier = main;
        vehicleType = towDefinition.vehicleType;

        // A mission start vehicle overrides the hangar entry just copied from main.
        if (Mission.StartVehicle != null)
        {
            hangarVehicle = Mission.StartVehicle;
        }

        LockDriving = new ArrayList();

        if (towJoint == null)
        {
            Debug.LogError("TruckTow.Initialize() no tow joint found");
        }
        else
            towJoint.gameObject.active = false;

        chassis = GetComponent<TruckChassis>();

        physics = GetComponent<VehiclePhysics>();
        lights = GetComponent<VehicleLights>();

        physics.StartTow();

        if (hangarVehicle != null && hangarVehicle.adsActive)
            chassis.AdsChange();
        else
            chassis.AdsRemove();

        chassis.Initialize(null, ref hangarVehicle);
        chassis.SetChassisLayer(hangarVehicle != null);


        if (hold != null)
        {
            // Fluid, gas and silo holds are VolumeCargoHold and need the definition's storage
            // volume; other holds use the plain Initialize.
            if (hold.goodClass == CargoGoodClass.Fluid || hold.goodClass == CargoGoodClass.Gas || hold.goodClass == CargoGoodClass.Silo)
                ((VolumeCargoHold)hold).Initialize(towDefinition.storageVolume);
            else
                hold.Initialize();
        }

        isInitialized = true;

        if (carrier)
            ConnectToCarrier(carrier);

        if (towDockPathID != "")
            StartCoroutine(RegisterTowInDock());


    }

    public void ConnectToCarrier(Truck truck)
    {
        carrier = truck;

        physics.truck = truck;
        carrier.attachedTow = this;
        lights.SetParent(truck, true);

        ActorPlayer.Tow = this;

        StartCoroutine(_ConnectToCarrier());

    }

    IEnumerator _ConnectToCarrier()
    {
        Debug.Log("ConnectToCarrier()", this);

        rigidbody.isKinematic = true;

        t.parent = carrier.transform;
        t.localEulerAngles = Vector3.zero;

        // Lines up the two tow markers and sets the height from the difference between the floor
        // markers. For example, carrier marker z -3 and tow marker z 4 give z -7, and floor
        // heights 1.0 and 0.2 give y 0.8.
        Vector3 localpos = -markerTow.localPosition + carrier.markerTow.localPosition;
        localpos.y = carrier.markerFloor.localPosition.y - markerFloor.localPosition.y;
        t.localPosition = localpos;
        offsetPos = t.localPosition;

        // The tow stays kinematic and parented until the carrier physics reports it is positioned,
        // so the two bodies never join before the carrier has settled.
        for (; carrier.physics == null || !carrier.physics.isPositioned; )
            yield return 1;

        t.parent = null;

        rigidbody.isKinematic = false;
        carrier.physics.ConnectTow(physics);

        // Stores the hitch position relative to the carrier, which LateUpdate uses to aim the
        // axle.
        towKnobCarrier = carrier.transform.InverseTransformPoint(markerTow.position);
    }

    /// <summary>
    /// carrier.physics is used before carrier is cleared, so the order of these steps matters.
    /// </summary>
    public void DisconnectFromCarrier()
    {
        carrier.attachedTow = null;
        lights.UnsetParent();
        physics.truck = null;
        carrier.physics.DisconnectTow();

        carrier = null;

        ActorPlayer.Tow = null;
    }

    IEnumerator RegisterTowInDock()
    {
        for (; towDock == null; )
            yield return 1;

        towDock.tow = this;
    }

    void Awake()
    {
        isTow = true;
    }

    /// <summary>
    /// With no active LevelManager, the tow initializes itself without a carrier.
    /// </summary>
    void Start()
    {
        debug = !LevelManager.Active;

        if (debug)
            Initialize(null);
    }

    void Update()
    {
        // The shadow is shown only when the z rotation is within 60° of upright. For example, z 10
        // gives |10-180| = 170 > 120, which shows it, while z 170 gives 10, which hides it.
        shadow.enabled = Mathf.Abs(t.eulerAngles.z - 180) > 120f;
    }


    /// <summary>
    /// A detached or script-paused tow is frozen once it touches the ground.
    /// </summary>
    void FixedUpdate()
    {
        if (!isAttached || StateMachine.GamePause_Script)
        {
            if (physics.onGround)
                physics.Freeze();
        }
    }

    void LateUpdate()
    {
        if (!isInitialized)
            return;

        physics.isActive = isAttached;
        if (!isAttached)
            return;

        // Levels the hitch point to the axle height so LookAt turns the axle only around y. The
        // resulting local yaw becomes the physics axle angle.
        towKnob = carrier.transform.TransformPoint(towKnobCarrier);
        towKnob.y = towAx.position.y;

        towAx.LookAt(towKnob);
        Debug.DrawLine(towAx.position, towKnob);

        physics.currentAxleAngle = towAx.localEulerAngles.y;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        if (markerBack != null)
            Gizmos.DrawWireCube(markerBack.position, Vector3.one * 0.05f);
        if (markerFront != null)
            Gizmos.DrawWireCube(markerFront.position, Vector3.one * 0.05f);
        if (markerFloor != null)
            Gizmos.DrawWireCube(markerFloor.position, Vector3.one * 0.05f);


        Gizmos.color = Color.red;

        if (carrier != null)
            Gizmos.DrawWireCube(carrier.transform.TransformPoint(offsetPos), Vector3.one * 0.05f);

        Gizmos.color = Color.red;

        if (markerHatch != null)
            Gizmos.DrawWireCube(markerHatch.position, Vector3.one * 0.05f);
    }
}
