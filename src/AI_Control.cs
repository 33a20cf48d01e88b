/*
 * Drives one non-player traffic car along a chain of runtime waypoints. Activate places the car on
 * a start waypoint and picks its current and next targets. After that, FixedUpdate calls DoUpdate
 * once per physics step while the game runs and is not paused. Each step, DoUpdate clears stale
 * brake requests and runs the deactivation and overtake checks. It then lets the trigger checks
 * post brake requests through DoBrake, shifts the waypoint chain when the target is reached, and
 * picks Brake, Reverse or Accelerate before moving the transform forward by speed. brakePos,
 * brakeSpeed and yieldBrake carry requests from the checks to the speed step, and MoveWaypoints
 * builds the overtake waypoints that DoUpdate keeps attached to the car.
 */
using UnityEngine;

[AddComponentMenu("Traffic System/AI Control")]
public class AI_Control : MonoBehaviour
{
	#region Attributes

	/// <summary>
	/// Backing cache for myGameObject, filled on first read.
	/// </summary>
	private GameObject _myGameObject;
	
	/// <summary>
	/// Reset to zero and -1 whenever DoAccelerate or DoReversing runs.
	/// </summary>
	public Vector3	posBrakeBegin = Vector3.zero;
	public float	speedBrakeBegin = -1;
	
	public float	safetyDistance = 1.0f;
	/// <summary>
	/// Length of Brake's slowdown ramp: speed scales from 0 to curSpeedLimit across it. Example:
	/// distance 6, safetyDistance 1, brakeSpeed -1 gives (6-1+0.5)/10 = 0.55 of the limit.
	/// </summary>
	public float	brakeDistance = 10.0f;
	
	/// <summary>
	/// Set from segment limits times k_AISpeedFactor. DoUpdate eases it toward the current
	/// segment's limit and fixes it at 3 times the factor on parking-lot lanes.
	/// </summary>
	public float	curSpeedLimit = 5.0f * TrafficManager.k_AISpeedFactor;
	public float	maxHonks = 2.0f;
	public float	remainingHonks = 2.0f;
	
	/// <summary>
	/// Caps Accelerate whatever limit is passed, including the 1.4 overtaking boost.
	/// </summary>
	public float	maxSpeed = 15.0f * TrafficManager.k_AISpeedFactor;
	
	public float	maxReverseSpeed = -2.0f * TrafficManager.k_AISpeedFactor;
	
	public float	acceleration = 3;
	
	public float	maxBrakePower = 30;
	public float	steerMax = 1;
	
	/// <summary>
	/// Once set, DoUpdate makes no speed changes and the 270 s stop deactivation no longer applies.
	/// </summary>
	public bool		isParking;
		
	public StreetSegmentRuntime		curStreetSegment;
	/// <summary>
	/// lastWaypoint is the point just reached, curWaypoint the target and nextWaypoint the one
	/// after; DoUpdate shifts all three forward on arrival.
	/// </summary>
	public	WaypointRuntime			nextWaypoint;
	public   WaypointRuntime		curWaypoint;
	public WaypointRuntime			lastWaypoint;
	
	/// <summary>
	/// Counted in physics steps. It is set to 3 when a brake request is dropped and lowered by one
	/// per step, and while it is nonzero the car coasts instead of accelerating.
	/// </summary>
	public float	accelDelay = 0;
	
	/// <summary>
	/// Vector3.zero means no brake request. A request lasts one step unless yieldBrake keeps it
	/// into the next.
	/// </summary>
	public Vector3	brakePos = Vector3.zero;
	public float	brakeSpeed = 0;
	public bool		yieldBrake = false;
	
	/// <summary>
	/// Its isColliding keeps the trigger checks running past the 60 s stop window, and its
	/// collisionPos lets an obstacle nearer than a light override that light.
	/// </summary>
	public CarCollider	carCollider;
	public Quaternion	targetDirection;
	
	// overtake stuff
	public bool		isOvertaking	= false;
	public bool		isBeingOvertaken= false;
	public float	overtakingAllowed = 0;
	
	public bool		isFreeLeft	= false;
	public bool		isFreeRight	= false;
	
	/// <summary>
	/// Six slots; null entries are skipped when spinning.
	/// </summary>
	public Transform[]		wheels = new Transform[6];
	
	public bool				isOnMotorway = false;
	
	/// <summary>
	/// Start of the walk DoUpdate makes to rejoin the route after overtaking the player.
	/// </summary>
	public WaypointRuntime	overtakeBeginWP;
	
	public string			debug;
	public int				spawndelay = 0;
	
	public spawnType        type;
	
	/// <summary>
	/// SetMotorway picks which of these are active, and DoUpdate resets overtakeSpaceCollider every
	/// step.
	/// </summary>
	public OverTakeSpaceCollider			overtakeSpaceCollider;
	public OverTakeSpaceCollider			overtakeSpaceColliderMW;
	public OverTakeSpaceColliderSide		overtakeSpaceColliderLeft;
	public OverTakeSpaceColliderSide		overtakeSpaceColliderRight;
		
	/// <summary>
	/// Seconds at speed 0. It is compared against 60, 63 and 270 in DoUpdate.
	/// </summary>
	public float		elapsedStopTime		= 0;
	
	public VehicleCar_NPC	vehicleCar;
	
	protected float		tmpTarget = 0;
	
