using UnityEngine;

/// <summary>
/// The physics step of a vehicle: the driver's pedals and steering (smoothed), the engine and
/// gearbox, brake, corner and tilt forces put to the Rigidbody, the wheels, the trailer angle, and
/// the flags the truck reads (tilting, laying on side or head, water, grounded, the street's speed
/// limit and the speeding, red light and wrong lane violations).
/// </summary>
public partial class VehiclePhysics
{
    /// <summary>
    /// Seconds between two samples of the recover pose while the vehicle stands validly on a street.
    /// </summary>
    private const float k_RecoverSampleTime = 1.0f;

    /// <summary>
    /// Roll in degrees beyond which a tilting vehicle no longer rights itself and falls on its side.
    /// </summary>
    private const float k_TiltFallAngle = 60.0f;

    /// <summary>
    /// Deceleration in m/s² of a vehicle rolling without throttle (engine braking and rolling).
    /// </summary>
    private const float k_EngineBrakeAccel = 0.5f;

    private float wheelBase;
    private float yawRate;
    private float roll;
    private float recoverSampleTimer;
    private Vector3 lastFrontPosition;
    private bool wasOnSide;
    private bool wasOnHead;
    private RaycastHit streetHit;

    void FixedUpdate()
    {
        if (!isInitialized || myRigidBody == null || wheels == null)
        {
            return;
        }

        if (isTow)
        {
            // A trailer is pulled by its truck: it only leans with the truck's steering.
            if (truck != null)
            {
                steer = truck.physics.steer;
                HandlePhysics_Tow();
            }
            wheelRPM = Vector3.Dot(myRigidBody.velocity, myTransform.forward) / (2f * Mathf.PI * engine.wheelRadius) * 60f;
            Wheels_Update();
            return;
        }

        float dt = Time.fixedDeltaTime;

        velo = myRigidBody.velocity;
        dir = myTransform.forward;
        flatDir = new Vector3(dir.x, 0f, dir.z).normalized;
        flatVelo = new Vector3(velo.x, 0f, velo.z);
        // Signed speed along the heading in m/s: negative while rolling backwards.
        fVelo = Vector3.Dot(flatVelo, flatDir);

        Step_Input();
        Step_Pedals();

        // The wheels turn with the forward speed.
        wheelRPM = fVelo / (2f * Mathf.PI * engine.wheelRadius) * 60f;

        if (useAutomatic)
        {
            AutomaticTransmission();
        }
        engineFactor = CalcEngine();

        Step_Forces(dt);
        Step_Tilt(dt);

        Wheels_Update();
        HandlePhysics_TowAngle();

        Step_Street();
        Step_Flags(dt);
    }

    /// <summary>
    /// Reads accelerator, brake, steering and handbrake while a driver may drive; without one all
    /// inputs are released.
    /// </summary>
    void Step_Input()
    {
        if (isActive && DrivingEnabled)
        {
            accelRaw = Mathf.Clamp(InputManager.GetAxis("truck.steer.axis.updown", "truck.steer.accel", "truck.steer.brake"), -1f, 1f);
            steerRaw = Mathf.Clamp(InputManager.GetAxis("truck.steer.axis.leftright", "truck.steer.right", "truck.steer.left"), -1f, 1f);
            handbrake = InputManager.GetControlValue("truck.steer.handbrake");
        }
        else
        {
            accelRaw = 0f;
            steerRaw = 0f;
            handbrake = 0f;
        }
    }

