// Disable warnings for / comparisons
#pragma warning disable 1718
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;



/// <summary>
/// Unity component for a drivable truck. Initialize either sets it up fully for the player or
/// strips it down for display and traffic. While a driver sits in the truck, Update reads the flags
/// and counters of the physics component each frame and turns them into fines, warnings, sounds,
/// lights and mission failure. Each traffic event runs as a coroutine that raises its own has-flag,
/// charges or reports, waits, and then clears both the physics counter and the flag. Starting and
/// stopping the engine is serialized through lockEngineAction.
/// </summary>
[AddComponentMenu("Vehicle/Truck")]
public class Truck : Vehicle
{
    /// <summary>
    /// Only drawn as a gizmo in this class.
    /// </summary>
    public Transform markerHatchOpen;
    /// <summary>
    /// GetHatchOffset reads this marker; when it is unassigned, the offset is zero.
    /// </summary>
    public Transform markerHatch;
    /// <summary>
    /// Start overwrites this from LevelManager.Active, so an inspector value never takes effect.
    /// </summary>
    public bool debug;

    [HideInInspector]
    public TruckCockpit cockpit;
    /// <summary>
    /// Parent transform for the instantiated cockpit prefab; the low-detail setup destroys it
    /// together with everything under it.
    /// </summary>
    public Transform cockpitPosition;
    /// <summary>
    /// Backing field that Initialize sets directly so that the property below sees a real change
    /// and runs its switching code.
    /// </summary>
    private bool _cockpitVisible;
    [HideInInspector]
    public bool CockpitVisible
    {
        get { return _cockpitVisible; }
        set
        {
            // The switching only runs on a change. Showing the cockpit turns the chassis' low
            // cockpit part off and updates the doors; hiding it does the opposite, so the two
            // parts are never shown together.
            if (value != _cockpitVisible)
            {
                cockpit.gameObject.SetActiveRecursively(value);
                chassis.CockpitLow_Switch(!value);
                cockpit.SwitchDoors(value);
            }
            _cockpitVisible = value;
        }
    }
    [HideInInspector]
    public TruckChassis chassis;
    /// <summary>
    /// Added to the recovery position only in the front-to-traffic branch of ResetToParkinglot.
    /// </summary>
    public static Vector3 Truck_HatchOffset = Vector3.zero;
    public static bool OverrideNonAutomaticEngine = false;
    private static GUIContent content = new GUIContent();
    /// <summary>
    /// May be assigned in the inspector; otherwise Initialize instantiates it from the definition's
    /// cargo hold prefab, if there is one.
    /// </summary>
    public VehicleCargoHold hold;

    /// <summary>
    /// Tow whose own LockDriving list also blocks driving through TowLocksDriving.
    /// </summary>
    [HideInInspector]
    public TruckTow attachedTow;

    /// <summary>
    /// Key used by ResetToParkinglot to look up the lot in VehicleParkinglotInfo.ByName.
    /// </summary>
    [HideInInspector]
    public string parkinglot;

    /// <summary>
    /// True only when a tow is attached and its LockDriving list has entries.
    /// Update_DrivingProperties treats this like the truck's own locks.
    /// </summary>
    public bool TowLocksDriving
    {
        get { return attachedTow != null ? attachedTow.LockDriving.Count > 0 : false; }
    }

    // GetOn animation
    public string animGetOn = "";
    /// <summary>
    /// Get-on animations are used exactly when animGetOn names one, i.e. is not the empty string.
    /// </summary>
    [HideInInspector]
    public bool useGetOnAnimations { get { return animGetOn != ""; } }
    public string animJumpOff = "";
    /// <summary>
    /// As above, a non-empty animJumpOff turns jump-off animations on.
    /// </summary>
    [HideInInspector]
    public bool useJumpOffAnimations { get { return animJumpOff != ""; } }

    /// <summary>
    /// Only stored; the visible state is the active flag of the marker's game object.
    /// </summary>
    private bool _UIMarkerVisible = false;
    /// <summary>
    /// Found among the children in Initialize. Update uses it without a null check whenever no
    /// driver is present.
    /// </summary>
    private UIMapMarker _UIMarker = null;
    [HideInInspector]
    public bool UIMarkerVisible
    {
        // Write-only. Before Initialize has found the marker, only the flag is stored.
        set
        {
            if (_UIMarker != null)
            {
                _UIMarker.gameObject.active = value;
            }
            _UIMarkerVisible = value;
        }
    }

    Transform _transform;
    /// <summary>
    /// Caches the transform lookup on first use; "new" hides an inherited member of the same name.
    /// </summary>
    private new Transform t
    {
        get
        {
            if (_transform == null)
            {
                _transform = transform;
            }
            return _transform;
        }
    }

    // Overlay
    private Vector3 overlayPosition;
    private Rect overlayRect;
    private static Color oldColor;
    /// <summary>
    /// Set every frame in Update; true when the truck is in front of the camera in Ego mode, is not
    /// the mission's active truck, and is within 10 units of the player.
    /// </summary>
    private bool isOnScreen;

    /// <summary>
    /// This returns the vehicles length by marking the front and the back of the vehicle.
    /// </summary>
    public float Length
    {
        get
        {
            // Both marker distances are taken as absolute values and added, which assumes front
            // and back lie on opposite sides of the pivot. For example, front z 4.2 and back z
            // -3.8 give 8.0.
            return Mathf.Abs(markerFront.localPosition.z) + Mathf.Abs(markerBack.localPosition.z);
        }
    }

    /// <summary>
    /// Returns the Z distance between marker for the hatch and for the front / back
    /// </summary>
    public float GetHatchOffset(bool backwards)
    {
        // No hatch marker means no offset is applied.
        if (markerHatch == null)
        {
            return 0f;
        }
        else
        {
            float length;

            if (!backwards)
            {
                // The result is signed: front z 4 minus hatch z -3 gives 7, and in the backwards
                // case back z -4 minus hatch z -3 gives -1.
                length = this.markerFront.localPosition.z - this.markerHatch.localPosition.z;
            }
            else
            {
                length = this.markerBack.localPosition.z - this.markerHatch.localPosition.z;
            }

            return length;
        }
    }

    /// <summary>
    /// Returns offset when using TruckRecover outside of hangar mode.
    /// </summary>
    public float FloorOffset
    {
        // A floor marker at local y -1.2 gives an offset of 1.2.
        get { return -this.markerFloor.localPosition.y; }
    }

    // Truck Gear

    /// <summary>
    /// This property is an interface from the truck physics class to the engine sound.
    /// </summary>
    public int Engine_Gear
    {
        get
        {
            return physics.gear;
        }
    }

    /// <summary>
    /// This property is an interface from the truck physics class to the engine sound.
    /// </summary>
    public float Engine_Rotations
    {
        get
        {
            // Maps physics RPM onto the sound's scale: 700 stays 700, each RPM above that counts
            // threefold, and the result is capped at 7000 and truncated to an int. For example,
            // 1500 RPM gives 3100 and 2800 RPM hits the cap; 600 RPM gives 400.
            int scale = (int)Mathf.Min(7000f, 700f + (physics.currentEngineRPM - 700f) * 3f);
            return scale;
        }
    }

    /// <summary>
    /// This property is an interface to use the current driving speed of the vehicle from
    /// the vehicle sound script.
    /// </summary>
    public float Engine_DrivingSpeed
    {
        get
        {
            // Zero while the handbrake is on or the engine is off. Otherwise the speed is
            // truncated before the absolute value is taken, so -12.7 becomes 12 and any speed
            // below 1 counts as standing still in every "> 0" check of this class.
            return Engine_ManualBrake || !Engine_IsRunning ? 0 : Mathf.Abs((int)physics.CurrentSpeed);
        }
    }

    [HideInInspector]
    public bool Engine_IsRunning = false;
    [HideInInspector]
    public float Engine_Temperature = 0f;
    [HideInInspector]
    public float Engine_StartTimer = 0f;
    [HideInInspector]
    public bool Engine_ManualBrake = true;

    // Entry / Exit methods

    public Transform anim_EntryStart;
    public Transform anim_EntrySteps;
    public Transform anim_EntryGoto;

    /// <summary>
    /// Plain text describing the current reason why driving is allowed or locked; written by
    /// Update_DrivingProperties.
    /// </summary>
    public string engineState;

    #region Initializing

