/*
 * Holds the state and behaviour shared by the two controllable characters, a driver and a
 * collector, most of it in static fields that only one of them uses at a time. StartGame and
 * SetActor pick which actor has control from ControlCollector, turn the other's head controller
 * off and point the camera at the chosen one. The static Position, InitialPosition and similar
 * properties read the subclasses' static fields, so callers get the controlled actor's values.
 * Animation helpers run as coroutines and use IsInAnimation to keep two actions from overlapping.
 * Each walking step goes through UpdateMovement, which holds the actor inside an optional radius
 * around a marked point.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Actor/Base Actor")]
public class Actor : MonoBehaviour
{
	public const float	k_IdleInterval		= 10.0f;

	public static ActorPlayer	Driver;
	public static ActorCollector Collector;
	public static bool	ControlCollector;
	public static bool LockDriver;
	public static CameraMode	CollectorView	= CameraMode.Walking3rd;
	public static CameraMode	DriverView		= CameraMode.Walking3rd;
	
	[HideInInspector]
	public bool			isInVehicle;

	public bool			isOnVehicle;

	[HideInInspector]
	public AudioSource	Audio;
	
	/// <summary>
	/// Returns the collector while ControlCollector is set, otherwise the driver.
	/// </summary>
	public static Actor Current
	{
		get
		{
			if (ControlCollector)
				return Collector;
			return Driver;
		}
	}

	public void Activate()
	{
		headController.enabled = true;
	}

	public void Deactivate()
	{
		headController.enabled = false;
	}

	public static void StartGame()
	{
		SetActor();
	}

	public static void	Reset()
	{
		ControlCollector = false;
		CollectorView = CameraMode.Walking3rd;
		DriverView = CameraMode.Walking3rd;
		LockDriver = false;
		_RadiusLimit = false;
	}

	/// <summary>
	/// Stores the camera's current mode as the view of the actor losing control, so switching back
	/// restores that view. If collector control is asked for with no collector, the flag is cleared
	/// and the call repeats once through the driver branch. Driver must be set before this runs.
	/// </summary>
	public static void	SetActor()
	{
		if (ControlCollector)
		{
			if (Collector == null)
			{
				ControlCollector=false;
				SetActor();
				return;
			}
			DriverView = CameraControl.inState;
			Driver.Deactivate();
			Collector.Activate();
			SetupCamera(Collector, CollectorView, null);
		}
		else
		{
			CollectorView = CameraControl.inState;
			if (Collector)
				Collector.Deactivate();
			Driver.Activate();
			SetupCamera(Driver, DriverView, null);
		}
	}

	public static Vector3	InitialPosition
	{
		get { return ControlCollector ? ActorCollector._InitialPosition : ActorPlayer._InitialPosition; }
	}

	public static Quaternion	InitialRotation
	{
		get { return ControlCollector ? ActorCollector._InitialRotation : ActorPlayer._InitialRotation; }
	}

	public static Vector3	Position
	{
		get { return ControlCollector ? ActorCollector._Position : ActorPlayer._Position; }
	}

	public static Vector3 Position_2D
	{
		get { return ControlCollector ? ActorCollector._Position_2D : ActorPlayer._Position_2D; }
	}

	/// <summary>
	/// Both actors get the same start point. The 2D copies keep x and z and fix y at 1.0, so a
	/// start of (4, 7, 2) gives a Position_2D of (4, 1, 2). The radius limit is switched off and
	/// its last valid point restarts here.
	/// </summary>
	public static void	SetPlayerPosition(Vector3 startPosition)
	{
		ActorPlayer._InitialPosition = startPosition;
		ActorPlayer._Position = startPosition;
		ActorPlayer._Position_2D = startPosition;
		ActorPlayer._Position_2D.y = 1.0f;
		
		ActorCollector._InitialPosition = startPosition;
		ActorCollector._Position = startPosition;
		ActorCollector._Position_2D = startPosition;
		ActorCollector._Position_2D.y = 1.0f;
		
		_RadiusLimit = false;
		_RadiusLimitLast = ActorPlayer._Position;
	}
	
	/// <summary>
	/// Does nothing when no camera exists. Otherwise it saves the mode as this actor's view, fills
	/// the camera's look-at slots with the actor's eye or head bone and applies the mode. When a
	/// truck is given, slots 6 to 8 follow the truck and slot 9 follows its markerBack.
	/// </summary>
	public static void SetupCamera(Actor actor, CameraMode mode, Truck truck)
	{
		if (CameraControl.current == null)
			return;
		if (actor == Driver)
			DriverView = mode;
		else if (actor == Collector)
			CollectorView = mode;
		CameraControl.lookAtObjects[1]	= actor.eyeBone;
		CameraControl.lookAtObjects[5]	= actor.eyeBone;
		CameraControl.lookAtObjects[4]	= actor.eyeBone;
		CameraControl.lookAtObjects[3]	= actor.eyeBone;
		CameraControl.lookAtObjects[6]	= truck == null ? actor.headBone : truck.transform;
		CameraControl.lookAtObjects[2]	= actor.headBone;
		CameraControl.lookAtObjects[7]	= truck == null ? actor.headBone : truck.transform;
		CameraControl.lookAtObjects[8]	= truck == null ? actor.headBone : truck.transform;
		CameraControl.lookAtObjects[9]	= truck == null ? actor.headBone : truck.markerBack;
		CameraControl.current.SetState(mode, true);
	}

	[HideInInspector]
	public bool debug;

	public SkinnedMeshRenderer	body;

	[HideInInspector]
	public bool				isReady;
	
	protected HeadLookController headController;

	protected float originalTorsoResponsiveness;

	protected float reducedTorsoResponsiveness;

	[HideInInspector]
	Transform			_myTransform;
	
	public Transform eyeBone;
	public Transform headBone;
	public Projector Shadow;

	public Transform bodyRig;
	protected Vector3 bodyRig_origin;

	public Transform feet;
	protected Vector3 feet_origin;
	protected Vector3 feetOffset;
	public Transform passantCollider;

	protected string[] idleAnims = { "lookdown", "lookup", "lookaround", "watch" };

	protected AnimationConstraint constrainFeetLevel;

	[HideInInspector]
	public Animation	myAnimation;

	[HideInInspector]
	public Vector3		SteeringWheelRotation;

	public bool			IsInAnimation;
	protected AnimationState Animation_action;

	public int lastIdleAnim;
	public float idleTime;

	
	static int			carryTransitDirection;
	
	protected static string ANM_turnLeft = "turnLeft";
	protected static string ANM_turnRight = "turnRight";

	protected static string ANM_drive = "driveIdle";
	protected static float ANM_driveSpeed = 0.1f;

	protected static string ANM_Stand = "breathe";
	protected static string ANM_Walk = "walk";
	
	protected static string ANM_GetOn = "geton";
	protected static string ANM_JumpOut = "jumpout";
	
	static string oldAnm_Stand;
	static string oldAnm_Walk;
	
	protected string[] anims_Walk = { "walk", "tank_hosewalk", "walk", "walk", "walk", "palletjack_pull" };
	protected string[] anims_Idle = { "breathe", "tank_hoseidle", "breathe", "breathe", "breathe", "palletjack_still" };
	static string carryTransit = "";

	static Carrying			_carryMode;
	
	string animBeforeAction;

	static Vector3 focusTarget;
	static Vector3 focusEuler;

	public delegate void MovementFunction();
	protected MovementFunction Movement;

	public bool isMoving;

	/// <summary>
	/// Restores the static animation names to their defaults and clears the carry mode. The
	/// per-instance anims_Walk and anims_Idle arrays are left as they are.
	/// </summary>
	public static void ResetAnimation()
	{
		_carryMode = Carrying.nothing;
		
		Actor.ANM_turnLeft = "turnLeft";
		Actor.ANM_turnRight = "turnRight";

		Actor.ANM_drive = "driveIdle";
		ANM_driveSpeed = 0.1f;

		Actor.ANM_Stand = "breathe";
		Actor.ANM_Walk = "walk";
		
		Actor.ANM_GetOn = "geton";
		Actor.ANM_JumpOut = "jumpout";
	}

	/// <summary>
	/// The mode's integer value is the index into both arrays, which have six entries each, so the
	/// enum value must be below six.
	/// </summary>
	public void SetCarryModeAnims(Carrying mode, string aWalk, string aIdle)
	{
		anims_Idle[(int)mode] = aIdle;
		anims_Walk[(int)mode] = aWalk;
	}

	/// <summary>
	/// Stores the transit clip and its direction in statics read by the coroutine. It returns the
	/// transit clip's length, or 0 with no transit, so the caller can wait until the change ends.
	/// </summary>
	public float SetCarryMode(Carrying mode, string transit = "", int transitDir = 1)
	{
		Debug.Log("Actor.Driver.SetCarryMode() "+mode.ToString());
		
		carryTransit = transit;
		carryTransitDirection = transitDir;

		_carryMode = mode;
		StartCoroutine(_SetCarryMode());
		return transit!="" ? myAnimation[transit].length : 0.0f;
	}

	/// <summary>
	/// Switches the shared stand and walk clip names to the entries for the current carry mode,
	/// plays the transit clip if one is given, then cross-fades into the new idle.
	/// </summary>
	IEnumerator _SetCarryMode()
	{
		oldAnm_Stand = ANM_Stand;
		oldAnm_Walk = ANM_Walk;
		
		ANM_Stand = anims_Idle[(int)_carryMode];
		ANM_Walk = anims_Walk[(int)_carryMode];
		
		if (carryTransit != "")
		{
			yield return StartCoroutine(Animation_SetAction(carryTransit, carryTransitDirection, ANM_Stand));
		}

		myAnimation.CrossFade(ANM_Stand);
	}

	/// <summary>
	/// Exits at once if another action is running. It plays the clip, waits its length plus 0.25 s,
	/// then fades back to whichever of drive, stand or walk was playing first. If none of them was
	/// playing, animBeforeAction keeps the value from the previous action.
	/// </summary>
	public IEnumerator Animation_SetAction(string anim)
	{
		if (IsInAnimation)
			yield break;

		Debug.Log("[PLAYER DRIVER] Animation Action "+anim);

		Animation_action = myAnimation[anim];
	
		if (myAnimation.IsPlaying(ANM_drive))
			animBeforeAction = ANM_drive;
		else if (myAnimation.IsPlaying(ANM_Stand))
			animBeforeAction = ANM_Stand;
		else if (myAnimation.IsPlaying(ANM_Walk))
			animBeforeAction = ANM_Walk;

		IsInAnimation=true;
		myAnimation.CrossFade(Animation_action.name, 0.5f);

		yield return new WaitForSeconds(Animation_action.length+0.25f);

		myAnimation.CrossFade(animBeforeAction, 0.5f);

		IsInAnimation=false;

		Animation_action = null;
	}

	/// <summary>
	/// Like the single-argument version, but a negative dir plays the clip backwards from its end
	/// by flipping the sign of its speed. A positive dir makes the speed positive again and starts
	/// at 0. If no known clip is playing, it returns to the clip named by returnto.
	/// </summary>
	public IEnumerator Animation_SetAction(string anim, int dir, string returnto)
	{
		if (IsInAnimation)
			yield break;

		Debug.Log("[PLAYER DRIVER] Animation Action "+anim);

		Animation_action = myAnimation[anim];

		if (dir < 0)
		{
			Animation_action.time = Animation_action.length;
			if (Animation_action.speed > 0)
				Animation_action.speed = -Animation_action.speed;
		}
		else
		{
			Animation_action.time = 0.0f;
			if (Animation_action.speed < 0)
				Animation_action.speed = -Animation_action.speed;
		}
	
		if (myAnimation.IsPlaying(ANM_drive))
			animBeforeAction = ANM_drive;
		else if (myAnimation.IsPlaying(ANM_Stand))
			animBeforeAction = ANM_Stand;
		else if (myAnimation.IsPlaying(ANM_Walk))
			animBeforeAction = ANM_Walk;
		else
			animBeforeAction = returnto;

		IsInAnimation=true;
		myAnimation.Stop(animBeforeAction);
		myAnimation.Blend(Animation_action.name, 1.0f, 0.5f);
		myAnimation.Play(Animation_action.name);
		
		yield return new WaitForSeconds(Animation_action.length+0.25f);

		myAnimation.CrossFade(animBeforeAction, 0.5f);

		IsInAnimation=false;

		Animation_action = null;
	}
	
	protected virtual void Animation_Ini()
	{
	}

	/// <summary>
	/// Both focus variants store the target position and a rotation that keeps the current x and z
	/// angles and takes yEuler as the new heading. The statics are shared, so only one focus move
	/// should run at a time.
	/// </summary>
	public IEnumerator Animation_FocusPosition(Vector3 pos, float yEuler)
	{
		focusTarget = pos;
		focusEuler = myTransform.eulerAngles;
		focusEuler.y = yEuler;

		yield return StartCoroutine(_Animation_FocusPosition(true));
		yield break;
	}

	public IEnumerator Animation_FocusPosition_WithoutAnim(Vector3 pos, float yEuler)
	{
		focusTarget = pos;
		focusEuler = myTransform.eulerAngles;
		focusEuler.y = yEuler;

		yield return StartCoroutine(_Animation_FocusPosition(false));
		yield break;
	}

	/// <summary>
	/// The blend factor grows by twice the frame time, so the move takes about half a second. At 60
	/// fps that is about 0.033 per frame, roughly 30 frames. Angles use LerpAngle so a turn from
	/// 350 to 10 degrees goes through 0 rather than back through 180.
	/// </summary>
	IEnumerator _Animation_FocusPosition(bool anim)
	{
		IsInAnimation=true;

		if (anim)
		{
			myAnimation.CrossFade(Actor.ANM_Walk);
			myAnimation[Actor.ANM_Walk].speed=1.15f;
			yield return new WaitForSeconds(0.2f);
		}

		float lerp = 0.0f;
		Vector3 lerpOrigin = myTransform.position;
		Vector3 lerpEulerOrigin = myTransform.eulerAngles;
		Vector3 lerpEuler = lerpEulerOrigin;

		while (lerp < 1.0f)
		{
			lerp += Time.deltaTime*2.0f;
			myTransform.position = MathS.Vector3Lerp(lerpOrigin, focusTarget, lerp);
			
			lerpEuler.x = Mathf.LerpAngle(lerpEulerOrigin.x, focusEuler.x, lerp);
			lerpEuler.y = Mathf.LerpAngle(lerpEulerOrigin.y, focusEuler.y, lerp);
			lerpEuler.z = Mathf.LerpAngle(lerpEulerOrigin.z, focusEuler.z, lerp);

			myTransform.eulerAngles = lerpEuler;
			yield return null;
		}

		IsInAnimation = false;
	}

	public void Animation_DebugPlay(string anim)
	{
		if (myAnimation.IsPlaying(anim))
			myAnimation.Stop();
		else
			myAnimation.CrossFade(anim);
	}

	PlayerMovement _movementMode = PlayerMovement.AllDirectionsByKeys;
	/// <summary>
	/// Assigning a mode also sets the Movement delegate that UpdateMovement calls. Any value other
	/// than the two key-based modes only logs an error and leaves Movement unchanged, so Movement
	/// must have been assigned before the first UpdateMovement.
	/// </summary>
	public PlayerMovement		MovementMode
	{
		get { return _movementMode; }
		set
		{
			_movementMode = value;

			if (_movementMode == PlayerMovement.AllDirectionsByKeys)
				Movement = Movement_AllDirectionsByKeys;
			else if (_movementMode == PlayerMovement.AllDirectionsByKeys_Backwards)
				Movement = Movement_AllDirectionsByKeys_Backwards;
			else
				Debug.LogError("ActorPlayer.MovementMode not valid");
		}
	}

	/// <summary>
	/// Chooses input entry names by game mode. Axes are ordered up/down, then left/right, and keys
	/// forward, back, left, right, so movement code can read them by position.
	/// </summary>
	public void SetInputScheme()
	{
		if (StateMachine.GameMode == GameMode.Forklift)
		{
			InputAxes = new string[] { "forklift.drive.axis.updown", "forklift.drive.axis.leftright" };
			InputKeys = new string[] { "forklift.drive.up", "forklift.drive.down", "forklift.drive.left", "forklift.drive.right" };
		}
		else
		{
			InputAxes = new string[] { "ego.move.axis.updown", "ego.move.axis.leftright" };
			InputKeys = new string[] { "ego.move.forward", "ego.move.back", "ego.move.left", "ego.move.right" };
		}
	}

	/// <summary>
	/// Places the actor one unit above the named child of /LevelBounds and turns the radius limit
	/// off.
	/// </summary>
	public void MoveToArea(string obj)
	{
		Vector3 pos = GameObject.Find("/LevelBounds/"+obj).transform.position + Vector3.up;
		transform.position = pos;
		SetRadiusLimit(false);
	}

	public virtual void Movement_AllDirectionsByKeys()
	{
	}

	public virtual void Movement_AllDirectionsByKeys_Backwards()
	{
	}

	public virtual void Movement_ForwardByKeysOrMouse()
	{
	}

	/// <summary>
	/// One walking step of the actor in control: runs its Movement, then keeps it inside the
	/// radius limit while that is on (back to the last point inside, and the limit mark shown).
	/// Returns the actor's position after the step.
	/// </summary>
	protected Vector3 UpdateMovement()
	{
		Movement();

		if (_RadiusLimit)
		{
			// Only horizontal distance counts. With origin (0,0,0), limit 10 and position
			// (12,0,5), the offset length is 13. The point on the edge is then (9.23, y, 3.85),
			// but with RadiusResetToLast on the actor returns to the last position it held inside.
			Vector3 offset = myTransform.position - _RadiusLimitOrigin;
			offset.y = 0.0f;
			if (offset.magnitude > RadiusLimitValue)
			{
				_RadiusLimitMarker.active = true;
				Vector3 inside = _RadiusLimitOrigin + offset.normalized * RadiusLimitValue;
				inside.y = myTransform.position.y;
				myTransform.position = RadiusResetToLast ? _RadiusLimitLast : inside;
			}
			else
			{
				_RadiusLimitLast = myTransform.position;
			}
		}
		return myTransform.position;
	}

	[HideInInspector]
	public bool			_MeshVisible=true;
	public static bool	ActorsVisible=true;
	/// <summary>
	/// An actor is visible only while both the global flag and its own flag are true.
	/// </summary>
	public bool			MeshVisible
	{
		get { return ActorsVisible && _MeshVisible; }
	}

	[HideInInspector]
	public Vector3		Physics_Movement;
	[HideInInspector]
	public CharacterController		Physics_Controller;
	protected string[]		InputAxes;
	protected string[]		InputKeys;
	[HideInInspector]
	public float			Physics_WalkSpeed=47;

	public static float		RadiusLimitValue = k_IdleInterval;
	public static bool		RadiusResetToLast = true;

	public static bool		RadiusLimit	{ get { return _RadiusLimit; }}
	protected static bool	_RadiusLimit;
	
	protected static Vector3	_RadiusLimitOrigin;
	
	protected static Vector3	_RadiusLimitLast;

	protected static GameObject	_RadiusLimitMarker;

	/// <summary>
	/// Turning the limit on places the marker at the controlled actor's position, scaled flat by
	/// RadiusLimitValue times k_IdleInterval, which is 100 in x and z with the defaults. The marker
	/// is shown only once the actor crosses the edge. Turning it off hides the marker and resets
	/// RadiusLimitValue to k_IdleInterval, so a custom radius has to be set again before each
	/// activation.
	/// </summary>
	public static void SetRadiusLimit(bool state)
	{
		_RadiusLimit = state;
		_RadiusLimitLast = Position;

		if (_RadiusLimit)
		{
			_RadiusLimitOrigin = Position;
			_RadiusLimitMarker.transform.position = _RadiusLimitOrigin;
			
			_RadiusLimitMarker.transform.localScale = (new Vector3(1.0f, 0.025f, 1.0f)) * RadiusLimitValue * Actor.k_IdleInterval;
		}
		else
		{
			_RadiusLimitMarker.active = false;
			RadiusLimitValue = k_IdleInterval;
		}
	}

	public static ResourceContainer		PlayerVariations { get { return GameplaySettings.Current.DriverVariations; }}
	public static ResourceContainer		PlayerVariations_Bump { get { return GameplaySettings.Current.DriverVariationsBump; }}
	
	/// <summary>
	/// Does nothing without a current profile. The secondary skin picks a random variation, while
	/// the primary uses the profile's character ID minus one. The bump map is looked up by the
	/// variation id cut before its last underscore, so an id like a_b_c uses a_b.
	/// </summary>
	public static void		SetSkinTexture(Material mat, bool secondary)
	{
		if (Profile.CurrentID < 0)
			return;

		int charID = secondary ? Random.Range(0, (PlayerVariations.contents.Length)) : Profile.Current.playerCharacterID - 1;
		
		string id = PlayerVariations.contents[charID].id;
		if (id.Contains("_"))
			id = id.Remove(id.LastIndexOf("_"));

		mat.mainTexture = PlayerVariations.contents[charID].asset as Texture2D;
		mat.SetTexture("_BumpMap", PlayerVariations_Bump.GetAsset(id) as Texture2D);
	}

	private static GameObject		hitObject	= null;
	private static int				hitCounter	= 0;
	private static Vector3			hitPositon	= new Vector3();

	/// <summary>
	/// Caches the transform on first use.
	/// </summary>
	public Transform		myTransform
	{
		get
		{
			if (_myTransform == null)
				_myTransform = transform;
			return _myTransform;
		}
	}

	public bool displayShadow { set { if (Shadow != null) Shadow.gameObject.active = value; } }


	/// <summary>
	/// Counts hits against the same object on layer 11 while the controlled actor's 2D position
	/// stays within 0.1 units of where contact began. Moving farther, or touching a different
	/// object, restarts the count. On the 60th hit in a row the collision is suspended through
	/// AvoidStuck and tracking starts over.
	/// </summary>
	void	OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (!isMoving)
			return;
		
		if (hit.gameObject.layer == 11)
		{
			if (hit.gameObject != hitObject)
			{
				hitCounter = 0;
				hitPositon = Position_2D;
			}
			
			if (Vector3.Distance(hitPositon, Position_2D) > 0.1f)
			{
				hitCounter = 0;
				hitObject = null;
				return;
			}

			hitObject = hit.gameObject;
			hitCounter ++;
			
			if (hitCounter > 59)
			{
				StartCoroutine(AvoidStuck(hitObject));	// ignore the collision for 1sec
				hitObject = null;
			}
		}
	}
	/// <summary>
	/// Turns collision between the object and this actor's controller off, waits, then turns it
	/// back on. The object needs a collider.
	/// </summary>
	protected IEnumerator AvoidStuck(GameObject obj)
	{
		Debug.LogWarning("ActorPlayer.AvoidStuck() "+obj.name);
		Physics.IgnoreCollision(obj.collider, Physics_Controller);
		
		yield return new WaitForSeconds(1.0f);
		
		Physics.IgnoreCollision(obj.collider, Physics_Controller, false);
	}
}