	/// <summary>
	/// Seconds left before DoHonk may play again; the integer Random.Range(2, 5) gives 2 to 4.
	/// </summary>
	protected float		honkCoolDown;
	
	/// <summary>
	/// Set each step from the current waypoint's ruleReverse and cleared at the end of DoUpdate, so
	/// reversing must be requested again every step.
	/// </summary>
	public		bool	isReversing = false;
	
	public float		turnSignalInterval;
	
	/// <summary>
	/// Positive forward, negative reverse. The car moves speed * 1.5 * fixedDeltaTime per step.
	/// </summary>
	public float		speed	= 0;
	public float		steer	= 0;
	
	/// <summary>
	/// Brake and parking distances are measured from frontPos, not from the car's origin.
	/// </summary>
	public Transform	frontPos;
	public Transform	rearPos;
		
	/// <summary>
	/// Its absolute value is added to waypoint heights when placing and targeting.
	/// </summary>
	public float		floorPos	= 0.05f;
		
	/// <summary>
	/// DoUpdate links overTakeEntry back to lastWaypoint and overTakeExit forward to nextWaypoint,
	/// so the overtake points connect into this car's route.
	/// </summary>
	public WaypointRuntime			overTakeEntry;
	public WaypointRuntime			overTakeExit;
	
	/// <summary>
	/// Runtime points built by MoveWaypoints; DoUpdate moves each one to its local offset
	/// transformed by the car every step.
	/// </summary>
	public WaypointRuntime[]		overtakepoints;
	public Vector3[]				overtakepointOffsets;
	
	/// <summary>
	/// Target of the current overtake; DoUpdate finishes the overtake through whichever one is set.
	/// </summary>
	public VehiclePhysics			playerToOvertake;
	public AI_Control				AI_CarToOvertake;
	
	
	[HideInInspector]
	public Transform	myTransform;

	private Vector3	wheelRotate;
	
	[HideInInspector]
	public bool active
	{
		get
		{
			// Reads the legacy GameObject.active flag.
			return myGameObject.active;
		}
	}
	
	public GameObject myGameObject
	{
		get
		{
			if(_myGameObject == null)
				_myGameObject = gameObject;
			
			return _myGameObject;
		}
	}
	
	public Vector3 Position
	{
		get { return myTransform.position; }
		set { myTransform.position = value; }
	}
	
	/// <summary>
	/// Horizontal x/z position, used for distances that ignore height.
	/// </summary>
	public Vector2 Position2D
	{
		get
		{
			return new Vector2(myTransform.position.x, myTransform.position.z);
		}
	}
	
	public bool curStreetSegmentValid
	{
		get
		{
			return curStreetSegment != null;
		}
	}
	
	public bool curWaypointValid
	{
		get
		{
			// True only when both the waypoint and its street segment are present.
			return curWaypoint != null && curWaypoint.StreetSegment != null;
		}	
	}
	
	public bool nextWaypointValid
	{
		get
		{
			return nextWaypoint != null && nextWaypoint.StreetSegment != null;
		}
	}
	
	public bool canBeOvertaken
	{
		get
		{
			// Reads overTakeExit.wayPoints, so overTakeExit must already be assigned.
			return overTakeExit.wayPoints != null;
		}
	}
	
	public bool overtakingPossible
	{
		get
		{
			return nextWaypoint != null && nextWaypoint.StreetSegment != null;
		}
	}
	
	/// <summary>
	/// On a motorway, the left side collider and the motorway collider are on. Elsewhere only the
	/// general overtake collider is on, and the right collider is off in both cases.
	/// </summary>
	public void SetMotorway(bool s)
	{
		isOnMotorway = s;
		
		if(isOnMotorway)
		{
			overtakeSpaceColliderLeft.gameObject.active = true;
			overtakeSpaceColliderRight.gameObject.active = false;	
			
			overtakeSpaceColliderMW.gameObject.active = true;
			overtakeSpaceCollider.gameObject.active = false;
		}
		else
		{
			overtakeSpaceColliderLeft.gameObject.active = false;
			overtakeSpaceColliderRight.gameObject.active = false;	
			
			overtakeSpaceColliderMW.gameObject.active = false;
			overtakeSpaceCollider.gameObject.active = true;
		}
	}
	
	public void DoBrake(Vector3 pTargetPosition, float pSpeed, bool pYieldBrake, float pSafetyDistance)
	{
		// Keeps only the request nearest the front. Example: a stored point 12 away is replaced by
		// one 8 away, but not by one 15 away. A stored zero position counts as no request.
		if(brakePos == Vector3.zero || Vector3.Distance(pTargetPosition, frontPos.position) < Vector3.Distance(brakePos, frontPos.position))
		{
			brakePos = pTargetPosition;
			brakeSpeed = pSpeed;
			yieldBrake = pYieldBrake;
			safetyDistance = pSafetyDistance;
		}
	}
	
	public void DoHonk()
	{
		// Plays only with a car, a horn clip, the cooldown expired and honks left; each honk uses
		// up one.
		if(vehicleCar && vehicleCar.soundHorn && honkCoolDown <= 0 && remainingHonks > 0)
		{
			vehicleCar.audio.PlayOneShot(vehicleCar.soundHorn, 2);
			
			honkCoolDown = Random.Range(2, 5);
			
			remainingHonks--;
		}
	}
	