    /// <summary>
    /// Sets the truck up with the given detail level and the tow it pulls (null for none). A truck
    /// with less than the player's details is set up as in Intialize_LowDetail. The player's truck
    /// gets its physics, chassis, lights, sounds, the cockpit and cargo hold of its definition, its
    /// map marker and entry mark, and the skid marks its wheels draw are created when there are
    /// none yet. A driver set before the call is seated in the cockpit.
    /// </summary>
    public void Initialize(VehicleDetails details, TruckTow tow)
    {
        Debug.Log("Truck.Initialize() " + details);

        this.detailLevel = details;
        // Any detail level other than the player's full details takes the stripped setup, which
        // also sets isInitialized.
        if (details != VehicleDetails.AllDetails_Player)
        {
            Intialize_LowDetail();
            return;
        }

        this.physics = (VehiclePhysics)GetComponent(typeof(VehiclePhysics));
        this.chassis = (TruckChassis)GetComponent(typeof(TruckChassis));
        this.lights = (VehicleLights)GetComponent(typeof(VehicleLights));
        this.sounds = (VehicleSoundSet)GetComponent(typeof(VehicleSoundSet));
        // A fresh list on every full setup; any entry in it blocks driving in
        // Update_DrivingProperties.
        this.LockDriving = new ArrayList();

        // A tow built before the truck was connected to it already; one passed here is kept too.
        if (tow != null)
        {
            this.attachedTow = tow;
        }

        // Chassis as for a tow: ads by the hangar entry, colour, and the player's layer.
        if (hangarVehicle != null && hangarVehicle.adsActive)
        {
            // hangarVehicle is checked for null only here; the chassis then receives it by
            // reference, so that call may assign it.
            this.chassis.AdsChange();
        }
        else
        {
            this.chassis.AdsRemove();
        }
        this.chassis.Initialize(this, ref hangarVehicle);
        // The player's truck gets true here, while the low-detail setup passes false.
        this.chassis.SetChassisLayer(true);

        this.lights.SetParent(this, false);
        this.sounds.Initialize(this);

        // The cockpit sits at cockpitPosition and shows only while the driver is inside; the
        // property acts on a change only, so it is switched from shown to hidden.
        this.cockpit = (TruckCockpit)RuntimeUtil.InstantiateGameObject(definition.cockpitPrefab, cockpitPosition).GetComponent(typeof(TruckCockpit));
        // The cockpit's setup is a coroutine and may finish in a later frame than this method.
        StartCoroutine(this.cockpit.Initialize(this));
        this._cockpitVisible = true;
        this.CockpitVisible = false;

        // A hold assigned in the inspector is kept and only initialized.
        if (hold == null && definition.cargoHoldPrefab != null)
        {
            hold = (VehicleCargoHold)RuntimeUtil.InstantiateGameObject(definition.cargoHoldPrefab, t).GetComponent(typeof(VehicleCargoHold));
        }

        if (hold != null)
        {
            // Fluid, gas and silo holds are volume holds, as in TruckTow.Initialize.
            if (hold.goodClass == CargoGoodClass.Fluid || hold.goodClass == CargoGoodClass.Gas || hold.goodClass == CargoGoodClass.Silo)
            {
                ((VolumeCargoHold)hold).Initialize(definition.storageVolume);
            }
            else
            {
                hold.Initialize();
            }
        }

        // One skid mark instance is shared; only the first full setup creates it.
        if (VehicleSkidmarks.Active == null)
        {
            VehicleSkidmarks.Create();
        }

        // Both markers must exist among the children: Update and SetActionMarker use them without
        // null checks.
        this._UIMarker = (UIMapMarker)GetComponentInChildren(typeof(UIMapMarker));
        this.EntryMarker = (ActionMark_VehicleEntry)GetComponentInChildren(typeof(ActionMark_VehicleEntry));

        // This flag gates FixedUpdate, Update and OnCollisionEnter; before it is set they do
        // nothing.
        this.isInitialized = true;

        // A driver that was assigned before the call is seated through its own coroutine, with
        // true passed as its second argument.
        if (HasDriver)
        {
            driver.StartCoroutine(driver.EnterTruck(this, true));
        }
    }

    /// <summary>
    /// This is method can be used to setup the truck for hangar display or
    /// any traffic scene (AI controlled) without human driver.
    /// </summary>
    public void Intialize_LowDetail()
    {
        Debug.Log("Truck.Initialize_Parked()");

        // Get physic script
        this.physics = (VehiclePhysics)GetComponent(typeof(VehiclePhysics));

        // Setup TruckChassis script of the vehicle
        this.chassis = (TruckChassis)GetComponent(typeof(TruckChassis));
        // Display and traffic trucks are shown only from outside, so the glass is made opaque and
        // the low cockpit part is removed.
        this.chassis.glassMode = VehicleGlassMode.OutsideOpaque;
        this.chassis.CockpitLow_Remove();
        // Unlike the full setup, this path reads hangarVehicle without a null check, so it must be
        // set beforehand.
        this.chassis.SetupChassisColor(hangarVehicle.colorID);
        this.chassis.SetChassisLayer(false);
        if (hangarVehicle.adsActive)
        {
            this.chassis.AdsChange();
        }
        else
        {
            this.chassis.AdsRemove();
        }
        // With the flag false and no cockpit, a later assignment of false to CockpitVisible
        // changes nothing.
        this._cockpitVisible = false;
        // The chassis is fully configured first and only then its script is destroyed, so colour,
        // layer and ads stay on the model.
        DestroyImmediate(this.chassis);

        // Remove lights and sound script
        this.lights = (VehicleLights)GetComponent(typeof(VehicleLights));
        // Lights are removed through their own method rather than destroyed here.
        this.lights.Remove();

        this.sounds = (VehicleSoundSet)GetComponent(typeof(VehicleSoundSet));
        DestroyImmediate(this.sounds);

        // Animations don't need to be here
        if (animation)
        {
            DestroyImmediate(animation);
        }

        if (hold)
        {
            DestroyImmediate(hold.gameObject);
        }

        // Remove cockpit
        this.cockpit = null;
        // Destroying the cockpit anchor also destroys anything parented under it.
        DestroyImmediate(cockpitPosition.gameObject);

        this.gameObject.tag = "Car";
        // Disabling the component stops Update and FixedUpdate for this truck.
        this.enabled = false;
        this.isInitialized = true;
    }

    /// <summary>
    /// Traffic properties are obsolete since the usage of dynamic traffic. The
    /// trucks are not referenced from the mapfile any longer.
    /// </summary>
    private void Intialize_TrafficProperties()
    {
        // Both lane prefabs are loaded from Resources by name on every call.
        GameObject overtakeLane_Out = (GameObject)Resources.Load("OverTakeLane_Out", typeof(GameObject));
        GameObject overtakeLane_In = (GameObject)Resources.Load("OverTakeLane_In", typeof(GameObject));

        // Create Way Points (Overtaking)

        // Backward access

        GameObject overtakeInstance = (GameObject)Instantiate(overtakeLane_Out, new Vector3(markerBack.position.x, 0.013f, markerBack.position.z), this.t.rotation);
        overtakeInstance.transform.parent = this.t;
        WayPoint overtakingTarget = null;

        // Reparenting a child removes it from the container, so childCount drops until the loop
        // ends. The child named "Connection" is remembered before it moves.
        while (overtakeInstance.transform.childCount > 0)
        {
            if (overtakeInstance.transform.GetChild(0).name.Equals("Connection"))
            {
                overtakingTarget = (WayPoint)overtakeInstance.transform.GetChild(0).GetComponent(typeof(WayPoint));
            }
            overtakeInstance.transform.GetChild(0).transform.parent = this.t;
        }
        // The container is empty at this point and can be destroyed without losing waypoints.
        DestroyImmediate(overtakeInstance.gameObject);

        // Frontward access

        GameObject overtakeInstance2 = (GameObject)Instantiate(overtakeLane_In, new Vector3(markerFront.position.x, 0.013f, markerFront.position.z), this.t.rotation);
        overtakeInstance2.transform.parent = this.t;

        while (overtakeInstance2.transform.childCount > 0)
        {
            if (overtakeInstance2.transform.GetChild(0).name.Equals("Connection"))
            {
                // Links the back lane's Connection to the front lane's Connection through its
                // first waypoint slot; the back prefab must contain a Connection, or this
                // dereferences null.
                overtakingTarget.wayPoints[0] = (WayPoint)overtakeInstance2.transform.GetChild(0).GetComponent(typeof(WayPoint));
            }
            overtakeInstance2.transform.GetChild(0).transform.parent = this.t;
        }
        DestroyImmediate(overtakeInstance2.gameObject);

        // Called only after both lanes hang under the truck.
        this.physics.MoveWaypoints();
    }