    /// <summary>
    /// Smooths the pedals and the steering wheel and turns them into motor and brake: in a forward
    /// gear the accelerator drives and the brake pedal brakes, in reverse (gear 0) the other way
    /// round. An automatic gearbox puts reverse in when the brake is held at a standstill, and
    /// first gear when the accelerator is. Cruise control holds maxSpeed and is ended by braking.
    /// </summary>
    void Step_Pedals()
    {
        SmoothGasPedal(Mathf.Max(accelRaw, 0f));
        SmoothBrakePedal(Mathf.Max(-accelRaw, 0f));
        steer = SmoothSteeringWheel(steerRaw);

        if (useAutomatic && Mathf.Abs(fVelo) < 0.5f)
        {
            if (gear >= 1 && accelRaw < 0f)
            {
                gear = 0;
            }
            else if (gear == 0 && accelRaw > 0f)
            {
                gear = 1;
            }
        }

        motor = gear >= 1 ? currentGasPower : currentBrakePower;
        brake = gear >= 1 ? currentBrakePower : currentGasPower;

        if (cruiseControlEnabled)
        {
            if (brake > 0f || handbrake > 0f)
            {
                cruiseControlEnabled = false;
            }
            else if (gear >= 1)
            {
                // Full throttle below the set speed, easing off over the last 5 km/h.
                motor = Mathf.Clamp01((maxSpeed - CurrentSpeed) / 5f);
            }
        }

        // The speed limiter (and the limit of cruise control) cuts the throttle at maxSpeed.
        if (CurrentSpeed >= maxSpeed)
        {
            motor = 0f;
        }
    }

    /// <summary>
    /// Engine, brake and corner forces through the Rigidbody, and the turn of the body by the
    /// steered front wheels (a bicycle model over the wheel base).
    /// </summary>
    void Step_Forces(float dt)
    {
        float mass = myRigidBody.mass;

        engineForce = Vector3.zero;
        brakeForce = Vector3.zero;
        cornerForce = Vector3.zero;
        yawRate = 0f;
        cornerAccel = 0f;
        cornerSlip = 0f;
        driveSlip = 0f;

        if (!onGround)
        {
            return;
        }

        // The torque goes through the final drive to the road.
        engineForce = flatDir * engineFactor * engine.finalDriveRatio * 0.1f;

        // Brakes stop the vehicle but never push it backwards; the handbrake adds its own share,
        // and off the throttle the engine holds the vehicle back a little.
        totalbrake = Mathf.Clamp01(brake + handbrake);
        tmpBrake = Mathf.Min(totalbrake * engine.maxBrakeAccel + (motor > 0f ? 0f : k_EngineBrakeAccel), Mathf.Abs(fVelo) / dt);
        brakeForce = -Mathf.Sign(fVelo) * flatDir * tmpBrake * mass;

        // A spinning drive wheel slips when the engine gives more than the tyres take.
        driveSlip = Mathf.Clamp01(engineForce.magnitude / mass / (engine.maxBrakeAccel * 2f) - 1f);

        if (wheelBase <= 0f)
        {
            wheelBase = Mathf.Max(Mathf.Abs(wheels[0].coll.transform.localPosition.z - wheels[wheels.Length > 2 ? 2 : 0].coll.transform.localPosition.z), 1f);
        }

        // Turn rate from the front wheels' angle; the heading turns, the velocity follows it as far
        // as the tyres' grip (maxCornerAccel scaled by the handling tendency) allows.
        maxRotSteer = wheels[0].maxSteerAngle * currentTurningPower;
        yawRate = fVelo * Mathf.Tan(maxRotSteer * Mathf.Deg2Rad) / wheelBase;
        cornerAccel = Mathf.Abs(fVelo * yawRate);
        myRigidBody.MoveRotation(Quaternion.AngleAxis(yawRate * Mathf.Rad2Deg * dt, Vector3.up) * myTransform.rotation);

        Vector3 newDir = Quaternion.AngleAxis(yawRate * Mathf.Rad2Deg * dt, Vector3.up) * flatDir;
        steerGrip = engine.maxCornerAccel * (1f + engine.handlingTendency);
        cornerForce = (newDir * fVelo - flatVelo) / dt;
        if (cornerForce.magnitude > steerGrip)
        {
            cornerForce = cornerForce.normalized * steerGrip;
        }
        cornerForce *= mass;
        cornerSlip = Mathf.Clamp01(cornerAccel / steerGrip - 1f);

        myRigidBody.AddForce(engineForce + brakeForce + cornerForce);
    }