	public void DoAccelerate()
	{
		// Refreshes the limit from the next segment before choosing a target speed.
		if(nextWaypoint != null && nextWaypoint.StreetSegment != null)
		{
			curSpeedLimit = nextWaypoint.StreetSegment.speedLimit * TrafficManager.k_AISpeedFactor;
		}

		posBrakeBegin = Vector3.zero;
		speedBrakeBegin = -1;
		// Overtaking runs at 1.4 times the limit. Off motorways, a non-zero lane on the current or
		// last waypoint caps speed at 2.5 times the factor.
		if(isOvertaking)
        {
			Accelerate(curSpeedLimit * 1.4f);
        }
		else if (curWaypoint.StreetSegment != null && !curWaypoint.StreetSegment.isMotorWay && ((int)curWaypoint.lane != 0 || (lastWaypoint != null && (int)lastWaypoint.lane != 0)))
        {
			Accelerate(2.5f * TrafficManager.k_AISpeedFactor);
        }
		else
        {
			Accelerate(curSpeedLimit);
        }
	}
	
	public void DoReversing()
	{
		posBrakeBegin = Vector3.zero;
		speedBrakeBegin = -1;
		Reverse();	
	}
	
	public void Accelerate(float pSpeedLimit)
	{
		// Speed rises by acceleration per second but never exceeds min(limit, maxSpeed). Above
		// that, it drops at once: speed 10 with limit 6 becomes 6.
		speed = Mathf.Min(speed + acceleration * Time.deltaTime, Mathf.Min(pSpeedLimit, maxSpeed));
        // A limit of exactly 2.9 sets the brake state, and DoUpdate's speed != 2.9 test keeps it
        // from being released.
        if (pSpeedLimit == 2.9f)
        {
            vehicleCar.stateBrake = true;
        }
	}
	
	public void Reverse()
	{
		isReversing = true;
		// Speed falls by acceleration per second down to maxReverseSpeed.
		speed = Mathf.Max(speed - acceleration * Time.deltaTime, maxReverseSpeed);
		vehicleCar.stateReverse = true;
	}
	
	/// <summary>
	/// Speed is set to the ramp value whenever it is above pSpeed, so a distant brake point can
	/// raise it back toward curSpeedLimit. The ramp is then clamped between pSpeed and
	/// curSpeedLimit.
	/// </summary>
	public void Brake(float pSpeed)
	{		
		// -1 is the hard stop used by lights, turns and yields: the lower clamp is -1 and the car
		// halts within safetyDistance.
		if(pSpeed == -1)
		{
			if(speed > pSpeed)
				speed = Mathf.Clamp(curSpeedLimit * Mathf.Clamp((Vector3.Distance(frontPos.position, brakePos) - safetyDistance + 0.5f)/brakeDistance, 0, 1), pSpeed, curSpeedLimit);
			
			if(speed < 0 || Vector3.Distance(frontPos.position, brakePos) <= safetyDistance)
					speed = 0;
		}
		else if(safetyDistance > 0)
		{			
			if(speed > pSpeed)
				speed = Mathf.Clamp(curSpeedLimit * Mathf.Clamp((Vector3.Distance(frontPos.position, brakePos) - safetyDistance + 1.5f)/brakeDistance, 0, 1), pSpeed, curSpeedLimit);
			
			if(speed < 0 || Vector3.Distance(frontPos.position, brakePos) <= safetyDistance + 1)
					speed = 0;
		}
		else
		{
			// Zero safety distance, as in parking: the ramp ignores it and the car stops within 1
			// unit. Example: limit 3, distance 3 gives (3+0.5)/10*3 = 1.05.
			if(speed > pSpeed)
				speed = Mathf.Clamp(curSpeedLimit * Mathf.Clamp(((Vector3.Distance(frontPos.position, brakePos)) + 0.5f)/brakeDistance, 0, 1), pSpeed, curSpeedLimit);
			
			if(speed < 0 || Vector3.Distance(frontPos.position, brakePos) <= 1)
					speed = 0;
		}
		vehicleCar.stateBrake = true;
	}
	
	#endregion
	
	#region Debug

	private void OnDrawGizmos()
	{
		// Red marks the last waypoint, green the current and blue the next; lines show the target
		// and any brake point.
		Gizmos.color = Color.red;
		if(lastWaypoint != null)
			Gizmos.DrawWireCube(lastWaypoint.position, Vector3.one);
		
		Gizmos.color = Color.green;
		
		if(curWaypoint != null)
			Gizmos.DrawWireCube(curWaypoint.position, Vector3.one);
		
		Gizmos.color = Color.blue;
		if(nextWaypoint != null)
			Gizmos.DrawWireCube(nextWaypoint.position, Vector3.one);
		
		
		//
		// Debug target line
		//
		if(curWaypoint != null)
		{
			Gizmos.DrawLine(curWaypoint.position, transform.position);
		}
		
		//
		// Debug cur/next waypoint line
		//
		Gizmos.color = Color.green;
		
		if(curWaypoint != null && nextWaypoint != null)
		{
			Gizmos.DrawLine(curWaypoint.position, nextWaypoint.position);
		}
		
		Gizmos.color = Color.red;
		if(brakePos != Vector3.zero)
		{
			Gizmos.DrawCube(brakePos, Vector3.one * 0.5f);
			
			Gizmos.DrawLine(brakePos, myTransform.position);
		}
	}
	#endregion
		
	#region Update Regions
	