    private void Intialize_AnimationFramework()
    {

    }

    public void SetActionMarker()
    {
        // The action platform marker is always shown. The other markers are shown while someone
        // drives or when this is the mission's active truck; the single "|" evaluates both
        // operands but gives the same result.
        foreach (ActionMark mark in ActionMarks)
        {
            if (mark.name == "actionPlatform")
            {
                mark.gameObject.active = true;
            }
            else
            {
                mark.gameObject.active = HasDriver | Mission.ActiveTruck == this;
            }
        }
        // The entry marker shows only while the truck is empty.
        EntryMarker.gameObject.active = !HasDriver;
    }

    public void ResetToParkinglot()
    {
        // Put back to parkinglot
        Debug.Log("Truck.ResetToParkinglot()");
        VehicleParkinglot lot = VehicleParkinglotInfo.ByName[this.parkinglot].parkinglot;
        Vector3 rot = lot.transform.eulerAngles;
        Vector3 pos = lot.transform.position;
        Boolean frontToTraffic = false;

        // The half-unit lift makes the truck drop onto the lot instead of starting inside the
        // ground.
        pos.y += .5f;//extra height for "drop in" (markerFloor sometimes has strange values when Mission.CreateTrucks() is called)

        // frontToTraffic is set false just above, so the backward-facing branch runs.
        if (frontToTraffic)
        {
            Vector3 forwardFacing = new Vector3(0, rot.y, 0);
            physics.SetRecover(pos - Quaternion.Euler(forwardFacing) * Vector3.forward * markerBack.localPosition.z + Quaternion.Euler(forwardFacing) * Truck_HatchOffset, Quaternion.Euler(forwardFacing));
        }
        else
        {
            // The truck faces the lot yaw plus 180, and the pivot is offset so that the front
            // marker lands on the lot point. For example, with lot yaw 90 the truck faces yaw 270
            // with forward (-1,0,0); with markerFront z 4 the pivot goes to pos + (4,0,0), which
            // puts the front marker at pos.
            Vector3 backwardFacing = new Vector3(0, rot.y + 180, 0);
            physics.SetRecover(pos - Quaternion.Euler(backwardFacing) * Vector3.forward * markerFront.localPosition.z, Quaternion.Euler(backwardFacing));
        }

        // SetRecover only stores the target; Recover moves the truck there.
        this.physics.Recover();
    }

    #endregion

    #region Update

    void FixedUpdate()
    {
        if (!isInitialized)
        {
            return;
        }

        // Keeps a parked truck from drifting once it is grounded, and holds any truck while the
        // script pause flag is set.
        if ((!HasDriver && this.physics.isGrounded) || StateMachine.GamePause_Script)
        {
            this.physics.Freeze();
        }
    }

    void Start()
    {
        // When LevelManager.Active is false, the truck sets itself up as the player's truck
        // without a tow, so a scene can be tested on its own.
        debug = !LevelManager.Active;
        if (debug)
        {
            Initialize(VehicleDetails.AllDetails_Player, null);
        }
    }


    void Update()
    {
        if (!isInitialized)
        {
            return;
        }

        // While paused or not running, nothing is updated, including the markers.
        if (StateMachine.GamePaused || !StateMachine.GameRunning)
        {
            return;
        }

        // overlay
        overlayPosition = CameraControl.Camera.WorldToScreenPoint(this.collider.bounds.center);
        isOnScreen = overlayPosition.z > 0 && StateMachine.GameMode == GameMode.Ego && Mission.ActiveTruck != this && Vector3.Distance(ActorPlayer._Position_2D, this.t.position) < 10;

        // The player's area follows the street segment under this truck. Every initialized truck
        // that is on a segment writes it.
        if (this.physics.curStreetSegment != null)
        {
            ActorPlayer.AreaID = this.physics.curStreetSegment.areaID;
        }

        // The shadow is on while the roll angle is within 60 degrees of upright: z 10 gives
        // |10-180| = 170, which is on; z 90 gives 90, which is off.
        this.shadow.enabled = Mathf.Abs(t.eulerAngles.z - 180) > 120;

        // Physics should only be active, when the player is in a car
        this.physics.isActive = HasDriver;

        // Order matters: events read the current physics counters before the driving state is
        // recomputed, and fail checks stop once the game has failed.
        if (HasDriver)
        {
            Update_TrafficEvents();
            Update_DrivingProperties();
            Update_UIWarnings();
            if (!Gameplay.Failed)
            {
                Update_FailConditions();
            }
            // hide marker
            UIMarkerVisible = false;
        }
        else
        {
            // An empty truck cannot be driven, shows no brake or reverse lights, and shows its map
            // marker turned to yaw 180.
            this.physics._drivingEnabled = false;
            this.lights.stateBrake = false;
            this.lights.stateReverse = false;
            this._UIMarker.transform.eulerAngles = Vector3.up * 180;
            UIMarkerVisible = true;//enable display of parked trucks (esp. for Mission.ActiveTruck)
        }
    }

    void Update_DrivingProperties()
    {
        // Driving state is only computed with the engine running and the handbrake released;
        // otherwise everything is stopped in the else branch.
        if (this.Engine_IsRunning && !this.Engine_ManualBrake)
        {
            // Any open door, any lock entry, a tow lock or a global control lock freezes the truck
            // every frame.
            if (this.chassis.doorLeftOpen || this.chassis.doorRightOpen ||
                this.LockDriving.Count > 0 || this.TowLocksDriving ||
                Gameplay.LockControls)
            {
                engineState = "driving locked by Camera, Lock or Doors";
                this.physics._drivingEnabled = false;

                this.physics.Freeze();

                // Reset tempomat
                if (this.tempoMode == 2)
                {
                    this.tempoMode = 0;
                    this.physics.cruiseControlEnabled = false;
                    this.physics.maxSpeed = 200;
                }
            }
            else
            {
                // Recover Hotkey
                if (Gameplay.GAME_QuickRespawn && InputManager.GetExistingControlDown("truck.drive.respawn"))
                {
                    this.physics.Recover();
                    UIManager.PlaySoundWindowShow();
                }

                // With the tempomat off, driving is allowed.
                if (!(this.tempoMode > 0))
                {
                    // Gas is allowed
                    engineState = "driving locked tempomat == 0";
                    this.physics._drivingEnabled = true;
                }
                else
                {
                    // Tempomat -> Change behavior
                    if (InputManager.GetControlPressed("truck.cockpit.tempomatspeed"))
                    {
                        if (InputManager.GetControlDown("truck.steer.accel"))
                        {
                            this.physics.maxSpeed += 5;
                        }
                        if (InputManager.GetControlDown("truck.steer.brake"))
                        {
                            this.physics.maxSpeed -= 5;
                        }

                        this.physics.maxSpeed = Mathf.Clamp(this.physics.maxSpeed, 10, 120);

                        // Dropping cruise control below 25 switches it off. For example, from 30
                        // two brake presses give 20, so the target is set to 30 and mode 0 is
                        // entered; SetTempoMode then opens the top speed to 200 again.
                        if (this.physics.maxSpeed < 25 && this.physics.cruiseControlEnabled)
                        {
                            this.physics.maxSpeed = 30;
                            this.physics.cruiseControlEnabled = false;
                            this.tempoMode = 0;
                            SetTempoMode();
                        }

                        // Driving blocked while adjusting tempomat (down button also functions as break)
                        this.physics._drivingEnabled = false;
                        engineState = "driving locked by tempomat key";
                    }
                    else
                    {
                        // Driving blocked by handbrake
                        if (this.Engine_ManualBrake)
                        {
                            this.physics._drivingEnabled = false;
                            engineState = "driving locked by Engine_ManualBrake";
                        }
                        else
                        {
                            this.physics._drivingEnabled = true;
                            engineState = "driving enabled";
                        }
                    }

                    // If physics or an engine kill has switched cruise control off, mode 2 is
                    // dropped quietly, without a message.
                    if (this.tempoMode == 2 && !this.physics.cruiseControlEnabled)
                    {
                        this.tempoMode = 0;
                        this.physics.maxSpeed = 200;
                    }
                }
            }

            // In reverse (gear below 1), the gas input acts as the brake, so braking sound and
            // lights follow gas there and brake power in forward gears.
            this.sounds.braking = this.physics.gear >= 1 ? this.physics.currentBrakePower > 0 : this.physics.currentGasPower > 0;
            this.lights.BrakeLights = this.sounds.braking;

            // Vans get no reverse beep, but the reverse lights still follow the same condition.
            this.sounds.reverse = vehicleType != VehicleType.Van && this.physics.gear < 1 && this.physics.currentBrakePower > 0;
            this.lights.ReverseLights = this.physics.gear < 1 && this.physics.currentBrakePower > 0;

            // In reverse, the brake input drives the truck, so it counts as driving.
            this.sounds.driving = this.physics.gear >= 1 && this.physics.currentGasPower > 0 || this.physics.gear < 1 && this.physics.currentBrakePower > 0;
            this.sounds.skid = this.physics.isDrawingSkidmarks;
        }
        else
        {
            // Stop sounds instantly
            this.sounds.driving = false;
            this.sounds.reverse = false;
            this.sounds.skid = false;
            this.sounds.braking = false;

            this.physics._drivingEnabled = false;
            this.physics.Freeze();
            this.lights.stateBrake = false;
            this.lights.stateReverse = false;
        }

        // Reset every frame, so any other value written to it lasts only until the next update.
        this.Engine_Temperature = 50;
    }


