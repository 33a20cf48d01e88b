/*
 * Moves one pedestrian along a chain of runtime waypoints on each physics step. Activate places it
 * at a start waypoint and picks the current and next targets. FixedUpdate first calls
 * CheckForCurTriggerObjects, which may brake at red lights or in front of cars and re-routes a
 * stuck walker. It then turns toward and walks to the current waypoint, and moves to the next one
 * on arrival. Brake and Reverse only set flags for the current step, and FixedUpdate clears them
 * after moving. Deactivate hides the object and decrements TrafficManager.curPassants; FixedUpdate
 * calls it when the walker leaves range, falls, or runs out of waypoints.
 */
using System;
using UnityEngine;


[AddComponentMenu("Traffic System/Pedestrian")]
public class Pedestrian : MonoBehaviour
{
	private GameObject _myGameObject;

	public int state;
	public bool isBraking;
	public bool isReversing;
	public GameObject curSegment;
	public float speed;
	public WaypointRuntime nextWaypoint;
	public WaypointRuntime curWaypoint;
	public WaypointRuntime lastWaypoint;
	public ActorPassant control;
	/// <summary>
	/// Rotation toward the current waypoint, taken at the pedestrian's own height and recomputed
	/// every step.
	/// </summary>
	private Quaternion targetDirection;
	private PassantCollider passantCollider;
	/// <summary>
	/// Position before this step's translation; on the next step CheckForCurTriggerObjects compares
	/// it with the current position to tell whether the walker moved.
	/// </summary>
	private Vector3 lastPosition;
	private bool enteringStop;
	/// <summary>
	/// Push applied after walking: it moves by collisionDirection * collisionStrenght * dt, and the
	/// strength drops by dt each step, so a strength of 0.5 at a 0.02 s step lasts 25 steps.
	/// </summary>
	public Vector3 collisionDirection;
	public float collisionStrenght;
	public Vector3 posBrakeBegin = Vector2.zero;
	public float speedBrakeBegin = -1f;
	public float safetyDistance = 25f;

	[HideInInspector]
	public bool active
	{
		get
		{
			return this.myGameObject.active;
		}
	}

	public GameObject myGameObject
	{
		get
		{
			// Caches gameObject on first access.
			if (this._myGameObject == null)
			{
				this._myGameObject = this.gameObject;
			}
			return this._myGameObject;
		}
	}

	public Pedestrian()
	{
	}

	private void Awake()
	{
		// Awake must run before Activate or FixedUpdate, because both use the cached transform and
		// control.
		this.myTransform = base.transform;
		this.control = base.transform.GetComponent(typeof(ActorPassant)) as ActorPassant;
		// Requires a child named "PassantColliderBox" that carries a PassantCollider; the
		// traffic-light and yield checks read its isColliding.
		this.passantCollider = base.transform.FindChild("PassantColliderBox").GetComponent(typeof(PassantCollider)) as PassantCollider;
	}