	private void Awake()
	{
		// Caches the transform; Position, Position2D and DoUpdate depend on this running first.
		myTransform = transform;
	}
	
	private void FixedUpdate()
	{
		if(!StateMachine.GameRunning || StateMachine.GamePaused)
			return;
		
		DoUpdate();
	}
	
	/// <summary>
	/// Scratch fields reused by the collision and update code.
	/// </summary>
	private Transform		otherTransform;	
	private GameObject		otherGameObject;
	
	public Vector3			collisionDirection;
	public float			collisionStrenght;
	
	private AI_Control			eventVehicle;
	private AI_ParkedCarControl	eventParkedCar;
	
	
	protected WaypointRuntime	result;
	
	private WaypointRuntime		checkWP;
	
	private ParkingSlot			myParkingSlot;
	
	/// <summary>
	/// Only objects tagged Car react. Without rigid bodies, the other car (AI or parked) gets a
	/// push at strength 1, which DoUpdate decays.
	/// </summary>
	private void OnCollisionEnter(Collision other)
    {
		if(!StateMachine.GameRunning || StateMachine.GamePaused)
			return;
		
		otherTransform = other.transform;
		otherGameObject = other.gameObject;
		
		if(!otherGameObject.tag.Equals("Car"))
			return;
		
		if(!TrafficManager.useRigidBodies)
		{
			if(otherGameObject.layer != (int)Layers.PlayerAll)
			{
				// Horizontal direction toward the other car, scaled to length 2 before y is
				// zeroed.
				collisionDirection = Vector3.Normalize(otherTransform.position - myTransform.position) * 2;
				collisionDirection.y = 0;
				
				eventVehicle = otherGameObject.GetComponent<AI_Control>();
				if(eventVehicle != null)
				{
					eventVehicle.collisionDirection = collisionDirection;
					eventVehicle.collisionStrenght = 1.0f;
				}
				else
				{
					eventParkedCar = otherGameObject.GetComponent<AI_ParkedCarControl>();
					
					if(eventParkedCar != null)
					{
						eventParkedCar.collisionDirection = collisionDirection;
						eventParkedCar.collisionStrenght = 1.0f;
					}
				}
			}
		}
		else
		{
			// In rigid-body mode, only parked cars get a push, using this car's stored
			// collisionDirection as is.
			eventParkedCar = otherGameObject.GetComponent<AI_ParkedCarControl>();

			if(eventParkedCar != null)
			{
				eventParkedCar.collisionDirection = collisionDirection;
				eventParkedCar.collisionStrenght = 1.0f;
			}
		}
	}
	
	/// <summary>
	/// Requires pWayPoint with successors. If none can be chosen, a cube marks the spot, an error
	/// is logged, and the car is left unplaced.
	/// </summary>
	public void Activate(WaypointRuntime pWayPoint)
	{
		lastWaypoint = pWayPoint;
		curWaypoint = ChooseRandomWP (ref lastWaypoint.wayPoints);
		
		if(curWaypoint == null)
		{		
			GameObject temp = GameObject.CreatePrimitive(PrimitiveType.Cube) as GameObject;
			temp.transform.position = pWayPoint.position;
			
			Debug.LogError("AI_Control.Activate() CIRTICAL! empty waypoint in " + gameObject.name);
			return;
		}
			
		
		// Clears any colliders counted from a previous life of this pooled car.
		overtakeSpaceCollider.collidingObjectsCount = 0;
		isOnMotorway = !curWaypoint.StreetSegment.isMotorWay;
		
		nextWaypoint = ChooseRandomWP (ref curWaypoint.wayPoints);
		curStreetSegment = lastWaypoint.StreetSegment;
		
		// Stands on the start waypoint facing the first target.
		myTransform.position = new Vector3(lastWaypoint.position.x, lastWaypoint.position.y + Mathf.Abs(floorPos), lastWaypoint.position.z);
		myTransform.rotation = Quaternion.LookRotation(new Vector3(curWaypoint.position.x, curWaypoint.position.y + Mathf.Abs(floorPos), curWaypoint.position.z) - transform.position);
	
		isParking = false;
				
		lastWaypoint.lastDriveByObject = this;
		// The stamp is at least 1 even right after level load.
		lastWaypoint.lastDriveByTime = Mathf.Max(Time.timeSinceLevelLoad, 1);
		
		curSpeedLimit = curWaypoint.StreetSegment.speedLimit * TrafficManager.k_AISpeedFactor;
		
		// Starts moving at the segment's limit rather than from rest.
		speed = curSpeedLimit;
	}
	
	/// <summary>
	/// Empty here; DoUpdate returns right after every call.
	/// </summary>
	public virtual void Deactivate()
	{
		
	}