    void Update_FailConditions()
    {
        // Every 2.5 seconds, fuel drops by speed/2500 and is floored at zero; at speed 80 that is
        // 0.032 per tick. A standing truck uses no fuel.
        if (this.fuelTimer < 0)
        {
            this.fuelTimer = 2.5f;
            hangarVehicle.fuel = Mathf.Max(0, hangarVehicle.fuel - Engine_DrivingSpeed / 2500f);
            if (hangarVehicle.fuel <= 0)
            {
                // The engine is killed before failing so that no sound or radio keeps running.
                if (Engine_IsRunning)
                    KillEngine();
                Gameplay.Fail(FailMode.Fuel);
            }
        }
        else
        {
            this.fuelTimer -= Time.deltaTime;
        }

        // Damage is capped at 100 by the collision events, so reaching 100 fails the mission.
        if (hangarVehicle.damage >= 100)
        {
            if (Engine_IsRunning)
                KillEngine();
            Gameplay.Fail(FailMode.Damage);
        }

        // Tilting fails once; with fail-on-collision missions it goes through the damage path with
        // a value large enough to fail.
        if (this.hasTiltedOver && !Gameplay.Failed)
        {
            if (Engine_IsRunning)
                KillEngine();
            if (Mission.FailOnCollision)
            {
                Mission.ProcessDamageForFailCondition(1000 /* guarantee mission fail */ );
            }
            else
            {
                Gameplay.Fail(FailMode.KeelOver);
            }
        }

        // The truck's own flag makes this react once to the physics water flag.
        if (this.physics.hasHitWater && !this.hasHitWater)
        {
            HitWater();
        }
    }

    /// <summary>
    /// This sends the player to the hospital, if the truck has reached the water.
    /// The truck is the stopped immediatly.
    /// </summary>
    public void HitWater()
    {
        // Once failed, later water contacts change nothing.
        if (Gameplay.Failed)
        {
            return;
        }

        if (Engine_IsRunning)
        {
            KillEngine();
        }

        SoundManager.Player_Outside("hit_water");
        // Set before failing so that Update_FailConditions does not call this again.
        this.hasHitWater = true;
        Gameplay.Fail(FailMode.Water);
    }


    void Update_UIWarnings()
    {
        // Fuel status indicator
        if (hangarVehicle.fuelStand < 0.1f)
        {
            UIMessage.Warning(0, LocManager.loc["hud.vehicle.fuel"], "wFuel", -1, hangarVehicle.fuelStand);
        }
        else
        {
            UIMessage.HideWarning(0);
        }

        // Damage status indicator
        if (hangarVehicle.damage >= 90)
        {
            UIMessage.Warning(1, LocManager.loc["hud.vehicle.accident"], "wDamage", -1, hangarVehicle.damage / 100f, Color.red);
        }
        else
        {
            UIMessage.HideWarning(1);
        }

        // Traffic warnings
        if (Engine_DrivingSpeed > 0)
        {
            if (hasWrongLaneViolation)
            {
                UIMessage.Warning(2, LocManager.loc["warning.traffic.wronglane"], "wTraffic", 1f);
            }
            else
            {
                UIMessage.HideWarning(2);
            }

            // A violation of 3 or more shows slot 3 and holds it for 5 seconds. Below 2 the hold
            // counts down; between 2 and 3 the hold is kept as it is.
            if (this.physics.speedLimitViolation >= 3)
            {
                UIMessage.Warning(3, LocManager.loc["warning.traffic.speeding"], "wTraffic", 1f);
                this.speedLimitWarningTime = 5;
            }
            else if (this.physics.speedLimitViolation < 2) // 1 kmh margin
            {
                this.speedLimitWarningTime -= Time.deltaTime;
            }
        }
        // The speeding warning hides once the hold has run out. Since the countdown only runs
        // while moving, a stopped truck keeps the warning on.
        if (speedLimitWarningTime < 0)
        {
            UIMessage.HideWarning(3);
        }
    }

    float speedLimit { get { return this.physics.currentSpeedLimit; } }
    float speedViolation { get { return this.physics.speedLimitViolation; } }

    /// <summary>
    /// Slot 5 shows the given text with the damage as a fraction, white below 75 and red from 75
    /// on.
    /// </summary>
    private void Warn_Damage(string text)
    {
        UIMessage.Warning(5, LocManager.loc[text], "wTraffic", 1f, hangarVehicle.damage / 100f, hangarVehicle.damage < 75f ? Color.white : Color.red);
    }

    #endregion

    #region Events

    /// <summary>
    /// Seconds left before the speeding warning may hide; see Update_UIWarnings.
    /// </summary>
    private float speedLimitWarningTime = 0;

    /// <summary>
    /// Each has-flag is true while the matching event coroutine runs, so one event is not charged
    /// twice in parallel.
    /// </summary>
    private bool hasSpeedViolation = false;
    private bool hasWrongLaneViolation = false;
    private bool hasRedLightViolation = false;
    /// <summary>
    /// The last light fined for a red-light violation. It is kept five seconds longer than the
    /// flag, so the same light cannot fine again for ten seconds.
    /// </summary>
    private TrafficLight redLightViolation_TrafficLight = null;
    private bool hasCrashProp = false;
    private bool hasCrashBuilding = false;
    private bool hasCrashVehicle = false;
    private bool hasCrashPassant = false;
    private bool hasTiltedOver = false;
    private bool hasHitWater = false;

    /// <summary>
    /// Seconds until the next fuel deduction; it starts at zero, so the first frame only decrements
    /// it.
    /// </summary>
    private float fuelTimer = 0;
    /// <summary>
    /// Cleared by TrafficEvent_WrongLane.
    /// </summary>
    private float wronglaneTimer = 0;

    // Sounds
    private float baseEngineVol;

    // Messages
    private UIMsg msgSpeedViolation = new UIMsg("");
    private UIMsg msgWrongLaneViolation = new UIMsg("");
    private UIMsg msgRedLightViolation = new UIMsg("");
    private UIMsg msgCrashProp = new UIMsg("");
    private UIMsg msgCrashBuilding = new UIMsg("");
    private UIMsg msgCrashVehicle = new UIMsg("");
    private UIMsg msgCrashPassant = new UIMsg("");

    /// <summary>
    /// Static, so it is shared by all trucks and holds the last speeding fine.
    /// </summary>
    private static float fine = 0;
    /// <summary>
    /// Last fine returned for a collision, shown in the collision message.
    /// </summary>
    private float damageFine = 0;