    /// <summary>
    /// Cornering harder than maxCornerAccel tips the body to the outside of the turn (tiltForce);
    /// below the fall angle it rights itself again, beyond it it falls on its side.
    /// </summary>
    void Step_Tilt(float dt)
    {
        roll = Mathf.DeltaAngle(0f, myTransform.eulerAngles.z);
        tiltFactor = onGround ? Mathf.Max(0f, cornerAccel - engine.maxCornerAccel) / engine.maxCornerAccel : 0f;

        float rollSpeed = 0f;
        if (tiltFactor > 0f)
        {
            // A right turn (positive yaw) tips the body to the left (positive roll).
            rollSpeed = Mathf.Sign(yawRate) * tiltFactor * 90f;
        }
        else if (Mathf.Abs(roll) >= k_TiltFallAngle && Mathf.Abs(roll) < 90f)
        {
            rollSpeed = Mathf.Sign(roll) * 90f;
        }
        else if (Mathf.Abs(roll) > 0.5f && Mathf.Abs(roll) < k_TiltFallAngle)
        {
            rollSpeed = -Mathf.Sign(roll) * 45f;
        }
        tiltForce = myTransform.forward * rollSpeed;

        if (rollSpeed != 0f)
        {
            float delta = rollSpeed * dt;
            // Falling stops on the side; righting stops upright.
            if (Mathf.Abs(roll) < 90f && Mathf.Abs(roll + delta) > 90f)
            {
                delta = Mathf.Sign(delta) * 90f - roll;
            }
            if (rollSpeed * roll < 0f && Mathf.Abs(delta) > Mathf.Abs(roll))
            {
                delta = -roll;
            }
            myRigidBody.MoveRotation(Quaternion.AngleAxis(delta, myTransform.forward) * myTransform.rotation);
        }
    }

    /// <summary>
    /// Beyond k_AllowTowAngle between truck and trailer the truck is braked hard (jack-knife).
    /// </summary>
    void HandlePhysics_TowAngle()
    {
        towAngleForce = Vector3.zero;
        towAngleFactor = 0f;
        if (attachedTow == null)
        {
            currentAngleToTow = 0f;
            return;
        }

        currentAngleToTow = Mathf.DeltaAngle(myTransform.eulerAngles.y, attachedTow.myTransform.eulerAngles.y);
        if (Mathf.Abs(currentAngleToTow) > k_AllowTowAngle)
        {
            towAngleFactor = (Mathf.Abs(currentAngleToTow) - k_AllowTowAngle) / (90f - k_AllowTowAngle);
            towAngleForce = -flatVelo * myRigidBody.mass * Mathf.Clamp01(towAngleFactor) * towFactor;
            myRigidBody.AddForce(towAngleForce);
        }
    }