	public virtual void DoUpdate()
	{
		// Counts down one step, floored at 0.
		accelDelay--;
		if(accelDelay < 0)
		   accelDelay = 0;
	
		// yield logic
		if(!yieldBrake)
		{
			// has no brake delay
			if(brakePos != Vector3.zero)
				accelDelay = 3;
			brakePos = Vector3.zero;
			brakeSpeed = 0;
		}
		yieldBrake = false;
		
		
		if(honkCoolDown > 0)
			honkCoolDown -= Time.deltaTime;
		

		// Keeps honking while a collision push is still active.
		if(collisionStrenght > 0)
			DoHonk();
		
		for(int i = 0; i < overtakepointOffsets.Length; i++)
			overtakepoints[i].position = myTransform.TransformPoint(overtakepointOffsets[i]);	
		
		// Overtaking space is watched only when both current and next segments allow overtaking.
		if(curWaypointValid && nextWaypointValid)
			overtakeSpaceCollider.gameObject.active = curWaypoint.StreetSegment.allowOvertaking && nextWaypoint.StreetSegment.allowOvertaking;
		else
			overtakeSpaceCollider.gameObject.active = false;
		
		isFreeLeft = !overtakeSpaceColliderLeft.isColliding;
		
		isFreeRight = !overtakeSpaceColliderRight.isColliding;
		
		// Counts as being overtaken when its entry point was driven by within the last 3 seconds.
		if(overTakeEntry != null && (Time.timeSinceLevelLoad - overTakeEntry.lastDriveByTime) < 3)
		   isBeingOvertaken = true;
		else
		   isBeingOvertaken = false;
		
		
		// More than 20.2 units of height gap while horizontally within 2.2 of the target removes
		// the car.
		if(curWaypoint != null && Mathf.Abs(myTransform.position.y - curWaypoint.position.y) > 20.2f && (Vector2.Distance(Position2D, curWaypoint.Position2D) < 2.2f))
		{
			Deactivate();
			
			return;
		}

		if(curWaypoint == null)
		{
			Deactivate();
			
			return;
		}
		else if(curWaypoint.StreetSegment != null && !curWaypoint.StreetSegment.isMotorWay)
		{
			// Off motorways, cars farther than activeRange from the actor are removed.
			if((Vector3.Distance(Actor.Position_2D, myTransform.position) > TrafficManager.activeRange))
			{
				Deactivate();
				
				return;
			}
		}
		
		if(isOvertaking)
		{
			if(curWaypoint.StreetSegment == null && Vector3.Distance(myTransform.position, curWaypoint.position) > 30)
			{
				Deactivate();
				
				return;
			}
		}
		else if(curStreetSegment == null || (curStreetSegment != null && !curStreetSegment.Equals(curWaypoint.StreetSegment)))
		{
			if(curWaypoint.StreetSegment != null)
			{
				curStreetSegment = curWaypoint.StreetSegment;
				Debug.Log("AI_Control.DoUpdate() " + name + " enters segment " + curStreetSegment.segmentID + " at " + myTransform.position);
				
				if(curStreetSegment.isMotorWay != isOnMotorway)
					SetMotorway(curStreetSegment.isMotorWay);
			}
		}
		
		
		// special2 marks an overtake point named Exit, so this finishes the overtake.
		if(curWaypoint.special2 && isOvertaking)
		{
			if(nextWaypoint == null && playerToOvertake != null)
			{
				// Walks first successors from overtakeBeginWP until a point is at least 5 units
				// farther from the player's front than the target and nearer the front than the
				// back. The walk also stops at a dead end.
				checkWP = overtakeBeginWP;
				
				while(checkWP != null)
				{
					if(checkWP.wayPoints[0] == null)
					   break;
					
					if(Vector3.Distance(checkWP.position, playerToOvertake.vehicle.markerFront.position) >= Vector3.Distance(curWaypoint.position, playerToOvertake.vehicle.markerFront.position) + 5)
					   if(Vector3.Distance(checkWP.position, playerToOvertake.vehicle.markerFront.position) < Vector3.Distance(checkWP.position, playerToOvertake.vehicle.markerBack.position))
						   break;
					
					checkWP = checkWP.wayPoints[0];
				}
				
				curWaypoint = checkWP;
				nextWaypoint = checkWP.wayPoints[0];
				
				isOvertaking = false;
				
				PlayerInTraffic.IsBeingOvertaken = false;
				playerToOvertake = null;
			}
			else
			{
			    if(AI_CarToOvertake != null)
				{
					// Rejoins at the overtaken car's next waypoint, or its current one when it has
					// no next.
					if(AI_CarToOvertake.nextWaypoint != null)
						curWaypoint = AI_CarToOvertake.nextWaypoint;
					else
						curWaypoint = AI_CarToOvertake.curWaypoint;
					
					nextWaypoint = ChooseRandomWP(ref curWaypoint.wayPoints);
				}
				else
				{
					Deactivate();
					
					return;
				}
				
				isOvertaking = false;
				
				AI_CarToOvertake.isBeingOvertaken = false;
				AI_CarToOvertake = null;
			}
		}
		
		if(this.overTakeEntry != null && lastWaypoint != null)
		   this.overTakeEntry.previousWayPoint = lastWaypoint;
		if(this.overTakeExit != null && nextWaypoint != null)
            this.overTakeExit.wayPoints[0] = nextWaypoint;
		
		// Timer rules: it starts at a stop and keeps counting while moving between 60 and 63 s. It
		// resets on moving otherwise. So a car stuck over 60 s skips the checks, drives about 3 s,
		// then checks resume.
		if(speed == 0)
		{
			if(elapsedStopTime == 0)
				Debug.Log("AI_Control.DoUpdate() " + name + " stops at " + myTransform.position + ": " + debug);
			elapsedStopTime += Time.fixedDeltaTime;
		}
		else if(speed > 0 && (elapsedStopTime <= 60 || elapsedStopTime > 63))
		{
			if(elapsedStopTime > 0)
				Debug.Log("AI_Control.DoUpdate() " + name + " drives on after " + elapsedStopTime.ToString("0.0") + " s");
			elapsedStopTime = 0;
		}
		else if(speed > 0 && elapsedStopTime > 60)
		{
			elapsedStopTime += Time.fixedDeltaTime;
		}
		
		// Checks also run while colliding. A car stopped over 270 s, not colliding and not
		// parking, is removed.
		if((elapsedStopTime >= 0 && elapsedStopTime <= 60) || carCollider.isColliding)
		{
			if(lastWaypoint != null)
				CheckForLastTriggerObjects();
		
			CheckForCurTriggerObjects();
		}
		else if(elapsedStopTime > 270 && !isParking)
		{
			Deactivate();
			
			return;
		}
		
		// Stamps waypoints near the car so other logic can see it passed recently.
		if(lastWaypoint != null && Vector3.Distance(myTransform.position, lastWaypoint.position) < 10)
		{
			lastWaypoint.lastDriveByTime = Time.timeSinceLevelLoad;
			lastWaypoint.lastDriveByObject = this;
		}

		if(Vector3.Distance(myTransform.position, curWaypoint.position) < 15)		
        {
			curWaypoint.lastDriveByTime = Time.timeSinceLevelLoad;
			curWaypoint.lastDriveByObject = this;
		}
		
		if(nextWaypoint != null && Vector3.Distance(myTransform.position, nextWaypoint.position) < 15)
		{
			nextWaypoint.lastDriveByTime = Time.timeSinceLevelLoad;
			nextWaypoint.lastDriveByObject = this;
		}
		
		
		Vector3 p = myTransform.position;
		Vector3 to = new Vector3(curWaypoint.position.x, curWaypoint.position.y + Mathf.Abs(floorPos), curWaypoint.position.z);
	 	
		// Arrival radius is 2.2 units. Exit points with onward links are skipped, both as the new
		// target and as the next one.
		if(Vector3.Distance(p,to) < 2.2f)
		{
			lastWaypoint = curWaypoint;
			
			if(nextWaypoint != null)
			{
				curWaypoint = nextWaypoint;
				nextWaypoint = this.ChooseRandomWP(ref curWaypoint.wayPoints);
				
				if(nextWaypoint != null)
				{
					if(curWaypoint.isExitPoint && nextWaypoint.wayPoints.Length > 0)
					{
						curWaypoint = nextWaypoint;
						nextWaypoint = ChooseRandomWP (ref curWaypoint.wayPoints);
					}
					
					if(nextWaypoint.isExitPoint && nextWaypoint.wayPoints.Length > 0)
					{
						nextWaypoint = ChooseRandomWP (ref nextWaypoint.wayPoints);
					}
				}
			}
			else if(curWaypoint.lane != laneType.LaneParkingLot)
			{
				Deactivate();
				
				return;
			}
			
		}
		
		// Left wins over right if any of the last, current or next lanes is a left lane.
		if(curWaypoint.lane == laneType.LaneLeft || (nextWaypoint != null && nextWaypoint.lane == laneType.LaneLeft) || (lastWaypoint != null && lastWaypoint.lane == laneType.LaneLeft))
			vehicleCar.blinkerActiveSide = Side.Left;
		else if(curWaypoint.lane == laneType.LaneRight || (nextWaypoint != null && nextWaypoint.lane == laneType.LaneRight) || (lastWaypoint != null && lastWaypoint.lane == laneType.LaneRight))
			vehicleCar.blinkerActiveSide = Side.Right;
		else
			vehicleCar.blinkerActiveSide = Side.None;
	
		if(curWaypoint.lane == laneType.LaneParkingLot)
			curSpeedLimit = 3 * TrafficManager.k_AISpeedFactor;
		else if(!isOvertaking)
			curSpeedLimit = MathS.Lerp(curSpeedLimit, curWaypoint.StreetSegment.speedLimit * TrafficManager.k_AISpeedFactor, Time.fixedDeltaTime* 0.5f);
			
		// Priority: a brake request, then reversing, then accelerating once accelDelay is 0, else
		// coasting at 99% per step and snapping to 0 below 0.1.
		if(!isParking)
		{
            if (brakePos != Vector3.zero)
            {
				Brake(brakeSpeed);
            }
			else
			{		
				if(isReversing)
					DoReversing();
				else if(!isReversing && accelDelay == 0)
					DoAccelerate();
				else
				{
					speed *= 0.99f;
					if(speed < 0.1f && speed > -0.1f)
						speed = 0;
				}
				
			}
		}	
		
		// Wheel spin per step scales with speed, so reversing spins them backwards.
		wheelRotate = (Vector3.right * speed * 10.0f);
		if(wheels[0] != null)
			wheels[0].Rotate(wheelRotate);
		if(wheels[1] != null)
			wheels[1].Rotate(wheelRotate);
		if(wheels[2] != null)
			wheels[2].Rotate(wheelRotate);
		if(wheels[3] != null)
			wheels[3].Rotate(wheelRotate);
		
		if(wheels[4] != null)
			wheels[4].Rotate(wheelRotate);
		if(wheels[5] != null)
			wheels[5].Rotate(wheelRotate);
		
		myTransform.Translate(0, 0, speed * 1.5f * Time.fixedDeltaTime);
		if(collisionStrenght > 0)
		{
			// The push fades over about one second, since strength starts at 1 and loses
			// fixedDeltaTime per step.
			myTransform.position += collisionDirection * collisionStrenght * Time.fixedDeltaTime;
			collisionStrenght -= Time.fixedDeltaTime;
		}
		
		// Brake lights go off only with no request, no accelerate delay and speed not exactly 2.9,
		// or when parked.
		if((brakePos == Vector3.zero && speed != 2.9f && accelDelay == 0) || isParking)
		{
			
			vehicleCar.stateBrake = false;
		}
		
		if(!isReversing)
			vehicleCar.stateReverse = false;
		
		isReversing = false;
		
		// && binds before ||. Without rigid-body mode, a Rigidbody exists only while a push is
		// active; with it, one is always added if missing.
		if(!TrafficManager.useRigidBodies && rigidbody && collisionStrenght <= 0)
			DestroyImmediate(gameObject.rigidbody);
		else if(TrafficManager.useRigidBodies && !rigidbody || !TrafficManager.useRigidBodies && !rigidbody && collisionStrenght > 0)
			gameObject.AddComponent(typeof(Rigidbody));
	}
	