    void Update_TrafficEvents()
    {
        // Only register driving events, when the truck is considered to be moving
        if (Engine_DrivingSpeed > 0)
        {
            // Red light
            if (this.physics.redLightViolation)
            {
                // Reference comparison through object skips Unity's overloaded equality. A new
                // light is processed; a light still within its ten-second window is dismissed.
                // Both paths clear the physics flag so it is not seen again next frame.
                if (!hasRedLightViolation && ((object)redLightViolation_TrafficLight != (object)physics.redLightViolation_TrafficLight))
                {
                    Debug.LogWarning("Truck.Update_TrafficEvents() process red light");
                    StartCoroutine(TrafficEvent_Redlight());
                    this.physics.redLightViolation = false;
                }
                else
                {
                    Debug.Log("Truck.Update_TrafficEvents() dismiss red light");
                    this.physics.redLightViolation = false;
                }
            }

            // Speeding starts once the violation exceeds the physics tolerance and no speeding
            // event is running.
            if (this.physics.speedLimitViolation > this.physics.speedLimitTolerance && !hasSpeedViolation)
            {
                if (!hasSpeedViolation)
                {
                    StartCoroutine(TrafficEvent_Speeding());
                }
                else
                {
                    this.physics.speedLimitViolation = 0;
                }
            }

            // Each collision counter starts its own event only when positive and when no event of
            // that kind is running.
            if (this.physics.collisionVehicle > 0 && !hasCrashVehicle)
            {
                StartCoroutine(TrafficEvent_CollisionVehicle());
            }

            if (this.physics.collisionProps > 0 && !hasCrashProp)
            {
                StartCoroutine(TrafficEvent_CollisionProp());
            }

            if (this.physics.collisionBuildings > 0 && !hasCrashBuilding)
            {
                StartCoroutine(TrafficEvent_CollisionBuilding());
            }

            if (this.physics.collisionPassant > 0 && !hasCrashPassant)
            {
                StartCoroutine(TrafficEvent_CollisionPassant());
            }
        }

        // Check for tipping over

        if (this.physics.isLayingOnSide || this.physics.isLayingOnHead)
        {
            if (!hasTiltedOver)
                StartCoroutine(TrafficEvent_KeelOver());
        }

        // The sound throttle timers of OnCollisionEnter only count down here, that is, while a
        // driver is inside.
        this.lastHitTime_prop -= Time.deltaTime;
        this.lastHitTime_building -= Time.deltaTime;
    }

    IEnumerator TrafficEvent_Redlight()
    {
        // The light is remembered first, so Update_TrafficEvents dismisses it as a repeat.
        redLightViolation_TrafficLight = physics.redLightViolation_TrafficLight;

        // Red-light fines use the fixed amount from MissionStatistics.
        msgRedLightViolation.text = string.Format(LocManager.loc["msg.traffic.redlight"]) + " " + LocManager.GetCurrency(MissionStatistics.k_Fine_Redlight);
        MissionStatistics.addStats_Redlights();
        UIMessage.Display(msgRedLightViolation, false);
        SoundManager.Interface("redlight");
        this.hasRedLightViolation = true;

        // After 5 seconds new red lights may be fined; the same light stays blocked for 5 seconds
        // more.
        yield return new WaitForSeconds(5f);
        this.physics.redLightViolation = false;
        this.hasRedLightViolation = false;

        yield return new WaitForSeconds(5f);

        redLightViolation_TrafficLight = null;
    }

    IEnumerator TrafficEvent_Speeding()
    {
        // Limits of 120 and above are never fined; the violation is only cleared.
        if (this.speedLimit < 120f)
        {
            this.hasSpeedViolation = true;
            SoundManager.Interface("offense");
            // The fine comes from the truncated violation value.
            fine = MissionStatistics.addStats_Speeding((int)this.speedViolation);
            msgSpeedViolation.text = string.Format(LocManager.loc["msg.traffic.speed"], (int)this.speedLimit, (int)this.speedViolation) + " " + LocManager.GetCurrency(fine);
            UIMessage.Display(msgSpeedViolation, true);

            yield return new WaitForSeconds(2f);
            // Clearing the counter after 2 seconds lets physics measure the violation again.
            this.physics.speedLimitViolation = 0;

            // Wait until the speed violation is over
            while (Engine_DrivingSpeed > speedLimit && !(Engine_DrivingSpeed >= speedLimit + 60))
            {
                yield return null;
            }

            this.hasSpeedViolation = false;
        }
        else
        {
            Debug.Log("Truck.TrafficEvent_Speeding() speedlimit too high");
            this.physics.speedLimitViolation = 0;
        }
    }

    IEnumerator TrafficEvent_WrongLane()
    {
        // Wrong-lane offences use the fixed offence fine from MissionStatistics.
        msgWrongLaneViolation.text = LocManager.loc["msg.traffic.wronglane"] + " " + LocManager.GetCurrency(MissionStatistics.k_Fine_Offense);
        UIMessage.Display(msgWrongLaneViolation, true);
        this.hasWrongLaneViolation = true;
        SoundManager.Interface("offense");
        MissionStatistics.addStats_Offense();

        yield return new WaitForSeconds(2f);
        // After 2 seconds the timer and both flags are cleared, so the next wrong-lane report
        // counts again.
        this.wronglaneTimer = 0;
        this.physics.wrongLaneViolation = false;
        this.hasWrongLaneViolation = false;
    }

    IEnumerator TrafficEvent_CollisionVehicle()
    {
        this.hasCrashVehicle = true;

        // Fine Driver

        this.damageFine = MissionStatistics.addStats_Damage((int)this.physics.collisionVehicle);

        // Update damage for vehicle in hangar

        float damageDiff = Mathf.Abs(this.physics.collisionVehicle);
        // Fail-on-collision missions receive the absolute counter value.
        if (Mission.FailOnCollision) { Mission.ProcessDamageForFailCondition(damageDiff); }
        // Damage is capped at 100. The value loses 1% per hit but never drops below half the
        // original: at original 100000, a current 60000 becomes 59400, and 50500 becomes 50000.
        hangarVehicle.damage = Mathf.Min(hangarVehicle.damage + damageDiff, 100);
        hangarVehicle.currentValue = Mathf.Max(hangarVehicle.currentValue * 0.99f, hangarVehicle.originalValue * 0.5f);

        // Display Message and Warning
        if (this.physics.collisionVehicle < 10)
        {
            UIMessage.Display(LocManager.loc["msg.traffic.crash.car1"] + " " + LocManager.GetCurrency(this.damageFine));
        }
        else if (this.physics.collisionVehicle < 20)
        {
            UIMessage.Display(LocManager.loc["msg.traffic.crash.car2"] + " " + LocManager.GetCurrency(this.damageFine));
        }
        else
        {
            UIMessage.Display(LocManager.loc["msg.traffic.crash.car3"] + " " + LocManager.GetCurrency(this.damageFine));
        }

        this.Warn_Damage("hud.vehicle.accident");

        yield return new WaitForSeconds(2f);

        // The counter is cleared after the wait, so hits counted during these 2 seconds are
        // dropped without a fine.
        this.physics.collisionVehicle = 0;
        this.hasCrashVehicle = false;
    }

    IEnumerator TrafficEvent_KeelOver()
    {
        // The engine dies at once. The flag set here is what Update_FailConditions reacts to.
        this.KillEngine();
        this.hasTiltedOver = true;

        yield return new WaitForSeconds(2f);

        // After 2 seconds a fixed damage stat of 15 is recorded, and the truck gains 5 damage and
        // loses 5% of its value, floored at half the original.
        MissionStatistics.addStats_Damage(15);

        // Update damage for vehicle in hangar
        hangarVehicle.damage = Mathf.Min(hangarVehicle.damage + 5, 100);
        hangarVehicle.currentValue = Mathf.Max(hangarVehicle.currentValue * 0.95f, hangarVehicle.originalValue * 0.5f);
    }

    IEnumerator TrafficEvent_CollisionProp()
    {
        this.hasCrashProp = true;

        // Same pattern as the vehicle event: absolute counter as damage, capped at 100, and 1%
        // value loss floored at half.
        float damageDiff = Mathf.Abs(this.physics.collisionProps);

        // Update damage for vehicle in hangar
        hangarVehicle.damage = Mathf.Min(hangarVehicle.damage + damageDiff, 100);
        hangarVehicle.currentValue = Mathf.Max(hangarVehicle.currentValue * 0.99f, hangarVehicle.originalValue * 0.5f);

        // Generate fine displayed to user
        this.damageFine = MissionStatistics.addStats_Damage((int)this.physics.collisionProps);
        if (Mission.FailOnCollision) { Mission.ProcessDamageForFailCondition(damageDiff); }

        // Display Message and Warning
        UIMessage.Display(LocManager.loc["msg.traffic.crash.prop"] + " " + LocManager.GetCurrency(this.damageFine));
        this.Warn_Damage("hud.vehicle.damage");

        // Hits counted during the wait are cleared without a fine.
        yield return new WaitForSeconds(2f);
        this.physics.collisionProps = 0;
        this.hasCrashProp = false;
    }

