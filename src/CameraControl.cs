/*
 * Drives a Unity camera through a set of modes (free debug flight, first and third person on foot,
 * cockpit views, orbit, follow, top, back, focus and cutscene), and also keeps its render
 * distances and ambient sound. Much of the result is published in static fields. Initialize must
 * run once after Awake; until it sets isReady, FixedUpdate does nothing. SetState switches mode by
 * running the matching SetState_ preset, which loads limits, speeds, starting angles and a zoom
 * goal. Each FixedUpdate then reads input in the matching UpdateState_ method, which writes
 * targetPosition and targetRotation (in most modes after UpdateValues has damped radius and angles
 * against raycast obstacles), and finally moves the transform toward those targets.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Script the Camera Control(with unity Camera)
/// using by for example a third person game
/// </summary>
[AddComponentMenu("Controller/Camera Control")]
public class CameraControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance whose Awake ran last; the static helpers (SetCutscene, Jump,
    /// SetState_Last, ChangeAmbient, Unparent, Reparent) all go through it, so an Awake must have
    /// run first.
    /// </summary>
    public static CameraControl current = null;

    // 
    // Static attributes
    // 

    public static Vector3				position										= Vector3.zero;
    /// <summary>
    /// position is the camera's world position sampled each ready FixedUpdate; lastPosition keeps
    /// the previous sample so delta can be derived.
    /// </summary>
    private static Vector3				lastPosition									= Vector3.zero;

    /// <summary>
    /// Distance between the last two samples; it is sampled before the pause check, so it is still
    /// updated while the game is paused.
    /// </summary>
    public static float					delta											= 0.0f;

    /// <summary>
    /// Far clip distance derived by the CullingDistanceLevel setter; it stays 0 until that setter
    /// runs, and Initialize copies it to the camera's farClipPlane.
    /// </summary>
    public static float					cullingDistance									= 0;

    /// <summary>
    /// Recomputed each unpaused FixedUpdate from whether the camera position lies inside the player
    /// vehicle's collider bounds; it picks the ambient volume.
    /// </summary>
    public static bool					IsInsideVehicle;
    /// <summary>
    /// Lets other code suppress EnablePlayerHeadRotation even in the modes that would otherwise
    /// allow it.
    /// </summary>
    public static bool					DisablePlayerHeadRotation;

    /// <summary>
    /// Gets or sets the culling distance(distance rendered) level(minimum 1).
    /// </summary>
    /// <value>The culling distance level.</value>
    public static int CullingDistanceLevel
    {
        // Returns 0 until the setter has run once, because the backing field starts at its
        // default.
        get
        {
            return _cullingDistanceLevel;
        }
        set
        {
            // Levels below 1 are raised to 1, so the interpolation factor on the next line is
            // never below 1/3.
            _cullingDistanceLevel							= Mathf.Max(value, 1);
            // The factor is level / 3: level 1 gives 0.333, level 3 gives 1.0 (the 500 end), and
            // level 6 gives 2.0, beyond the 0 to 1 range.
            cullingDistance									= MathS.LerpUnclamped(250, 500, _cullingDistanceLevel / 3.0F);

            // reset all layer clip distances
            for (int i = 0; i < cullDistances.Length; i++)
            {
                // Every one of the 32 entries (one per Unity layer) first gets the full distance;
                // the lines below then override selected layers.
                cullDistances[i]							= cullingDistance;
            }

            // reduce decor props
            cullDistances[(int)Layer.DecorProjectedSnow]	= cullingDistance * 0.6F;
            // Decor layers are cut at 60 to 90 percent; with cullingDistance 500,
            // DecorProjectedSnow ends at 300, DecorPropsBig at 450, DecorProps at 350 and TSFRocks
            // at 375.
            cullDistances[(int)Layer.DecorPropsBig]			= cullingDistance * 0.9F;
            cullDistances[(int)Layer.DecorProps]			= cullingDistance * 0.7F;
            cullDistances[(int)Layer.TSFRocks]				= cullingDistance * 0.75F;

            // cull players and NPCs sooner
            cullDistances[(int)Layer.Players]				= cullingDistance * 0.5F;
            cullDistances[(int)Layer.Vehicles] 				= cullingDistance * 0.5F;
            cullDistances[(int)Layer.Default]				= cullingDistance * 0.5F;
            cullDistances[(int)Layer.NPC]					= cullingDistance * 0.5F;
            // Flares use a fixed 10 units whatever the level.
            cullDistances[(int)Layer.Flares]				= 10.0F;

            // cull pickups sooner
            cullDistances[(int)Layer.Pickups]				= cullingDistance * 0.5F;

            // reduce far background visibility
            cullDistances[(int)Layer.DecorProps75]			= cullingDistance * 0.75F;
            // HUDbackground is limited to a tenth, for example 50 when the full distance is 500.
            cullDistances[(int)Layer.HUDbackground]			= cullingDistance * 0.1F;

            // Before Awake assigns Camera, the values stay only in the static fields; Initialize
            // pushes them to the camera later.
            if (Camera != null)
            {
                Camera.farClipPlane							= cullingDistance;
                Camera.layerCullDistances					= cullDistances;
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether this camera will see the vehicle cockpit.
    /// </summary>
    /// <value><c>true</c> if camera inside cockpit; otherwise, <c>false</c>.</value>
    public static bool IsInsideCockpit
    {
        get
        {
            // True only in a cockpit mode while the player has a cockpit; a cockpit mode with no
            // cockpit reports false.
            return (inState == CameraMode.Cockpit3rd || inState == CameraMode.Cockpit1st)
                   && ActorPlayer.Cockpit != null;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the player should look where they look with their head model.
    /// Generally look-at is only enabled in cockpit third person camera.
    /// </summary>
    /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
    public static bool EnablePlayerHeadRotation
    {
        get
        {
            // Head look is allowed in cockpit third person and walking third person, and
            // DisablePlayerHeadRotation overrides both.
            return (inState == CameraMode.Cockpit3rd || inState == CameraMode.Walking3rd) && !DisablePlayerHeadRotation;
        }
    }

    /// <summary>
    /// isLocked is overwritten each unpaused FixedUpdate from setLocked or Gameplay.LockCamera, so
    /// a direct write lasts one step at most; setLocked is the value that persists.
    /// </summary>
    public static bool isLocked                 = false;
    public static bool setLocked                = false;

    /// <summary>
    /// True in both cockpit modes, without the cockpit presence check that IsInsideCockpit makes.
    /// </summary>
    public static bool IsInEgoMode
    {
        get
        {
            return inState == CameraMode.Cockpit3rd || inState == CameraMode.Cockpit1st;
        }
    }

    /// <summary>
    /// One target transform per CameraMode, indexed by the mode's integer value; Awake allocates 11
    /// slots, one for each mode handled in the switches.
    /// </summary>
    public static Transform[] lookAtObjects;
    
    public static Transform lookAtObject
    {
        get
        {
            // Reads the slot of the current mode, so it depends on Awake having allocated the
            // array; an unset slot is returned as null.
            return lookAtObjects[(int) inState];
        }
    }

    public static float LookAtDistance
    {
        get
        {
            // 0 when the current mode has no target, otherwise the distance from the last sampled
            // camera position.
            return (lookAtObject != null ? Vector3.Distance(lookAtObject.position, position) : 0.0F);
        }
    }

    /// <summary>
    /// Current mode; lastState holds the mode before the most recent change so SetState_Last can
    /// return to it.
    /// </summary>
    public static CameraMode inState = CameraMode.Debug;
    private static CameraMode lastState = CameraMode.Debug;

    /// <summary>
    /// Written by each UpdateState_ method except Debug, and consumed at the end of FixedUpdate,
    /// which snaps or lerps the transform toward it.
    /// </summary>
    public static Vector3 targetPosition = Vector3.zero;
    /// <summary>
    /// Scratch values shared by several methods; they carry nothing meaningful between calls.
    /// </summary>
    private static Vector3 tmpPosition = Vector3.zero;

    public static Quaternion targetRotation = Quaternion.identity;

    private float[] save_rotation_X;
    private float[] save_rotation_Y;
    private float[] save_distance;

    // 
    // Editor attributes
    // 

    [HideInInspector]
    public bool isReady = false;
    /// <summary>
    /// Starting angles loaded by each preset; Focus also adds ini_rotation_X as a permanent yaw
    /// offset every step.
    /// </summary>
    public float ini_rotation_X     = 0.0F;
    public float ini_rotation_Y     = 0.0F;
    /// <summary>
    /// rotation_new_* are the input-driven goal angles in degrees (yaw in X, pitch in Y);
    /// rotation_* are the angles actually used, eased toward the goals in UpdateValues or copied
    /// directly in the first-person modes.
    /// </summary>
    public float rotation_new_X     = 0.0F;
    public float rotation_new_Y     = 0.0F;
    public float rotation_X         = 0.0F;
    public float rotation_Y         = 0.0F;
    /// <summary>
    /// Degrees per unit of raw mouse axis; every preset except Debug overwrites them.
    /// </summary>
    public float sensitivity_X      = 10.0F;
    public float sensitivity_Y      = 10.0F;
    /// <summary>
    /// speed_X scales debug panning, zooming and rotation.
    /// </summary>
    public float speed_X            = 0.5F;
    public float speed_Y            = 0.5F;
    /// <summary>
    /// A scroll step changes distance_new by axis × speed_Z × facZoom; with axis 0.1, speed_Z 1 and
    /// facZoom 40 it moves by 4.
    /// </summary>
    public float speed_Z            = 1.5F;
    /// <summary>
    /// Limits applied through ClampAngle; presets narrow them, and Top sets both pitch limits to
    /// 80.
    /// </summary>
    public float minimum_X          = -360.0F;
    public float maximum_X          = 360.0F;
    public float minimum_Y          = -60.0F;
    public float maximum_Y          = 60.0F;
    /// <summary>
    /// Eye offset in the actor's local frame, used only by the cockpit modes.
    /// </summary>
    public float eye_Z              = 0.0F;
    public float eye_Y              = 0.0F;
    public float eye_X              = 0.0F;
    /// <summary>
    /// distance is the damped orbit radius in use; distance_new is the zoom goal, kept within
    /// distance_min and distance_max.
    /// </summary>
    public float distance           = 10.0F;
    public float distance_new       = 10.0F;
    public float distance_max       = 10.0F;
    public float distance_min       = 1.0F;
    /// <summary>
    /// Rates multiplied by the time step in UpdateValues; larger values reach the goal faster.
    /// </summary>
    public float Damping_X          = 2.0F;
    public float Damping_Y          = 3.0F;
    public float Damping_Distance   = 3.0F;

    /// <summary>
    /// Extra multipliers for debug movement and rotation and for every scroll zoom.
    /// </summary>
    public float facMovement        = 1.0F;
    public float facRotate          = 1.0F;
    public float facZoom            = 40.0F;

    /// <summary>
    /// Initial mask hiding ThirdPersonHidden; Initialize replaces it on the camera with one that
    /// also hides CameraBack.
    /// </summary>
    public static LayerMask culling = LayerManager.CreateExclusiveMask(Layer.ThirdPersonHidden);

    #region Camera distances after parallax snow change

    /// <summary>
    /// Per-layer distances handed to Camera.layerCullDistances, filled by the CullingDistanceLevel
    /// setter and applied again in Initialize.
    /// </summary>
    private static float[] cullDistances = new float[32];

    #endregion
    
    #region Rotation and Movement

    private static Quaternion originalRotation;
    /// <summary>
    /// Scratch rotation used to turn an orbit offset into world space.
    /// </summary>
    private static Quaternion tempRotation;

    public bool facUseTimeDelta = false;

    #endregion

    #region Status

    /// <summary>
    /// Last mode announced by SetStateWithMessage, so asking again for the same mode shows no new
    /// message.
    /// </summary>
    private static CameraMode msgState;
    /// <summary>
    /// Cached transform of this camera, set in Awake.
    /// </summary>
    private Transform t;
    /// <summary>
    /// Parent given to Initialize; SetState and Reparent restore it after SetCutscene or Unparent
    /// detach the camera.
    /// </summary>
    private static Transform myParent;

    #endregion

    #region Camera Target State

    /// <summary>
    /// Chosen by each preset: useRaycast enables the obstacle and vehicle rays in UpdateValues, and
    /// useLimitToCockpit instead casts against the cockpit bounds collider.
    /// </summary>
    private static bool          useRaycast              = false;
    private static bool			useLimitToCockpit		= false;

    #endregion

    #region Camera Jump

    /// <summary>
    /// When set, the next FixedUpdate snaps angles, radius and transform to their goals instead of
    /// easing, then clears it.
    /// </summary>
    [HideInInspector]
    public bool jumpNextFrame   = false;

    #endregion

    #region Sound

    /// <summary>
    /// Volume the ambient fade-in climbs to; FixedUpdate sets it to 0.08 inside a vehicle and 0.25
    /// outside, and FadeOver reads it.
    /// </summary>
    public static float         ambientVolume           = 0.5f;
    /// <summary>
    /// Guards ChangeAmbient so one fade runs at a time.
    /// </summary>
    private static bool         ambientChanging         = false;
    private static AudioSource  ambient;

    #endregion

    #region Debug

    /// <summary>
    /// Result buffer shared by every raycast in UpdateValues.
    /// </summary>
    private RaycastHit          hit;
    /// <summary>
    /// rayDistance is the obstacle-limited largest radius; vehicleDistance is the smallest radius
    /// that keeps the camera out of players and vehicles.
    /// </summary>
    private float               rayDistance             = 0.0F;
    private float               vehicleDistance			= 0.0F;

    /// <summary>
    /// Camera component on this object, set in Awake and used statically by the
    /// CullingDistanceLevel setter.
    /// </summary>
    public static Camera        Camera                  = null;
    /// <summary>
    /// Glow effect found in Initialize and enabled from the post-process setting when present.
    /// </summary>
    private static GlowThresholdEffect bloom;
    /// <summary>
    /// Name of the object hit by the obstacle ray, or an empty string when nothing was hit.
    /// </summary>
    public string   raycastHitObject;
    /// <summary>
    /// Point 10 units behind the target along the camera's backward direction; the vehicle ray
    /// starts here and a gizmo draws it.
    /// </summary>
    private Vector3 raycastOrbit;
    /// <summary>
    /// Obstacle layers used outside a vehicle: the decor layers plus further raw layer indices.
    /// </summary>
    private static LayerMask    mask_OutsideVehicle     = LayerManager.CreateInclusiveMask(new int[]
    {
        Layer.DecorProps75, Layer.TSFRocks, Layer.DecorProjectedSnow, Layer.DecorProps, Layer.DecorPropsBig,
        30, 24, 10, 4, 23
    });

    /// <summary>
    /// Smaller obstacle set used inside a vehicle, leaving out the snow, props and big-props
    /// layers.
    /// </summary>
    private static LayerMask    mask_InsideVehicle     = LayerManager.CreateInclusiveMask(new int[]
    {
        Layer.DecorProps75, Layer.TSFRocks, 24, 10, 4, 23
    });

    /// <summary>
    /// Layers the vehicle ray looks for.
    /// </summary>
    private static LayerMask    mask_Player				= LayerManager.CreateInclusiveMask(new[]
    {
        Layer.Players, Layer.Vehicles
    });
    /// <summary>
    /// Set to one of the two obstacle masks by SetVehicle_InProperties or SetVehicle_OutProperties.
    /// </summary>
    private static LayerMask	mask_Active;

    #endregion

    #region Cutscene

    /// <summary>
    /// Fixed pose written by SetCutscene and copied to the targets each step in cutscene mode.
    /// </summary>
    private static Vector3      cutscenePosition        = Vector3.zero;
    private static Quaternion   cutsceneRotation        = Quaternion.identity;

    #endregion

    #region Public methods

    /// <summary>
    /// Uses the given transform's own pose for the camera. The camera is detached so a moving
    /// parent cannot carry it, and SetState skips reparenting for the cutscene mode. If the camera
    /// is already in cutscene mode, SetState returns early, but the new pose still takes effect
    /// because UpdateState_Cutscene reads it each step; no jump is requested, so the camera eases
    /// there.
    /// </summary>
    public static void SetCutscene(Transform t)
    {
        CameraControl.lookAtObjects[(int)CameraMode.Cutscene] = t;
        current.transform.parent = null;
        cutscenePosition = t.position;
        cutsceneRotation = t.rotation;

        current.SetState(CameraMode.Cutscene, false);
    }

    /// <summary>
    /// Places the camera distance units from t, at t's yaw plus angX and at pitch angY, looking
    /// back at t. For example, angX 0, angY 0 and distance 10 put it 10 units behind t along t's
    /// facing, at t's height.
    /// </summary>
    public static void SetCutscene(Transform t, float angX, float angY, float distance)
    {
        CameraControl.lookAtObjects[(int)CameraMode.Cutscene] = t;
        current.transform.parent = null;

        tmpPosition = t.position;
        tempRotation = Quaternion.Euler(angY, t.eulerAngles.y + angX, 0.0F);
        cutscenePosition = tmpPosition + (tempRotation * new Vector3(0.0F, 0.0F, -distance));
        cutsceneRotation = Quaternion.LookRotation(tmpPosition - cutscenePosition);

        current.SetState(CameraMode.Cutscene, false);
    }

    /// <summary>
    /// Wraps once by 360, then clamps: 370 becomes 10 and -400 becomes -40 before clamping. With
    /// limits -60 and 60, an angle of 100 is not wrapped and clamps to 60.
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360.0F)
        {
            angle += 360.0F;
        }

        if (angle > 360.0F)
        {
            angle -= 360.0F;
        }

        return Mathf.Clamp(angle, min, max);
    }
    #endregion

    #region Processing

    /// <summary>
    /// Computes the damped radius and angles for the orbiting modes, called by their UpdateState_
    /// methods after input has changed the goals. The radius goal is max(vehicleDistance,
    /// min(rayDistance, distance_new)), so obstacles shorten the zoom and the vehicle ray sets a
    /// floor.
    /// </summary>
    private void UpdateValues()
    {
        raycastOrbit = lookAtObject.position + (t.forward * -10.0F);

        if (useRaycast)
        {
            Debug.DrawRay(lookAtObject.position, t.forward * -1, Color.green);

            // Ray from the target backward along the view; a hit within 10 units caps the radius
            // at the hit distance, which keeps the camera between the target and the obstacle.
            if (Physics.Raycast(lookAtObject.position, t.forward * -1, out hit, 10.0F, mask_Active))
            {
                rayDistance = hit.distance;
                raycastHitObject = hit.collider.gameObject.name;
            }
            else
            {
                rayDistance = distance_new;
                raycastHitObject = "";
            }

            // Casts from raycastOrbit toward the target. A hit at distance d gives vehicleDistance
            // = 11 - d: a vehicle surface 3 units behind the target is hit at d = 7, giving a
            // minimum radius of 4, one unit outside it. Without a hit the previous value is kept.
            if (Physics.Raycast(raycastOrbit, t.forward, out hit, 150.0F, mask_Player))
            {
                vehicleDistance = (10.0F - hit.distance) + 1.0F;
            }

            Debug.DrawRay(t.position, t.forward * vehicleDistance, Color.magenta);
        }
        else
        {
			if (useLimitToCockpit)
			{
				// The bounds collider is hit from outside; 10 minus the hit distance is how far
				// behind the target its surface lies, and that caps the radius. The orbit point
				// moves onto that surface.
				Collider col = ActorPlayer.Cockpit.bounds;
				Ray ray = new Ray(raycastOrbit, t.forward);

				col.Raycast(ray, out hit, 20.0F);

				raycastOrbit = hit.point;
				rayDistance = Mathf.Min(10.0F - hit.distance, distance_new);
			}
			else
			{
				rayDistance = distance_new;
			}
			
			// A floor of 0.1 keeps the radius positive when no vehicle ray runs.
			vehicleDistance = 0.1F;
        }
        // A jump copies the goals straight through, so a mode change starts at its new pose
        // instead of sweeping from the old one.
        if (jumpNextFrame)
        {
            rotation_X = rotation_new_X;
            rotation_Y = rotation_new_Y;
            distance = Mathf.Max(vehicleDistance, Mathf.Min(rayDistance, distance_new));
        }
        else
        {
            // Otherwise radius and angles ease toward their goals; LerpAngle takes the short way
            // round, so 350 toward 10 rises through 360. With a 0.02 s step and Damping_X 2, yaw
            // closes 4 percent of the gap per step, and the radius uses a factor five times its
            // damping.
            distance = Mathf.Max(vehicleDistance, MathS.Lerp(distance, Mathf.Min(rayDistance, distance_new), Damping_Distance * Time.deltaTime * 5));
            rotation_X = Mathf.LerpAngle(rotation_X, rotation_new_X, Damping_X * Time.deltaTime);
            rotation_Y = Mathf.LerpAngle(rotation_Y, rotation_new_Y, Damping_Y * Time.deltaTime);
        }
    }

    /// <summary>
    /// Free camera: left mouse pans in the view plane, the wheel moves along the view, and right
    /// mouse adds yaw and pitch. It moves the transform directly rather than writing targetPosition
    /// or targetRotation.
    /// </summary>
    private void UpdateState_Debug()
    {
        // movement and rotation
        if (!isLocked)
        {
            if (Input.GetMouseButton(0))
            {
                t.Translate(InputManager.GetAxisRaw("Mouse X","base.camera.axis.rotatex") 
                    * speed_X * facMovement, InputManager.GetAxis("Mouse Y","base.camera.axis.rotatey") 
                    * speed_X * facMovement, 0);
            }

            t.Translate(0.0F, 0.0F, InputManager.GetAxisRaw("Mouse ScrollWheel", "base.camera.zoomin", "base.camera.zoomout") * speed_X * facZoom);
        

            if (Input.GetMouseButton(1))
            {
                rotation_X += InputManager.GetAxisRaw("Mouse X", "base.camera.axis.rotatex") * speed_X * 5 * facRotate;
                rotation_Y += InputManager.GetAxisRaw("Mouse Y", "base.camera.axis.rotatey", -1.0F) * speed_X * -5 * facRotate;
            }
        }

        // The accumulated angles are applied even while locked, so the view keeps its last
        // orientation.
        t.rotation = Quaternion.Euler(new Vector3(rotation_Y, rotation_X, 0.0F));
    }
    
    /// <summary>
    /// On foot, first person: goals are taken over with no damping and without UpdateValues, and
    /// the eye sits 0.025 up in the actor's frame; FixedUpdate also snaps this mode.
    /// </summary>
    private void UpdateState_Walking1st()
    {
        
        
        if (!isLocked)
        {
            rotation_new_X += InputManager.GetAxisRaw("Mouse X", "base.camera.axis.rotatex") * sensitivity_X;
            rotation_new_X = ClampAngle(rotation_new_X, minimum_X, maximum_X);

            rotation_new_Y += InputManager.GetAxisRaw("Mouse Y", "base.camera.axis.rotatey") * -sensitivity_Y;
            rotation_new_Y = ClampAngle(rotation_new_Y, minimum_Y, maximum_Y);
        }

        rotation_X = rotation_new_X;
        rotation_Y = rotation_new_Y;

        targetRotation = Quaternion.Euler(rotation_Y, rotation_X, 0.0F);
        targetPosition = lookAtObject.position + (Actor.Current.transform.rotation * new Vector3(0.0F, 0.025F, 0.0F));
    }

    /// <summary>
    /// Orbit: yaw is relative to the target's heading and wraps with % 360, which keeps the sign
    /// (-370 becomes -10); pitch and zoom are clamped.
    /// </summary>
    private void UpdateState_Orbital()
    {
        if (!isLocked)
        {
            rotation_new_X += InputManager.GetAxisRaw("Mouse X", "base.camera.axis.rotatex") * sensitivity_X;
            rotation_new_X %= 360.0f;

            rotation_new_Y += InputManager.GetAxisRaw("Mouse Y", "base.camera.axis.rotatey", -1.0F) * -sensitivity_Y;
            rotation_new_Y = ClampAngle(rotation_new_Y, minimum_Y, maximum_Y);

            // Positive scroll shrinks distance_new, zooming in.
            distance_new -= (InputManager.GetAxisRaw("Mouse ScrollWheel", "base.camera.zoomin", "base.camera.zoomout") * speed_Z * facZoom);
            distance_new = Mathf.Clamp(distance_new, distance_min, distance_max);
        }

        UpdateValues();

        tempRotation = Quaternion.Euler(rotation_Y, lookAtObject.rotation.eulerAngles.y + rotation_X, 0.0F);
        targetPosition = lookAtObject.position + (tempRotation * new Vector3(0.0F, 0.0F, -distance));

        targetRotation = Quaternion.LookRotation(lookAtObject.position - targetPosition);
    }
    
    /// <summary>
    /// Same steps as the orbit mode, but yaw is in world space, which is why its preset seeds yaw
    /// from the actor's heading.
    /// </summary>
    private void UpdateState_Walking3rd()
    {
        
        if (!isLocked)
        {
            rotation_new_X += InputManager.GetAxisRaw("Mouse X", "base.camera.axis.rotatex") * sensitivity_X;
            rotation_new_X = ClampAngle(rotation_new_X, minimum_X, maximum_X);

            rotation_new_Y += InputManager.GetAxisRaw("Mouse Y", "base.camera.axis.rotatey", -1.0F) * -sensitivity_Y;
            rotation_new_Y = ClampAngle(rotation_new_Y, minimum_Y, maximum_Y);

            distance_new -= (InputManager.GetAxisRaw("Mouse ScrollWheel", "base.camera.zoomin", "base.camera.zoomout") * speed_Z * facZoom);
            distance_new = Mathf.Clamp(distance_new, distance_min, distance_max);
        }

        UpdateValues();

        tempRotation = Quaternion.Euler(rotation_Y, rotation_X, 0.0F);
        targetPosition = lookAtObject.position + (tempRotation * new Vector3(0.0F, 0.0F, -distance));

        targetRotation = Quaternion.LookRotation(lookAtObject.position - targetPosition);
    }
    
    // Vehicle

    private void UpdateState_Cockpit3rd()
    {
        // The pivot is the target shifted by eye_X and eye_Y in the actor's frame, yaw is relative
        // to the actor's heading, and UpdateValues caps the radius against the cockpit bounds.
        if (!isLocked)
        {
            rotation_new_X += InputManager.GetAxisRaw("Mouse X", "base.camera.axis.rotatex") * sensitivity_X;
            rotation_new_X = ClampAngle(rotation_new_X, minimum_X, maximum_X);

            rotation_new_Y += InputManager.GetAxisRaw("Mouse Y", "base.camera.axis.rotatey", -1.0F) * -sensitivity_Y;
            rotation_new_Y = ClampAngle(rotation_new_Y, minimum_Y, maximum_Y);

            distance_new -= (InputManager.GetAxisRaw("Mouse ScrollWheel", "base.camera.zoomin", "base.camera.zoomout") * speed_Z * facZoom);
            distance_new = Mathf.Clamp(distance_new, distance_min, distance_max);
        }

        UpdateValues();
        
        tmpPosition = lookAtObject.position + (Actor.Current.transform.rotation * new Vector3(eye_X, eye_Y, 0.0F));
        tempRotation = Quaternion.Euler(rotation_Y, rotation_X + Actor.Current.transform.rotation.eulerAngles.y, 0.0F);
        targetPosition = tmpPosition + (tempRotation * new Vector3(0.0F, 0.0F, -distance));
        
        targetRotation = Quaternion.LookRotation(tmpPosition - targetPosition);
    }

    /// <summary>
    /// Cockpit first person: snapped like walking first person, with the full eye offset including
    /// eye_Z rotated into the actor's frame and yaw relative to the actor's heading.
    /// </summary>
    private void UpdateState_Cockpit1st()
    {
        if (!isLocked)
        {
            rotation_new_X += InputManager.GetAxisRaw("Mouse X", "base.camera.axis.rotatex") * sensitivity_X;
            rotation_new_X = ClampAngle(rotation_new_X, minimum_X, maximum_X);

            rotation_new_Y += InputManager.GetAxisRaw("Mouse Y", "base.camera.axis.rotatey") * -sensitivity_Y;
            rotation_new_Y = ClampAngle(rotation_new_Y, minimum_Y, maximum_Y);
        }

        rotation_X = rotation_new_X;
        rotation_Y = rotation_new_Y;

        targetRotation = Quaternion.Euler(rotation_Y, rotation_X + Actor.Current.transform.rotation.eulerAngles.y, 0.0F);

        targetPosition = lookAtObject.position + (Actor.Current.transform.rotation * new Vector3(eye_X, eye_Y, eye_Z));
    }
    
    /// <summary>
    /// Chase view: like the orbit mode, but yaw is clamped around the target's heading instead of
    /// wrapping.
    /// </summary>
    private void UpdateState_Follow()
    {
        if (!isLocked)
        {
            distance_new -= (InputManager.GetAxisRaw("Mouse ScrollWheel", "base.camera.zoomin", "base.camera.zoomout") * speed_Z * facZoom);
            distance_new = Mathf.Clamp(distance_new, distance_min, distance_max);

            rotation_new_X += InputManager.GetAxisRaw("Mouse X", "base.camera.axis.rotatex") * sensitivity_X;
            rotation_new_X = ClampAngle(rotation_new_X, minimum_X, maximum_X);

            rotation_new_Y += InputManager.GetAxisRaw("Mouse Y", "base.camera.axis.rotatey") * -sensitivity_Y;
            rotation_new_Y = ClampAngle(rotation_new_Y, minimum_Y, maximum_Y);
        }

        UpdateValues();

        tempRotation = Quaternion.Euler(rotation_Y, lookAtObject.rotation.eulerAngles.y + rotation_X, 0.0F);
        targetPosition = lookAtObject.position + (tempRotation * new Vector3(0.0F, 0.0F, -distance));

        targetRotation = Quaternion.LookRotation(lookAtObject.position - targetPosition);
    }

    /// <summary>
    /// Zoom works even while locked, and left mouse turns yaw even while locked. Pitch stays at the
    /// preset's 80 because no input changes it, and yaw is in world space.
    /// </summary>
    private void UpdateState_Top()
    {
        distance_new -= (InputManager.GetAxisRaw("Mouse ScrollWheel", "base.camera.zoomin", "base.camera.zoomout") * speed_Z * facZoom);
        distance_new = Mathf.Clamp(distance_new, distance_min, distance_max);

        if ((!isLocked && Input.GetMouseButton(1)) || Input.GetMouseButton(0))
        {
            rotation_new_X += InputManager.GetAxisRaw("Mouse X", "base.camera.axis.rotatex") * sensitivity_X;
            rotation_new_X %= 360.0f;
        }
        
        UpdateValues();

        tempRotation = Quaternion.Euler(rotation_Y, rotation_X, 0.0F);

        targetPosition = lookAtObject.position + (tempRotation * new Vector3(0.0F, 0.0F, -distance));

        targetRotation = Quaternion.LookRotation(lookAtObject.position - targetPosition);
    }
    
    /// <summary>
    /// Only yaw moves, and only with a mouse button held, around a pivot 0.5 above the target. The
    /// total yaw is the target's heading + ini_rotation_X + rotation_X. No zoom input is read, so
    /// the radius goal stays at the preset's value.
    /// </summary>
    private void UpdateState_Focus()
    {
        if (!isLocked)
        {
            if (Input.GetMouseButton(1) || Input.GetMouseButton(0))
            {
                rotation_new_X += InputManager.GetAxisRaw("Mouse X", "base.camera.axis.rotatex") * sensitivity_X;
                rotation_new_X = ClampAngle(rotation_new_X, minimum_X, maximum_X);
            }
        }

        UpdateValues();

        tmpPosition = lookAtObject.position + (Vector3.up * 0.5F);
        tempRotation = Quaternion.Euler(rotation_Y, lookAtObject.eulerAngles.y + ini_rotation_X + rotation_X, 0.0F);
        targetPosition = tmpPosition + (tempRotation * new Vector3(0.0F, 0.0F, -distance));

        targetRotation = Quaternion.LookRotation(tmpPosition - targetPosition);
    }
    
    /// <summary>
    /// Only zoom responds; the angles stay at the preset's, relative to the target's heading.
    /// </summary>
    private void UpdateState_Back()
    {
        if (!isLocked)
        {
            distance_new -= (InputManager.GetAxisRaw("Mouse ScrollWheel", "base.camera.zoomin", "base.camera.zoomout") * speed_Z * facZoom);
            distance_new = Mathf.Clamp(distance_new, distance_min, distance_max);
        }
        
        UpdateValues();

        tempRotation = Quaternion.Euler(rotation_Y, lookAtObject.rotation.eulerAngles.y + rotation_X , 0.0F);
        targetPosition = lookAtObject.position + (tempRotation * new Vector3(0.0F, 0.0F, -distance));

        targetRotation = Quaternion.LookRotation(lookAtObject.position - targetPosition);
    }
    
    // Cutscene
    
    private void UpdateState_Cutscene()
    {
        // Holds the pose stored by SetCutscene; no input is read.
        targetPosition = cutscenePosition;
        targetRotation = cutsceneRotation;
    }
    
    /// <summary>
    /// Inside modes use the smaller obstacle mask and switch the player truck's glass to its inside
    /// mode, when a truck with a chassis exists.
    /// </summary>
    private void SetVehicle_InProperties()
    {
        CameraControl.mask_Active = mask_InsideVehicle;
        
        if (ActorPlayer.Truck != null && ActorPlayer.Truck.chassis != null)
        {
            ActorPlayer.Truck.chassis.glassMode = VehicleGlassMode.InsideSimple;
        }
    }

    private void SetVehicle_OutProperties()
    {
        CameraControl.mask_Active = mask_OutsideVehicle;
        
        if (ActorPlayer.Truck != null && ActorPlayer.Truck.chassis != null)
        {
            ActorPlayer.Truck.chassis.glassMode = VehicleGlassMode.OutsideReflective;
        }
    }

    /// <summary>
    /// Debug only raises the pan speeds; limits and angles stay as the previous mode left them.
    /// </summary>
    private void SetState_Debug()
    {
        speed_X = 80.0F;
        speed_Y = 40.0F;
    }

    /// <summary>
    /// Each preset rewrites limits, speeds, starting angles and zoom goal, and SetState then copies
    /// the starting angles into the goals. In the editor the orbit can zoom out four times as far,
    /// to 64.
    /// </summary>
    private void SetState_Orbital()
    {
        SetVehicle_OutProperties();

        useRaycast	= true;
        useLimitToCockpit = false;

        minimum_Y = 0;
        maximum_Y = 40;
        ini_rotation_X = 45.0F;
        ini_rotation_Y = 20.0F;
        rotation_X = ini_rotation_X;
        rotation_Y = ini_rotation_Y;
        speed_Z = 1.0F;
        sensitivity_Y = 2.5F;
        sensitivity_X = 2.5F;
        distance_min = 3.0F;
        distance_max = 16.0F;
        distance_new = 8.0F;

        if (Application.isEditor)
        {
            distance_max *= 4;
        }
    }

    private void SetState_Walking1st()
    {
        SetVehicle_InProperties();

        useRaycast	= false;
        useLimitToCockpit = false;

        minimum_X = -360.0F;
        maximum_X = 360.0F;

        minimum_Y = -20;
        maximum_Y = 40;
        ini_rotation_X = 0.0F;
        ini_rotation_Y = 10.0F;
        rotation_X = ini_rotation_X;
        rotation_Y = ini_rotation_Y;
        speed_Z = 0.5F;
        sensitivity_Y = 2.5F;
        sensitivity_X = 2.5F;
        distance_min = 0.0F; 
        distance_max = 3.0F;
        distance_new = 0.3F;
    }

    /// <summary>
    /// Starting yaw is the actor's heading plus 45, so this preset needs Actor.Current to be set.
    /// </summary>
    private void SetState_Walking3rd()
    {
        SetVehicle_OutProperties();

        useRaycast	= true;
        useLimitToCockpit = false;
        
        minimum_Y = -3;
        maximum_Y = 40;

        minimum_X = -360.0F;
        maximum_X = 360.0F;
        ini_rotation_X = Actor.Current.transform.eulerAngles.y + 45.0F;
        ini_rotation_Y = 30.0F;
        rotation_X = ini_rotation_X;
        rotation_Y = ini_rotation_Y;
        speed_Z = 1.0F;
        sensitivity_Y = 5.0F;
        sensitivity_X = 5.0F;
        distance_min = 2.0F;
        distance_max = 10.0F;
        distance_new = 6.0F;
    }

    /// <summary>
    /// The cockpit third-person radius stays between 0.05 and 0.55 and is limited by the cockpit
    /// collider rather than by scene raycasts.
    /// </summary>
    private void SetState_Cockpit3rd()
    {
        SetVehicle_InProperties();

        useRaycast	= false;
        useLimitToCockpit = true;
        
        minimum_X = -60;
        maximum_X = 60;
        minimum_Y = -20;
        maximum_Y = 55;
        ini_rotation_X = 0.0F;
        ini_rotation_Y = 5.0F;
        rotation_X = ini_rotation_X;
        rotation_Y = ini_rotation_Y;
        speed_Z = 0.3F;
        sensitivity_Y = 4.0F;
        sensitivity_X = 4.0F;
        distance_min = 0.05F;
        distance_max = 0.55F;
        distance_new = 0.25F;
    }

    private void SetState_Cockpit1st()
    {
        SetVehicle_InProperties();

        useRaycast	= false;
        useLimitToCockpit = false;
        
        minimum_X = -85;
        maximum_X = 85;
        minimum_Y = -20;
        maximum_Y = 40;
        ini_rotation_X = 0.0F;
        ini_rotation_Y = 10.0F;
        rotation_X = ini_rotation_X;
        rotation_Y = ini_rotation_Y;
        speed_Z = 0.5F;
        sensitivity_Y = 2.5F;
        sensitivity_X = 2.5F;
        distance_min = 0.0F;
        distance_max = 3.0F;
        distance_new = 0.3F;
    }

    /// <summary>
    /// In the editor the follow range is doubled, to 40.
    /// </summary>
    private void SetState_Follow()
    {
        SetVehicle_OutProperties();

        useRaycast	= true;
        useLimitToCockpit = false;

        minimum_X = -60;
        maximum_X = 60;
        minimum_Y = 1;
        maximum_Y = 50;
        ini_rotation_X = 0.0F;
        ini_rotation_Y = 25.0F;
        rotation_X = ini_rotation_X;
        rotation_Y = ini_rotation_Y;
        speed_Z = 5.0F;
        sensitivity_X = 3.0F;
        sensitivity_Y = 3.0F;
        distance_min = 3.0F;
        distance_max = 20.0F;
        distance_new = 10.0F;

        if (Application.isEditor)
        {
            distance_max *= 2;
        }
    }

    /// <summary>
    /// Equal pitch limits of 80 fix the view looking down at the target.
    /// </summary>
    private void SetState_Top()
    {
        SetVehicle_OutProperties();

        useRaycast	= true;
        useLimitToCockpit = false;
        
        minimum_X = -360.0F;
        maximum_X = 360.0F;
        minimum_Y = 80;
        maximum_Y = 80;
        ini_rotation_X = 45.0F;
        ini_rotation_Y = 80.0F;
        rotation_X = ini_rotation_X;
        rotation_Y = ini_rotation_Y;
        speed_Z = 5.0F;
        sensitivity_X = 3.0F;
        sensitivity_Y = 3.0F;
        distance_min = 4.0F;
        distance_max = 20.0F;
        distance_new = 10.0F;

        if (Application.isEditor)
        {
            distance_max *= 2;
        }
    }
    
    private void SetState_Back()
    {
        SetVehicle_OutProperties();

        useRaycast	= true;
        useLimitToCockpit = false;

        minimum_Y = 5;
        maximum_Y = 15;
        ini_rotation_X = 0.0F;
        ini_rotation_Y = 15.0F;
        rotation_X = ini_rotation_X;
        rotation_Y = ini_rotation_Y;
        speed_Z = 5.0F;
        sensitivity_X = 3.0F;
        sensitivity_Y = 3.0F;
        distance_min = 3.0F;
        distance_max = 17.0F;
        distance_new = 12.0F;

        if (Application.isEditor)
        {
            distance_max *= 2;
        }
    }

    private void SetState_Cutscene()
    {
        SetVehicle_OutProperties();
        
        useRaycast	= false;
        useLimitToCockpit = false;

        ini_rotation_X = 0.0F;
        ini_rotation_Y = 25.0F;
        rotation_X = ini_rotation_X;
        rotation_Y = ini_rotation_Y;
        speed_Z = 5.0F;
        sensitivity_X = 5.0F;
        sensitivity_Y = 5.0F;
        distance_min = 20.0F;
        distance_max = 60.0F;
        distance_new = 35.0F;
    }
    
    /// <summary>
    /// rotation_X starts at 0 while ini_rotation_X holds 30, because UpdateState_Focus adds both.
    /// </summary>
    private void SetState_Focus()
    {
        SetVehicle_OutProperties();

        useRaycast	= false;
        useLimitToCockpit = false;
        
        minimum_X = -60;
        maximum_X = 60;
        minimum_Y = 1;
        maximum_Y = 40;
        ini_rotation_X = 30.0F;
        ini_rotation_Y = 20.0F;
        rotation_X = 0.0F;
        rotation_Y = ini_rotation_Y;
        speed_Z = 1.0F;
        sensitivity_Y = 2.5F;
        sensitivity_X = 2.5F;
        distance_min = 2.0F;
        distance_max = 10.0F;
        distance_new = 2.0F;
    }
    #endregion

    #region Keys

    /// <summary>
    /// Switches mode, runs its preset and optionally snaps to it on the next step.
    /// </summary>
    public void SetState(CameraMode cstate, bool jump)
    {
        // Requesting the current mode changes nothing, so lastState is kept and the preset does
        // not rerun.
        if (cstate == inState)
            return;
        
        lastState = inState;
        inState = cstate;

        // Every mode except cutscene reattaches the camera to the parent given to Initialize.
        if (inState != CameraMode.Cutscene)
        {
            current.transform.parent = myParent;
        }
        
        // state unimportant data initialization
        
        switch (inState)
        {
            case CameraMode.Debug:	                SetState_Debug();		    break;
            case CameraMode.Walking1st:             SetState_Walking1st();	    break;
            case CameraMode.Walking3rd:             SetState_Walking3rd();	    break;
            case CameraMode.Orbital:                SetState_Orbital();		    break;
            case CameraMode.Cockpit3rd:             SetState_Cockpit3rd();	    break;
            case CameraMode.Cockpit1st:             SetState_Cockpit1st();	    break;
            case CameraMode.Follow:		            SetState_Follow();		    break;
            case CameraMode.Top:			        SetState_Top();			    break;
            case CameraMode.Cutscene:               SetState_Cutscene();        break;
            case CameraMode.Back:			        SetState_Back();			break;
            case CameraMode.Focus:			        SetState_Focus();		    break;
        }

        // Goals start at the preset's angles; without this UpdateValues would ease back toward the
        // previous mode's goals.
        rotation_new_X = rotation_X;
        rotation_new_Y = rotation_Y;

        if (jump)
            Jump();
		
       Debug.Log("CameraControl.SetState() set state to " + inState); 
    }

    /// <summary>
    /// Shows a localized message keyed by "msg.cam." plus the lower-case mode name, but only when
    /// the mode differs from the last announced one, then switches with a jump.
    /// </summary>
    public void SetStateWithMessage(CameraMode cstate)
    {
        if (msgState != cstate)
            UIMessage.Display(LocManager.loc["msg.cam." + cstate.ToString().ToLower()]);

        msgState = cstate;
        SetState(cstate, true);
		
        Debug.Log("CameraControl.SetState() set state with message to " + inState);
    }
    #endregion

    #region Exchange

    /// <summary>
    /// Swaps back to the previous mode; since SetState records the mode it leaves, repeated calls
    /// alternate between two modes.
    /// </summary>
    public static void SetState_Last()
    {
        current.SetState(lastState, false);
    }

    /// <summary>
    /// Leaves the camera at its current world pose; Reparent or the next non-cutscene SetState
    /// restores myParent.
    /// </summary>
    public static void Unparent()
    {
        current.t.parent = null;
    }

    public static void Reparent()
    {
        current.t.parent = myParent;
    }

    // p is the parent the camera is attached to
    // state is the default state(all attributes will be changed)
    public void Initialize(CameraMode state, Transform p, AudioClip firstClip)
    {
        // Needs Camera from Awake. Sets up effects and culling, applies the starting mode, adds an
        // interface and an ambient AudioSource and registers them with SoundManager, parents the
        // camera, and only then marks it ready.
        bloom                               = (GlowThresholdEffect) Camera.gameObject.GetComponent(typeof(GlowThresholdEffect));
        
        if (bloom != null)
        {
            bloom.enabled                   = SettingsManager.Settings.usePostprocess;
        }

        originalRotation                    = Quaternion.identity;

        CameraControl.Camera.cullingMask    = (int)culling;
        CameraControl.Camera.farClipPlane   = cullingDistance;
        Camera.layerCullDistances           = cullDistances;
        // This assignment replaces the mask set three lines above, so the camera hides CameraBack
        // and ThirdPersonHidden.
        CameraControl.Camera.cullingMask    = (int)(LayerManager.CreateExclusiveMask(Layer.CameraBack, Layer.ThirdPersonHidden));

        if (Actor.Current == null)
        {
            // Without an actor, inState is forced to Debug before SetState; if the requested state
            // is also Debug, SetState then returns early without running its preset.
            CameraControl.inState = CameraMode.Debug;
        }

        SetState(state, true);

        // add source for interface sounds

        gameObject.AddComponent(typeof(AudioSource));
        // audio refers to the AudioSource just added; a rolloff of 0 keeps interface sounds at
        // full volume regardless of distance.
        audio.playOnAwake = false;
        audio.volume = 1.0F;
        audio.loop = false;
        audio.rolloffFactor = 0.0F;

        SoundManager.InterfaceSource = audio;

        // add source for ambient

        ambient = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        // The second AudioSource loops the first clip and is later swapped by ChangeAmbient.
        ambient.clip = firstClip;
        ambient.playOnAwake = true;
        ambient.volume = 0.5F;
        ambient.loop = true;
        ambient.rolloffFactor = 0.0F;
        ambient.Play();

        SoundManager.AmbientSource = ambient;

        myParent = p;
        t.parent = myParent;

        // Set last, so FixedUpdate starts working only after all of the setup above.
        isReady = true;
    }
    #endregion

    /// <summary>
    /// Callback function. Allocates references.
    /// </summary>
    void Awake()
    {
        // Takes over the static current reference and allocates the per-mode target table.
        current = this;

        // 11 slots, one per mode handled by the switches; lookAtObject indexes this array.
        lookAtObjects               = new Transform[11];

        t			        	    = transform;

        save_rotation_X             = new float[10];
        save_rotation_Y             = new float[10];
        save_distance               = new float[10];

        // A rigidbody on the camera is kept from rotating by physics.
        if (rigidbody)
        {
            rigidbody.freezeRotation = true;
        }
		Camera                      = GetComponent<Camera>();
    }

    /// <summary>
    /// Callback function. Update camera logic.
    /// </summary>
    void FixedUpdate()
    {
        // Don't execute code if not initialized
        if (!isReady)
        {
            // Before Initialize, nothing runs, not even the cursor and position sampling below.
            return;
        }
        
        // The cursor is shown while paused, while any dialog, cheat or action UI is visible, or
        // while the camera is locked.
        Screen.showCursor               = StateMachine.GamePaused || UIDialog.Visible || isLocked || Cheats.Visible || ActionManager.Visible;
        lastPosition                    = position;
        position                        = t.position;
        delta                           = Vector3.Distance(lastPosition, position);

        // Exit if paused

        if (StateMachine.GameRunning && StateMachine.GamePaused)
        {
            // Paused gameplay stops camera movement; position and delta have already been sampled.
            return;
        }

        isLocked = setLocked || Gameplay.LockCamera;

        // Reset position, rotation + Movement

        if (ActorPlayer.Vehicle != null)
        {
            // Uses the collider's axis-aligned bounds, so the test is a box around the vehicle.
            IsInsideVehicle = ActorPlayer.Vehicle.collider.bounds.Contains(t.position);
        }
        else
        {
            IsInsideVehicle = false;
        }
        
        if (IsInsideVehicle)
        {
            ambientVolume = (0.08f);
        }
        else
        {
            ambientVolume = (0.25f);
        }

        switch(inState)
        {
        case CameraMode.Debug:			    UpdateState_Debug();		break;
        case CameraMode.Orbital:		    UpdateState_Orbital();		break;
        case CameraMode.Walking1st:		    UpdateState_Walking1st();	break;
        case CameraMode.Walking3rd:		    UpdateState_Walking3rd();	break;
        case CameraMode.Cockpit3rd:		    UpdateState_Cockpit3rd();	break;
        case CameraMode.Cockpit1st:		    UpdateState_Cockpit1st();	break;
        case CameraMode.Follow:			    UpdateState_Follow();		break;
        case CameraMode.Top:			    UpdateState_Top();			break;
        case CameraMode.Cutscene:		    UpdateState_Cutscene();		break;
        case CameraMode.Back:			    UpdateState_Back();		    break;
        case CameraMode.Focus:			    UpdateState_Focus();	    break;
        }
        // Near clip is 0.03 outside the Ego game mode and 0.11 in it.
        Camera.nearClipPlane                = (StateMachine.GameMode != GameMode.Ego) ? (3.0F/100) : (11.0f/100);

        // First-person modes, walking third person and a pending jump snap straight to the
        // targets; a jump is consumed here.
        if (inState == CameraMode.Walking1st || inState == CameraMode.Walking3rd || inState == CameraMode.Cockpit1st 
            || jumpNextFrame)
        {
            t.position      = targetPosition;
            t.rotation      = targetRotation;
            jumpNextFrame   = false;
        }
        else
        {
            // Other modes ease: with a 0.02 s fixed step the factor is 0.12, closing 12 percent of
            // the remaining gap each step.
            t.position      = Vector3.Lerp(t.position , targetPosition, Time.deltaTime * 6);
            t.rotation      = Quaternion.Lerp(t.rotation , targetRotation, Time.deltaTime * 6);
        }
    }

    #region Camera jump

    /// <summary>
    /// Only sets the flag; the snap happens in the next ready, unpaused FixedUpdate.
    /// </summary>
    public static void Jump()
    {
        current.jumpNextFrame = true;
    }
    #endregion

    #region Debug

    // draw positions - debug
    void OnDrawGizmos()
    {
        // Draws the vehicle ray origin, the far clip sphere and the two level-manager show
        // distances around the camera.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(raycastOrbit, 0.25f);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(Camera.transform.position, Camera.farClipPlane);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(Camera.transform.position, LevelManager.distance_showClip_Props);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(Camera.transform.position, LevelManager.distance_showClip_Buildings);
    }
    #endregion

    #region Sound

    // Fades the ambient source out, swaps the clip and fades it back in
	
    private static IEnumerator FadeOver(AudioClip newClip)
    {
        // Fades out at 1 volume unit per second, so from 0.5 it takes half a second, then swaps
        // and starts the new clip.
        while (ambient.volume > 0.0F)
        {
            ambient.volume -= Time.deltaTime;
            yield return null;
        }

        ambient.clip            = newClip;
        ambient.Play();

        // Fades back in toward the current ambientVolume, which FixedUpdate may change during the
        // fade.
        while (ambient.volume < ambientVolume)
        {
            ambient.volume += Time.deltaTime;
            yield return null;
        }

        // Clearing the flag lets ChangeAmbient accept the next clip.
        ambientChanging         = false;
    }
    #endregion

    public static void ChangeAmbient(AudioClip newClip)
    {
        // A clip requested while a fade is running is dropped, not queued.
        if (ambientChanging)
        {
            return;
        }

        ambientChanging         = true;
        current.StartCoroutine(FadeOver(newClip));
    }

    #region Cullingdistance

    /// <summary>
    /// Backing field for CullingDistanceLevel; its setter keeps it at 1 or more.
    /// </summary>
    private static int _cullingDistanceLevel;
    #endregion
}