	/// <summary>
	/// Rules run in order and the first that brakes returns. Later rules are then skipped and
	/// isReversing keeps the false set at the end of the previous step.
	/// </summary>
	public virtual void CheckForCurTriggerObjects()
	{
		
		if(!isParking && curWaypoint.lane == laneType.LaneParkingLot)
		{
			// The end of a parking lane: brake to the point at 0.1 with no safety distance, and
			// park once stopped or within 0.01 units.
			if(nextWaypoint == null)
			{
				DoBrake (curWaypoint.position, 0.1f, false, 0.0f);
				debug = Vector3.Distance (frontPos.position, curWaypoint.position).ToString();
				
				if(speed == 0 || (Vector3.Distance (frontPos.position, curWaypoint.position) < 0.01f))
				{
					isParking = true;
					Debug.Log("AI_Control.CheckForCurTriggerObjects() " + name + " parks at " + myTransform.position);
				}
			}
			else if(curWaypoint.previousWayPoint.ruleParkingSlot > -1)
			{
				// Otherwise the slot index on the previous waypoint marks that parking slot
				// occupied.
				myParkingSlot = LevelManager.LevelAreas[curWaypoint.StreetSegment.areaID].parkingLots[curWaypoint.previousWayPoint.ruleParkingSlot];
				
				myParkingSlot.isOccupied = true;
			}
		}
		
		if(curWaypoint.ruleTrafficLight > -1)
		{
			// A light is obeyed unless a detected obstacle is nearer than the light.
			if(!carCollider.isColliding || (carCollider.isColliding && Vector3.Distance(Position, carCollider.collisionPos) > Vector3.Distance(Position, curWaypoint.position)))
			{
		    	if(LevelArea.GetTrafficLightState(curWaypoint.areaID, curWaypoint.ruleTrafficLight) != TrafficLightState.Green)
				{
					DoBrake (curWaypoint.position, -1, false, 1.0f);
					curWaypoint.lastDriveByTime = Time.timeSinceLevelLoad;
					curWaypoint.lastDriveByObject = this;
					debug = "current waypoint traffic light";
					return;
				}
			}
		}
		else if(nextWaypoint != null && nextWaypoint.ruleTrafficLight > -1)
		{
			if(!carCollider.isColliding || (carCollider.isColliding && Vector3.Distance(Position, carCollider.collisionPos) > Vector3.Distance(Position, nextWaypoint.position)))
			{
		    	if(LevelArea.GetTrafficLightState(nextWaypoint.areaID, nextWaypoint.ruleTrafficLight) != TrafficLightState.Green)
				{
					debug = "next waypoint traffic light";
					DoBrake (nextWaypoint.position, -1, false, 1.0f);
					curWaypoint.lastDriveByTime = Time.timeSinceLevelLoad;
					curWaypoint.lastDriveByObject = this;
					return;
				}
			}
		}
		
		// The current waypoint's left-turn rule wins over the next one's; both hold the car at the
		// current waypoint.
		if(nextWaypoint != null && nextWaypoint.lane == laneType.LaneLeft && curWaypoint.ruleLeftTurning != null)
        {	
			if(curWaypoint.ruleLeftTurning.hasToWait)
			{
				DoBrake(curWaypoint.position, -1, false, 1.0f);
				curWaypoint.lastDriveByTime = Time.timeSinceLevelLoad;
				curWaypoint.lastDriveByObject = this;
				return;
			}
		}
		else if(nextWaypoint != null && nextWaypoint.lane == laneType.LaneLeft && nextWaypoint.ruleLeftTurning != null)
		{
			if(nextWaypoint.ruleLeftTurning.hasToWait)
			{
				DoBrake(curWaypoint.position, -1, false, 1.0f);
				curWaypoint.lastDriveByTime = Time.timeSinceLevelLoad;
				curWaypoint.lastDriveByObject = this;
				return;
			}
		}
		
		if(curWaypoint.ruleYieldRightOfWay != null)
		{
			if(curWaypoint.ruleYieldRightOfWay.hasToWait)
			{
				debug = "yield right of way";
				// Three requests are posted; DoBrake keeps whichever is nearest the front.
				if(lastWaypoint != null)
					DoBrake(lastWaypoint.position, -1, false, 1.0f);
				DoBrake(curWaypoint.position, -1, false, 1.0f);
				if(nextWaypoint != null)
					DoBrake(nextWaypoint.position, -1, false, 1.0f);

				return;
			}
		}
		
		isReversing = curWaypoint.ruleReverse;
	}
	