    IEnumerator TrafficEvent_CollisionBuilding()
    {
        this.hasCrashBuilding = true;

        // Buildings follow the prop pattern, including the prop message key.
        float damageDiff = Mathf.Abs(this.physics.collisionBuildings);

        // Update damage for vehicle in hangar
        hangarVehicle.damage = Mathf.Min(hangarVehicle.damage + damageDiff, 100);
        hangarVehicle.currentValue = Mathf.Max(hangarVehicle.currentValue * 0.99f, hangarVehicle.originalValue * 0.5f);

        // Generate fine displayed to user
        this.damageFine = MissionStatistics.addStats_Damage((int)this.physics.collisionBuildings);
        if (Mission.FailOnCollision) { Mission.ProcessDamageForFailCondition(damageDiff); }

        // Display Message and Warning
        UIMessage.Display(LocManager.loc["msg.traffic.crash.prop"] + " " + LocManager.GetCurrency(this.damageFine));
        this.Warn_Damage("hud.vehicle.damage");

        yield return new WaitForSeconds(2f);
        this.physics.collisionBuildings = 0;
        this.hasCrashBuilding = false;
    }

    IEnumerator TrafficEvent_CollisionPassant()
    {
        // A fixed pedestrian fine is shown; the counter value is not used.
        UIMessage.Display(LocManager.loc["msg.traffic.crash.passant"] + " " + LocManager.GetCurrency(MissionStatistics.k_Fine_PassantHit));
        this.hasCrashPassant = true;

        MissionStatistics.addStats_PassantHit();

        yield return new WaitForSeconds(2f);
        this.physics.collisionPassant = 0;
        this.hasCrashPassant = false;
    }

    /// <summary>
    /// Reset all trafficEvents. Mostly used for Mission restart.
    /// </summary>
    public void TrafficEvent_ResetAll()
    {
        // Each physics counter is cleared together with its has-flag. Coroutines that are already
        // running still clear them again when they finish.
        this.physics.redLightViolation = false;
        this.hasRedLightViolation = false;

        this.physics.speedLimitViolation = 0;
        this.hasSpeedViolation = false;

        this.physics.collisionVehicle = 0;
        this.hasCrashVehicle = false;

        this.physics.collisionProps = 0;
        this.hasCrashProp = false;

        this.physics.collisionBuildings = 0;
        this.hasCrashBuilding = false;

        this.physics.collisionPassant = 0;
        this.hasCrashPassant = false;

        this.physics.isLayingOnSide = false;
        this.physics.isLayingOnHead = false;
        this.hasTiltedOver = false;

        this.hasHitWater = false;

        this.physics.wrongLaneViolation = false;
        this.hasWrongLaneViolation = false;
    }

    #endregion

    #region Collision events

    /// <summary>
    /// Point and collider of the last sounded hit, used to keep sounds from repeating while sliding
    /// along the same object.
    /// </summary>
    private Vector3 lastHitPoint = Vector3.zero;
    private float lastHitTime_prop = 0;
    private float lastHitTime_building = 0;

    private string soundID = "";

    void OnCollisionEnter(Collision collision)
    {
        if (!isInitialized)
        {
            return;
        }

        // Layers 9 and 22 use prop sounds. A hit sounds when it touches a new collider, or the
        // same collider more than 0.5 units away after the one-second timer has run out.
        if (collision.collider.gameObject.layer == 9 || collision.collider.gameObject.layer == 22)
        {
            if (collision.contacts[0].otherCollider != lastHitCollider || (Vector3.Distance(lastHitPoint, collision.contacts[0].point) > 0.5f && lastHitTime_prop < 0))
            {
                Vector3 v = collision.relativeVelocity;
                // Above 1 unit/s relative speed a random crash clip is played; otherwise a light
                // knock.
                if (v.magnitude > 1f)
                {
                    soundID = SoundManager.Crashs_Prop[UnityEngine.Random.Range(0, SoundManager.Crashs_Prop.Length)];
                    sounds.Effect(SoundManager.Sounds[soundID]);
                }
                else
                {
                    sounds.Effect(SoundManager.Sounds["hit_low"]);
                }

                lastHitPoint = collision.contacts[0].point;
                lastHitCollider = collision.contacts[0].otherCollider;
                lastHitTime_prop = 1f;
            }
        }
        else if (collision.collider.gameObject.layer == 8 || collision.collider.gameObject.layer == 30)
        {
            // Layers 8 and 30 use building sounds with the same throttling but their own timer.
            if (collision.contacts[0].otherCollider != lastHitCollider || (Vector3.Distance(lastHitPoint, collision.contacts[0].point) > 0.5f && lastHitTime_building < 0))
            {
                Vector3 v = collision.relativeVelocity;
                if (v.magnitude > 1f)
                {
                    soundID = SoundManager.Crashs_Building[UnityEngine.Random.Range(0, SoundManager.Crashs_Building.Length)];
                    // Building crashes play at the contact point rather than through the truck's
                    // sound set.
                    AudioSource.PlayClipAtPoint(SoundManager.Sounds[soundID], collision.contacts[0].point);
                }
                else
                {
                    sounds.Effect(SoundManager.Sounds["hit_low"]);
                }

                lastHitPoint = collision.contacts[0].point;
                lastHitCollider = collision.contacts[0].otherCollider;
                lastHitTime_building = 1f;
            }
        }

        // This is a separate chain: layers 23, 10 and 24 only sound while the truck is tilting.
        if (
            (collision.collider.gameObject.layer == 23 ||
            collision.collider.gameObject.layer == 10 ||
            collision.collider.gameObject.layer == 24) &&
            this.physics.isTilting)
        {
            // A part of a building is hit
            Vector3 v = collision.relativeVelocity;
            if (v.magnitude > 1f)
            {
                soundID = SoundManager.Crashs_Car[UnityEngine.Random.Range(0, SoundManager.Crashs_Car.Length)];
                AudioSource.PlayClipAtPoint(SoundManager.Sounds[soundID], collision.contacts[0].point);
            }
            else
            {
                sounds.Effect(SoundManager.Sounds["hit_low"]);
            }
        }
        else if (collision.collider.gameObject.layer == 12 || collision.collider.gameObject.layer == 15)
        {
            // Crash with vehicle, no matter how slow
            if (collision.relativeVelocity.magnitude > 1f)
            {
                soundID = SoundManager.Crashs_Car[UnityEngine.Random.Range(0, SoundManager.Crashs_Car.Length)];
                sounds.Effect(SoundManager.Sounds[soundID]);
            }
            else
            {
                sounds.Effect(SoundManager.Sounds["hit_low"]);
            }
        }
        else if (collision.collider.gameObject.layer == 13)
        {
            // The pedestrian's own hitTime limits its sound and fine to one per second. The
            // component must exist on the hit object.
            hitPassant = (ActorPassant)collision.transform.GetComponent(typeof(ActorPassant));

            if (hitPassant.hitTime <= 0)
            {
                AudioSource.PlayClipAtPoint(hitPassant.hitSounds[UnityEngine.Random.Range(0, hitPassant.hitSounds.Length)], hitPassant.myTransform.position);
                hitPassant.hitTime = 1f;
                if (!this.hasCrashPassant)
                    StartCoroutine(TrafficEvent_CollisionPassant());
            }
            // A pedestrian in the stopped state triggers a minimal recover of the truck.
            if (hitPassant.in_state == PassantBehaviorState.InStop)
            {
                physics.RecoverMinimal();
            }
        }
    }

    private Collider lastHitCollider;
    private ActorPassant hitPassant;

    #endregion

    #region Cockpit events

    /// <summary>
    /// This changes the current gear by a relative value [-1,f] and invokes a
    /// shift gear animation, if the driver is inside the truck.
    /// </summary>
    public void SwitchGear(int pDirection)
    {
        // The single "|" reads hangarVehicle.engine even without a driver. Automatic trucks ignore
        // gear switching.
        if (!HasDriver | hangarVehicle.engine.useAutomatic)
        {
            return;
        }

        StartCoroutine(_SwitchGear(pDirection));
    }