	private void FixedUpdate()
	{
		if (!StateMachine.GameRunning || StateMachine.GamePaused || !TrafficManager.isInitialized)
		{
			return;
		}
		// Deactivates when there is no target, below y = -10, or farther than
		// TrafficManager.activeRange from Actor.Position_2D.
		if (this.curWaypoint == null || this.myTransform.position.y < -10f || Vector3.Distance(Actor.Position_2D, this.myTransform.position) > TrafficManager.activeRange)
		{
			this.Deactivate();
			return;
		}
		// Walks only in the InWalksys state, which Activate sets.
		if (this.control.in_state != PassantBehaviorState.InWalksys)
		{
			return;
		}
		if (this.curWaypoint == null)
		{
			return;
		}
		// Runs before the speed is computed, so a Brake call made here gives this step a speed of
		// zero.
		this.CheckForCurTriggerObjects();
		Debug.DrawLine(this.myTransform.position, this.curWaypoint.position, Color.red);
		// Arrival radius is 1 unit. Stamping lastDriveByTime lets rules that watch this waypoint
		// see that it was just passed.
		if (Vector3.Distance(this.myTransform.position, this.curWaypoint.position) < 1f)
		{
			this.curWaypoint.lastDriveByTime = Time.timeSinceLevelLoad;
			this.lastWaypoint = this.curWaypoint;
			// Waypoints without a stop-node rule (index -1 or lower) always let the walker
			// advance.
			if (this.curWaypoint.ruleStopNode <= -1)
			{
				this.enteringStop = false;
			}
			if (!this.enteringStop)
			{
				// Reaching a waypoint with no chosen successor ends the walk.
				if (this.nextWaypoint == null)
				{
					this.Deactivate();
					return;
				}
				this.curWaypoint = this.nextWaypoint;
				this.nextWaypoint = this.ChooseRandomWP(this.curWaypoint.wayPoints);
				// At an exit point that has a next waypoint with successors, the walker skips one
				// more waypoint at once.
				if (this.nextWaypoint != null && this.curWaypoint.isExitPoint && this.nextWaypoint.wayPoints.Length > 0)
				{
					this.curWaypoint = this.nextWaypoint;
					this.nextWaypoint = this.ChooseRandomWP(this.curWaypoint.wayPoints);
				}
			}
		}
		// Braking gives 0, reversing gives minus half the basic speed, otherwise the basic speed
		// applies; e.g. Body_BasicSpeed 1.2 with Body_AISpeed 1 gives 1.2, or -0.6 when reversing.
		this.speed = (!this.isBraking ? (!this.isReversing ? this.control.Body_BasicSpeed * ActorPassant.Body_AISpeed : -this.control.Body_BasicSpeed * ActorPassant.Body_AISpeed * 0.5f) : 0f);
		Pedestrian pedestrian = this;
		Vector3 vector3 = new Vector3(this.curWaypoint.position.x, this.myTransform.position.y, this.curWaypoint.position.z);
		pedestrian.targetDirection = Quaternion.LookRotation(vector3 - this.myTransform.position);
		// Turns 10 * dt of the remaining angle per step, capped at 1; at a 0.02 s step that is 0.2
		// of the gap each step.
		this.myTransform.rotation = Quaternion.Slerp(this.myTransform.rotation, this.targetDirection, Mathf.Min(10f * Time.fixedDeltaTime, 1f));
		this.lastPosition = this.myTransform.position;
		// Moves along forward in world space; a negative speed moves the walker backward without
		// turning it.
		this.myTransform.Translate(this.myTransform.forward * this.speed * Time.fixedDeltaTime, Space.World);
		if (this.collisionStrenght > 0f)
		{
			this.myTransform.position = this.myTransform.position + this.collisionDirection * this.collisionStrenght * Time.fixedDeltaTime;
			this.collisionStrenght = this.collisionStrenght - Time.fixedDeltaTime;
		}
		if (this.nextWaypoint != null)
		{
			Debug.DrawLine(this.myTransform.position, this.nextWaypoint.position, Color.yellow);
		}
		// Cleared here, so Brake or Reverse must be called again on every step for their effect to
		// last.
		this.isBraking = false;
		this.isReversing = false;
		// Logs only when the walking state is about to change between Walk and Stand.
		if ((this.speed > 0f) != (this.control.Animation_InState == PassantAnimationState.Walk))
		{
			Debug.Log("Pedestrian.FixedUpdate() " + this.name + (this.speed > 0f ? " walks on at " : " waits at ") + this.myTransform.position);
		}
		this.control.Animation_InState = (this.speed > 0f ? PassantAnimationState.Walk : PassantAnimationState.Stand);
	}

	public virtual void Brake()
	{
		this.isBraking = true;
	}

	public virtual void Reverse()
	{
		this.isReversing = true;
	}

	/// <summary>
	/// If pWayPoint has no successors, curWaypoint stays null, and the next FixedUpdate deactivates
	/// the pedestrian.
	/// </summary>
	public void Activate(WaypointRuntime pWayPoint)
	{
		this.lastWaypoint = pWayPoint;
		this.curWaypoint = this.ChooseRandomWP(this.lastWaypoint.wayPoints);
		if (this.curWaypoint != null)
		{
			this.nextWaypoint = this.ChooseRandomWP(this.curWaypoint.wayPoints);
		}
		// Starts half a unit above the start waypoint.
		this.myTransform.position = this.lastWaypoint.position + new Vector3(0f, 0.5f, 0f);
		if (this.curWaypoint != null)
		{
			this.myTransform.rotation = Quaternion.LookRotation(this.curWaypoint.position - this.myTransform.position);
		}
		this.control.Animation_InState = PassantAnimationState.Walk;
		this.control.in_state = PassantBehaviorState.InWalksys;
		this.control.isPedestrian = true;
		// Stamps the start waypoint with a time of at least 1.
		this.lastWaypoint.lastDriveByTime = Mathf.Max(Time.timeSinceLevelLoad, 1f);
	}