	public virtual void CheckForLastTriggerObjects()
	{
		// Holds the car where it stands while it is within 1 unit of a left-turn waypoint that
		// must wait.
		if(lastWaypoint.ruleLeftTurning != null && curWaypoint.lane == laneType.LaneLeft && Vector3.Distance(transform.position, lastWaypoint.position) < 1 && lastWaypoint.ruleLeftTurning.hasToWait)
        {
			DoBrake(myTransform.position, -1, false, 1.0f);
			return;
		}
	}
	
	/// <summary>
	/// The pick is also left in the shared result field; the array reference is not reassigned.
	/// </summary>
	public virtual WaypointRuntime ChooseRandomWP (ref WaypointRuntime[] pWayPoints)
	{
		int tryouts = 0;
		if(pWayPoints != null)
		{
			if(pWayPoints.Length > 1)
			{
				result = pWayPoints[UnityEngine.Random.Range(0, pWayPoints.Length)];
				// Picks are redrawn until the lane is not pedestrian, bus or public place. A
				// parking-lot lane is taken only when the current waypoint's slot is free and
				// matches the vehicle length. A null entry is accepted as drawn, and a single
				// entry is returned unfiltered. After as many redraws as entries, the first
				// acceptable entry is taken, or null when there is none. A null array gives null,
				// and an empty array throws on index 0.
				while(result != null && IsRejectedWP(result))
				{
					if(tryouts >= pWayPoints.Length)
					{
						result = null;
						for(int i = 0; i < pWayPoints.Length && result == null; i++)
							if(pWayPoints[i] != null && !IsRejectedWP(pWayPoints[i]))
								result = pWayPoints[i];
						break;
					}
					result = pWayPoints[UnityEngine.Random.Range(0, pWayPoints.Length)];
					tryouts++;
				}
			}
			else
				result = pWayPoints[0];
		
			return result;
		}
		else
			return null;
	}
	