    IEnumerator _SwitchGear(int pDirection)
    {
        // In the ego view the gear change waits half a second for the hand animation.
        if (CameraControl.IsInEgoMode)
        {
            StartCoroutine(driver.Animation_SetAction("controlsRight"));
            yield return new WaitForSeconds(0.5f);
        }

        if (pDirection > 0)
        {
            physics.ShiftUp();
        }
        else
        {
            physics.ShiftDown();
        }

        if (pDirection > 0)
        {
            UIMessage.Display(LocManager.loc["msg.gear.up"]);
        }
        else
        {
            UIMessage.Display(LocManager.loc["msg.gear.down"]);
        }
    }

    #endregion

    // Methods

    #region Entering / exiting

    /// <summary>
    /// Invokes the animation for exiting the truck to the position behind the truck.
    /// If the Bool parameter is set to true, the driver will force the animtion without
    /// checking the state of all elements that lock the interaction (eg fresly bought truck)
    /// </summary>
    public void LetDriverExitVehicle(bool force)
    {
        // While a start or stop coroutine holds the engine lock, exit requests are refused.
        if (lockEngineAction)
        {
            Debug.LogWarning("ActorPlayer.MakeDriverExitVehicle() lockEngineAction");
            return;
        }

        // A forced exit stops the engine and later waits for exit permission; a normal exit gives
        // up at once without permission.
        if (force)
        {
            StopEngine();
        }
        else
        {
            if (!ActorPlayer.allowVehicleExit)
            {
                return;
            }
        }

        StartCoroutine(_LetDriverExitVehicle(force));
    }

    IEnumerator _LetDriverExitVehicle(bool force)
    {
        if (HasDriver)
        {
            Debug.LogWarning("Truck.LetDriverExitVehicle()");

            if (force)
            {
                // The forced path polls every frame until exit is allowed.
                while (!ActorPlayer.allowVehicleExit)
                {
                    yield return null;
                }
            }

            Debug.LogWarning("Truck.LetDriverExitVehicle() allow == true");
            if (ActorPlayer.allowVehicleExit)
            {
                Debug.LogWarning("Truck.LetDriverExitVehicle() trying to get out");

                // Driver is leaving vehicle
                if (!this.chassis.doorLeftOpen)
                {
                    this.chassis.OpenDoor(Side.Left);
                }

                // The coroutine waits until the driver's exit has finished.
                yield return StartCoroutine(driver.ExitTruck(true));
            }
            else
            {
                Debug.LogWarning("Truck.LetDriverExitVehicle() cannot get out");
                UIMessage.Display(LocManager.loc["msg.cannot.getout"]);
            }
        }
    }

    /// <summary>
    /// Invokes the animation for exiting the truck to the position in front of the truck.
    /// </summary>
    public void MakeDriverExitVehicle()
    {
        if (lockEngineAction)
        {
            Debug.LogWarning("ActorPlayer.MakeDriverExitVehicle() lockEngineAction");
            return;
        }
        // Unlike the forced back exit, this does not wait for exit permission.
        StopEngine();
        StartCoroutine(_MakeDriverExitVehicle());
    }

    IEnumerator _MakeDriverExitVehicle()
    {
        if (HasDriver)
        {
            Debug.LogWarning("Truck.MakeDriverExitVehicle()");

            // Driver is leaving vehicle
            StartCoroutine(driver.ExitTruck(false));
        }
        yield break;
    }

    #endregion

    #region Sound / Light actions

    /// <summary>
    /// Invokes the driver action animation "controlsRight" which triggers the
    /// method SwitchWiper() in the animation.
    /// </summary>
    public IEnumerator SwitchLightRight()
    {
        if (HasDriver)
        {
            // Only the ego view waits half a second for the animation; no light state is changed
            // here, only the click sound.
            if (CameraControl.IsInEgoMode)
            {
                StartCoroutine(driver.Animation_SetAction("controlsRight"));
                yield return new WaitForSeconds(0.5f);
            }

            SoundManager.Player_Inside("button4_wiper");
        }
    }

    /// <summary>
    /// Invokes the driver action animation "controlsLeft" which triggers the
    /// method SwitchLight() in the animation.
    /// </summary>
    public IEnumerator SwitchLightLeft()
    {
        if (HasDriver)
        {
            if (CameraControl.IsInEgoMode)
            {
                StartCoroutine(driver.Animation_SetAction("controlsLeft"));
                yield return new WaitForSeconds(0.5f);
            }

            SoundManager.Player_Inside("button4_wiper");
        }
    }

    public IEnumerator SwitchBlinker(Side side)
    {
        if (HasDriver)
        {
            // In the ego view a hand animation is played before the click; no blinker state is
            // changed here.
            if (CameraControl.IsInEgoMode)
            {
                if (side == Side.Left)
                {
                    StartCoroutine(driver.Animation_SetAction("blinkerRight"));
                }
                else if (side == Side.Right)
                {
                    StartCoroutine(driver.Animation_SetAction("blinkerRight"));
                }
                else if (side == Side.Both)
                {
                    StartCoroutine(driver.Animation_SetAction("controlsRight"));
                }
                yield return new WaitForSeconds(0.5f);
            }
            SoundManager.Player_Inside("blinker_onoff");
        }
    }

    private bool lockHonking = false;

    public IEnumerator Honk()
    {
        if (HasDriver)
        {
            // lockHonking stops a second horn while one is running.
            if (!this.lockHonking)
            {
                if (CameraControl.IsInEgoMode)
                {
                    if (!driver.IsInAnimation)
                    {
                        StartCoroutine(driver.Animation_SetAction("honk"));
                    }
                }
                // The half-second delay also applies outside the ego view.
                yield return new WaitForSeconds(0.5f);
                this.sounds.Effect("horn");
                this.lockHonking = true;

                // The lock is kept until the driver leaves its current animation.
                while (driver.IsInAnimation)
                {
                    yield return null;
                }

                this.lockHonking = false;
            }
        }
    }

    public IEnumerator SwitchTempomatAnimation()
    {
        if (HasDriver)
        {
            // Unlike the other switches, this animation plays in every camera view.
            StartCoroutine(driver.Animation_SetAction("controlsLeft"));
            yield return new WaitForSeconds(0.5f);
            SoundManager.Player_Inside("button4_wiper");
        }
    }

    /// <summary>
    /// Cycled by SwitchTempomat and reset by the driving checks.
    /// </summary>
    [HideInInspector]
    public int tempoMode = 0;    // 0..off, 1..speed limit, 2..cruise control

    /// <summary>
    /// This switches between the following modes:
    /// 0 .. off, 1 .. speed limit, 2 .. cruise control
    /// </summary>
    public IEnumerator SwitchTempomat()
    {
        // Only a running engine cycles the modes 0, 1, 2 and back to 0.
        if (this.Engine_IsRunning)
        {
            if (HasDriver)
            {
                StartCoroutine(SwitchTempomatAnimation());
            }

            this.tempoMode++;
            this.tempoMode %= 3;
            SetTempoMode();
        }
        yield break;
    }

    private void SetTempoMode()
    {
        if (this.tempoMode == 0)
        {
            this.physics.maxSpeed = 200;
            this.physics.cruiseControlEnabled = false;
            UIMessage.Display(LocManager.loc["msg.tempomat.off"]);
        }
        else if (this.tempoMode == 1)
        {
            // The limiter takes the current speed, but at least 30. Switching on to mode 2 keeps
            // this target, so pressing twice at 65 cruises at 65, and at 20 it cruises at 30.
            this.physics.maxSpeed = Mathf.Max((int)Engine_DrivingSpeed, 30);
            this.physics.cruiseControlEnabled = false;
            UIMessage.Display(LocManager.loc["msg.tempolimit.on"]);
        }
        else
        {
            this.physics.cruiseControlEnabled = true;
            UIMessage.Display(LocManager.loc["msg.tempomat.on"]);
        }
    }

    public void SwitchManualBrake(bool force)
    {
        if (force)
        {
            // The forced path engages the handbrake without a speed check and freezes the truck.
            this.physics.Freeze();

            this.Engine_ManualBrake = true;
            this.sounds.Effect("manual_break_on", 1.5f);
            UIMessage.DisplayQuiet(LocManager.loc["msg.manualbrake.on"]);
        }
        else
        {
            StartCoroutine(_SwitchManualBrake());
        }
    }