	public void CheckForCurTriggerObjects()
	{
		// At a traffic-light waypoint whose pedestrian signal says stop, the walker brakes unless
		// its collider box is touching something; the return also skips the stuck check below.
		if (this.curWaypoint.ruleTrafficLight > -1 && !LevelArea.GetTrafficLightPassantGo(this.curWaypoint.areaID, this.curWaypoint.ruleTrafficLight) && !this.passantCollider.isColliding)
		{
			this.Brake();
			this.curWaypoint.lastDriveByTime = Time.timeSinceLevelLoad;
			return;
		}
		else if (this.curWaypoint.ruleYieldRightOfWay != null && this.curWaypoint.ruleYieldRightOfWay.watchPoints.Length > 0 && this.curWaypoint.ruleYieldRightOfWay.watchPoints[0] != null)
		{
			this.curWaypoint.lastDriveByTime = Time.timeSinceLevelLoad;
			Debug.DrawLine(this.myTransform.position, this.curWaypoint.ruleYieldRightOfWay.watchPoints[0].position, Color.green);
			RaycastHit raycastHit = new RaycastHit();
			// Casts up to 11 units toward the first watch point on layers 12 and 15, and brakes if
			// the hit object's tag contains "Car".
			if (!this.passantCollider.isColliding && Physics.Raycast(this.myTransform.position, this.curWaypoint.ruleYieldRightOfWay.watchPoints[0].position - this.myTransform.position, out raycastHit, 11f, (int)LayerManager.CreateInclusiveMask(new int[] { 12, 15 })) && raycastHit.collider.transform.tag.Contains("Car"))
			{
				this.Brake();
				return;
			}
		}
		// Moved less than 0.002 units since the position saved before the previous step's
		// translation.
		if (Vector3.Distance(this.lastPosition, this.myTransform.position) < 0.002f)
		{
			// With at most one successor, searches the segment for the nearest sidewalk or
			// public-place waypoint that is not lastWaypoint, does not lead straight back to it
			// and does not come from it. The first match is taken, and only a strictly closer one
			// replaces it. Candidates need a non-empty wayPoints array.
			if (this.lastWaypoint.wayPoints.Length <= 1)
			{
				WaypointRuntime nearest = null;
				WaypointRuntime[] wayPoints = this.lastWaypoint.StreetSegment.wayPoints;
				int index = 0;
				while (index < wayPoints.Length)
				{
					WaypointRuntime candidate = wayPoints[index];
					if (nearest != null || candidate == this.lastWaypoint || (candidate.lane != laneType.LanePedestrian && candidate.lane != laneType.LanePublicPlace) || (candidate.wayPoints[0] == null || candidate.wayPoints[0] == this.lastWaypoint || !(candidate.previousWayPoint != this.lastWaypoint)))
					{
						if (nearest != null && candidate != this.lastWaypoint && (candidate.lane == laneType.LanePedestrian || candidate.lane == laneType.LanePublicPlace) && Vector3.Distance(this.lastWaypoint.position, candidate.position) < Vector3.Distance(this.lastWaypoint.position, nearest.position) && candidate.wayPoints[0] != null && candidate.wayPoints[0] != this.lastWaypoint && candidate.previousWayPoint != this.lastWaypoint)
						{
							nearest = candidate;
						}
						index++;
					}
					else
					{
						nearest = candidate;
						index++;
					}
				}
				// If nothing qualifies, the current targets stay as they are.
				if (nearest != null)
				{
					this.curWaypoint = nearest;
					this.nextWaypoint = this.ChooseRandomWP(this.curWaypoint.wayPoints);
				}
			}
			else
			{
				// With several successors, the walker heads back to lastWaypoint, and the next
				// waypoint is drawn again from its successors.
				this.curWaypoint = this.lastWaypoint;
				this.nextWaypoint = this.ChooseRandomWP(this.curWaypoint.wayPoints);
			}
		}
	}

	/// <summary>
	/// With several choices it redraws until the lane is a sidewalk or public place; a list with
	/// none of those keeps the first draw.
	/// </summary>
	public WaypointRuntime ChooseRandomWP(WaypointRuntime[] pWayPoints)
	{
		// The result is held in a field and reset on every call.
		this.result = null;
		if (pWayPoints == null || pWayPoints.Length <= 0)
		{
			return null;
		}
		// A single entry is returned as it is, even if it is null or not a sidewalk.
		if (pWayPoints.Length <= 1)
		{
			this.result = pWayPoints[0];
		}
		else
		{
			this.result = pWayPoints[UnityEngine.Random.Range(0, pWayPoints.Length)];
			// Counting suitable entries first keeps the redraw loop from spinning forever when
			// none exist.
			int suitable = 0;
			for (int i = 0; i < pWayPoints.Length; i++)
			{
				if (pWayPoints[i] != null && (pWayPoints[i].lane == laneType.LanePedestrian || pWayPoints[i].lane == laneType.LanePublicPlace))
				{
					suitable++;
				}
			}
			while (suitable > 0 && (this.result == null || (this.result.lane != laneType.LanePedestrian && this.result.lane != laneType.LanePublicPlace)))
			{
				this.result = pWayPoints[UnityEngine.Random.Range(0, pWayPoints.Length)];
			}
		}
		return this.result;
	}

	public void Deactivate()
	{
		Debug.Log("Pedestrian.Deactivate() " + this.name + " at " + this.myTransform.position);
		// Hides the object and all its children and parks it at the origin; FixedUpdate returns
		// right after calling this.
		base.gameObject.SetActiveRecursively(false);
		this.myTransform.position = Vector3.zero;
		TrafficManager.curPassants--;
	}

	private Transform myTransform;
	private WaypointRuntime result;
}