	private bool IsRejectedWP(WaypointRuntime wp)
	{
		// The parking-lot test reads the current waypoint's slot, not the candidate's.
		return wp.lane == laneType.LanePedestrian || wp.lane == laneType.LaneBus || wp.lane == laneType.LanePublicPlace || (wp.lane == laneType.LaneParkingLot && (curWaypoint.ruleParkingSlot > -1 && (curWaypoint.parkingSlot.isOccupied || curWaypoint.parkingSlot.forLongVehicle != vehicleCar.isLongVehicle)));
	}
	
	/// <summary>
	/// Links point at the runtime objects of other waypoints, so every runtime object must exist
	/// before copying.
	/// </summary>
	private static void CopyWaypoint(WayPoint source, WaypointRuntime target)
	{
		target.isEntryPoint = source.isEntryPoint;
		target.isExitPoint = source.isExitPoint;
		target.lane = source.lane;
		target.lastDriveByObject = source.lastDriveByObject;
		target.lastDriveByTime = source.lastDriveByTime;
		
		if(source.overTakeCheck != null)
			target.overTakeCheck = source.overTakeCheck.wayPointRuntime;
		
		// The local position, later used by DoUpdate as the car-relative offset.
		target.position = source.transform.localPosition;
		
		if(source.previousWayPoint != null)
			target.previousWayPoint = source.previousWayPoint.wayPointRuntime;
		
		if(source.streetSegment != null)
			target.streetSegmentID = source.streetSegment.streetSegmentRuntime.segmentID;
		
		target.wayPoints = new WaypointRuntime[source.wayPoints.Length];
		for(int i = 0; i < source.wayPoints.Length; i++)
		{
			if(source.wayPoints[i] != null)
				target.wayPoints[i] = source.wayPoints[i].wayPointRuntime;
		}
	}
	
	/// <summary>
	/// Three passes over child WayPoints, inactive ones included: create and link runtime objects,
	/// flagging names with Entry or Exit; copy data and offsets; then destroy the scene objects.
	/// </summary>
	public static void MoveWaypoints(GameObject gameObject, ref WaypointRuntime[] overtakepoints, ref Vector3[] overtakepointOffsets)
	{
		WayPoint[] wps = gameObject.GetComponentsInChildren<WayPoint>(true);
		WayPoint[] tmp = new WayPoint[wps.Length];
		
		overtakepoints = new WaypointRuntime[tmp.Length];
		overtakepointOffsets = new Vector3[tmp.Length];
		
		for(int i = 0; i < tmp.Length; i++)
		{
			tmp[i] = wps[i];
			overtakepoints[i] = new WaypointRuntime();
			overtakepoints[i].special1 = tmp[i].gameObject.name.Contains("Entry");
			overtakepoints[i].special2 = tmp[i].gameObject.name.Contains("Exit");
			
			tmp[i].wayPointRuntime = overtakepoints[i];
		}
		
		for(int i = 0; i < overtakepoints.Length; i++)
		{
			CopyWaypoint(tmp[i], overtakepoints[i]);
			overtakepointOffsets[i] = overtakepoints[i].position;
		}
		
		for(int i = 0; i < tmp.Length; i++)
		{
			DestroyImmediate(tmp[i].gameObject );	
		}
		
		
	}
	
	#endregion

}