    IEnumerator _SwitchManualBrake()
    {
        if (HasDriver && CameraControl.IsInEgoMode)
        {
            StartCoroutine(driver.Animation_SetAction("controlsRight"));
            yield return new WaitForSeconds(0.5f);
        }

        if (!this.Engine_ManualBrake)
        {
            // Engaging needs a speed below 1. With the engine off the speed reads 0, so the brake
            // can always be set then.
            if (this.Engine_DrivingSpeed < 1f)
            {
                this.Engine_ManualBrake = true;
                this.sounds.Effect("manual_break_on", 1.5f);
                UIMessage.DisplayQuiet(LocManager.loc["msg.manualbrake.on"]);
            }
        }
        else
        {
            // Releasing is never blocked.
            this.Engine_ManualBrake = false;
            this.sounds.Effect("manual_break_off", 2f);
            UIMessage.DisplayQuiet(LocManager.loc["msg.manualbrake.off"]);
        }
    }

    #endregion

    #region Start / Stop engine

    /// <summary>
    /// Starts the engine, if it wasn't started already.
    /// </summary>
    public void SwitchEngine(bool allowKill)
    {
        if (lockEngineAction)
        {
            return;
        }

        if (this.Engine_IsRunning)
        {
            // Kill engine
            if (allowKill)
            {
                StopEngine();
            }
        }
        else
        {
            StartEngine(false);
        }
    }

    /// <summary>
    /// Starts the engine, if it wasn't started already.
    /// </summary>
    public void StartEngine(bool isCaseForAutoStart)
    {
        if (lockEngineAction)
        {
            return;
        }
        // Automatic starts only run when the settings allow them.
        if (isCaseForAutoStart && !SettingsManager.Settings.useAutoEngineStart)
        {
            return;
        }
        // The lock is taken only when a start coroutine runs, which clears it when it finishes.
        if (!this.Engine_IsRunning)
        {
            lockEngineAction = true;
            StartCoroutine(_StartEngine());
        }
        else
        {
            Debug.LogWarning("Truck.StartEngine() engine already running");
        }
    }

    IEnumerator _StartEngine()
    {
        if (HasDriver)
        {
            if (CameraControl.IsInEgoMode)
            {
                StartCoroutine(driver.Animation_SetAction("controlsRight"));
                yield return new WaitForSeconds(1.0f);

                SoundManager.Player_Inside("button1");
                yield return new WaitForSeconds(1.0f);

            }
        }
        UIMessage.Display(LocManager.loc["msg.engine.starting"]);

        this.sounds.EngineStart();
        // Trucks without a cockpit skip the wait for the start sound.
        if (this.cockpit)
        {
            this.cockpit.StartTimer = 5;
            // The wait follows the start clip: a 3-second clip gives 2.75 seconds.
            this.Engine_StartTimer = this.sounds.Clips["engine_start"].length - 0.25f;

            // Wait for the engine sound to really start
            while (this.Engine_StartTimer > 0)
            {
                this.Engine_StartTimer -= Time.deltaTime;
                yield return null;
            }
        }

        // Only now is the engine running and the handbrake released, so driving cannot begin
        // during the start sound.
        this.Engine_IsRunning = true;
        this.Engine_ManualBrake = false;
        UIMessage.Display(LocManager.loc["msg.engine.on"]);

        yield return new WaitForSeconds(1.0f);

        if (Profile.Current.radio)
        {
            SoundManager.Radio_Start();
        }

        // The lock is held through the radio delay and only released here, at the very end.
        lockEngineAction = false;
    }


    /// <summary>
    /// Stops the engine, if it was started.
    /// </summary>
    public void StopEngine()
    {
        if (lockEngineAction)
        {
            return;
        }
        // The lock is taken before the coroutine so that a second call in the same frame returns.
        lockEngineAction = true;
        StartCoroutine(_StopEngine());
        Debug.LogWarning("Truck.StopEngine() engine not running");
    }

    IEnumerator _StopEngine()
    {
        Debug.Log("ActorPlayer.StopEngine()");
        // The animation only plays if the engine is actually running and the view is ego.
        if (HasDriver && this.Engine_IsRunning && CameraControl.IsInEgoMode)
        {
            StartCoroutine(driver.Animation_SetAction("controlsRight"));

            yield return new WaitForSeconds(1.0f);

            SoundManager.Player_Inside("button1");
            yield return new WaitForSeconds(1.0f);
        }

        if (Profile.Current.radio)
        {
            SoundManager.Radio_Stop(false);
        }

        // The engine is marked stopped and the handbrake is engaged together, so
        // Update_DrivingProperties enters its stopped branch.
        this.Engine_ManualBrake = true;
        this.sounds.EngineStop();
        this.Engine_IsRunning = false;
        this.Engine_StartTimer = 5f;
        // Needs a cockpit, so this expects a fully set-up truck.
        this.cockpit.StartTimer = 5;
        this.physics.cruiseControlEnabled = false;

        lockEngineAction = false;
    }

    /// <summary>
    /// True while a start or stop coroutine runs; entering or exiting and further engine actions
    /// are refused meanwhile.
    /// </summary>
    public bool lockEngineAction = false;

    /// <summary>
    /// This stops the engine immediatly and set the flag to prevent locking.
    /// </summary>
    public void KillEngine()
    {
        // Clears the lock first, so engine actions are possible right after a kill.
        lockEngineAction = false;

        Debug.Log("Truck.KillEngine()");

        if (this.Engine_IsRunning)
        {
            if (Profile.Current.radio)
            {
                SoundManager.Radio_Stop(false);
            }

            this.sounds.EngineStop();
            this.Engine_IsRunning = false;
            this.Engine_StartTimer = 5f;
            this.cockpit.StartTimer = 5;
            this.physics.cruiseControlEnabled = false;
        }

        // Freezes even if the engine was already off.
        this.physics.Freeze();
    }

    #endregion

    #region Gizmo

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Each marker is drawn as a 5 cm wire cube, coloured by group: red for the centre and
        // hatch, green for the body, yellow for the tow, cyan for the entry points.
        Gizmos.DrawWireCube(t.position, Vector3.one * .05f);// center

        // Draw track of truck
        Gizmos.color = Color.green;
        if (this.markerBack != null)
        {
            Gizmos.DrawWireCube(markerBack.position, Vector3.one * .05f);//back
        }
        if (this.markerFront != null)
        {
            Gizmos.DrawWireCube(markerFront.position, Vector3.one * .05f);//front
        }
        if (this.markerFloor != null)
        {
            Gizmos.DrawWireCube(markerFloor.position, Vector3.one * .05f);//floor
        }
        Gizmos.color = Color.red;
        if (this.markerHatchOpen != null)
        {
            Gizmos.DrawWireCube(markerHatchOpen.position, Vector3.one * .05f);//open door or tarp
        }
        if (this.markerHatch != null)
        {
            Gizmos.DrawWireCube(markerHatch.position, Vector3.one * .05f);//hatch (helper for map editor)
        }
        Gizmos.color = Color.yellow;
        if (this.markerTow != null)
        {
            Gizmos.DrawWireCube(markerTow.position, Vector3.one * .05f);//tow
        }

        Gizmos.color = Color.cyan;
        if (this.anim_EntryGoto != null)
        {
            Gizmos.DrawWireCube(anim_EntryGoto.position, Vector3.one * .05f);//enter goto
        }
        if (this.anim_EntryStart != null)
        {
            Gizmos.DrawWireCube(anim_EntryStart.position, Vector3.one * .05f);//enter start
        }
        if (this.anim_EntrySteps != null)
        {
            Gizmos.DrawWireCube(anim_EntrySteps.position, Vector3.one * .05f);//steps
        }

        // Draw line between goto and start
        if (this.anim_EntryGoto != null && this.anim_EntryStart != null)
        {
            Gizmos.DrawLine(anim_EntryGoto.position, anim_EntryStart.position);
        }

        // Draw line between start and steps
        if (this.anim_EntryStart != null && this.anim_EntrySteps != null)
        {
            Gizmos.DrawLine(anim_EntryStart.position, anim_EntrySteps.position);
        }
    }

    #endregion
}