    /// <summary>
    /// Finds the street segment below the front of the vehicle (street colliders, layer 10, of the
    /// player's area) and checks the traffic rules on it: its speed limit, red lights at the stop
    /// lines crossed this step, and driving against the lane.
    /// </summary>
    void Step_Street()
    {
        Vector3 front = vehicle != null && vehicle.markerFront != null ? vehicle.markerFront.position : myTransform.position;
        LevelArea area = ActorPlayer.Area;
        StreetSegmentRuntime street = null;

        if (area != null && area.streetSegmentObjectList != null && Physics.Raycast(myTransform.position + Vector3.up * 2f, Vector3.down, out streetHit, 10f, 1 << (int)Layers.SrfStreets) && streetHit.collider != null)
        {
            int index = area.streetSegmentObjectList.IndexOf(streetHit.collider.transform);
            if (index >= 0)
            {
                street = area.streetSegments[index];
                curStreetSegment = street;
                TrafficManager.curStreetSegment = curStreetSegment;
            }
        }

        // The segments keep their limit in tens of km/h (TrafficManager.k_CitySpeed 5 is 50 km/h,
        // k_MotorwaySpeed 13 is 130 km/h); off the streets no limit applies.
        currentSpeedLimit = street == null ? Mathf.Infinity : street.speedLimit > 0f ? Mathf.Round(street.speedLimit * 10f) : 50f;
        if (!isActive)
        {
            lastFrontPosition = front;
            return;
        }

        if (CurrentSpeed > currentSpeedLimit)
        {
            speedLimitViolation = Mathf.Max(speedLimitViolation, CurrentSpeed - currentSpeedLimit);
        }

        if (ignoreRedLightViolationTime > 0f)
        {
            ignoreRedLightViolationTime -= Time.fixedDeltaTime;
        }

        wrongLaneViolation = false;
        if (curStreetSegment != null && curStreetSegment.wayPoints != null)
        {
            foreach (WaypointRuntime wp in curStreetSegment.wayPoints)
            {
                if (wp == null || wp.lane == laneType.LanePedestrian || wp.lane == laneType.LanePublicPlace)
                {
                    continue;
                }

                Vector3 laneDir = wp.direction;
                if (wp.wayPoints != null && wp.wayPoints.Length > 0 && wp.wayPoints[0] != null)
                {
                    laneDir = wp.wayPoints[0].position - wp.position;
                }
                laneDir.y = 0f;
                if (laneDir == Vector3.zero)
                {
                    continue;
                }
                float laneLength = laneDir.magnitude;
                laneDir /= laneLength;
                Vector3 side = Vector3.Cross(Vector3.up, laneDir);

                Vector3 rel = front - wp.position;
                float along = Vector3.Dot(rel, laneDir);
                bool onLane = Mathf.Abs(Vector3.Dot(rel, side)) < PlayerInTraffic.k_StreetLaneWidth_Half;

                // A stop line at a traffic light: crossed this step while the light shows red.
                if (wp.ruleTrafficLight > -1 && onLane && ignoreRedLightViolationTime <= 0f)
                {
                    float alongBefore = Vector3.Dot(lastFrontPosition - wp.position, laneDir);
                    if (alongBefore < 0f && along >= 0f && LevelArea.GetTrafficLightState(wp.areaID, wp.ruleTrafficLight) == TrafficLightState.Red)
                    {
                        redLightViolation = true;
                        redLightViolation_TrafficLight = LevelManager.LevelAreas[wp.areaID].trafficLights[wp.ruleTrafficLight];
                    }
                }

                // On a lane of the segment heading the other way.
                if (onLane && along >= 0f && along <= laneLength && fVelo > 1f && Vector3.Dot(flatDir, laneDir) < -0.5f)
                {
                    wrongLaneViolation = true;
                }
            }
        }

        lastFrontPosition = front;
    }

    /// <summary>
    /// The flags read by the truck: laying on the side or upside down, tilting, in the water; and
    /// the recover pose, sampled while the vehicle stands validly on a street.
    /// </summary>
    void Step_Flags(float dt)
    {
        // Falling on the side or the roof is reported once, when it happens; Recover and the
        // truck's reset of its traffic events clear the flags.
        bool onHead = myTransform.up.y < -0.5f;
        bool onSide = !onHead && Mathf.Abs(roll) >= 80f;
        if (onHead && !wasOnHead)
        {
            isLayingOnHead = true;
        }
        if (onSide && !wasOnSide)
        {
            isLayingOnSide = true;
        }
        wasOnHead = onHead;
        wasOnSide = onSide;
        isTilting = Mathf.Abs(roll) > 5f || Mathf.Abs(Mathf.DeltaAngle(0f, myTransform.eulerAngles.x)) > 30f;

        if (myTransform.position.y < waterLevel)
        {
            hasHitWater = true;
        }

        if (TimeNotOnGround < 0f)
        {
            // The grace period after a recover runs out on its own.
            TimeNotOnGround = Mathf.Min(0f, TimeNotOnGround + dt);
        }

        recoverSampleTimer -= dt;
        if (recoverSampleTimer <= 0f && hasValidStreetPosition && curStreetSegment != null && TimeNotOnGround >= 0f)
        {
            recoverSampleTimer = k_RecoverSampleTime;
            recoverPosition = myTransform.position + Vector3.up * 0.5f;
            recoverRotation = Quaternion.Euler(0f, myTransform.eulerAngles.y, 0f);
        }
    }
}
