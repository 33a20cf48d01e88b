/*
 * Drives one walking, standing, sitting or bus-riding crowd character. On every frame while the
 * game runs, Update picks a level of detail from the distance to Actor.Position_2D, shows or hides
 * the umbrella and shadow, and keeps the body on the ground or at its bus seat depending on
 * in_state. It then hands control to one of four animation updaters. Those updaters compare the
 * requested Animation_InState with _animation_instate, the state whose clips were last started,
 * and on a change play a one-shot transition clip held in Animation_InIdleState, which Update
 * releases once that clip stops. Start must run first: it builds the physics capsule, remaps body
 * and umbrella UVs through the shared atlasMeshes cache and ends in Animation_Ini, whose
 * animationsReady flag unblocks Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


/*
 * ActorPassant
 */

[AddComponentMenu("Actor/Passant")]
public class ActorPassant : MonoBehaviour {

    /// <summary>
    /// Cache shared by every passant, keyed by atlas texture name, so characters using the same
    /// texture share one remapped mesh; it must be created through ResetAtlasMeshs before any Start
    /// runs, because MorphUvsToAtlasTexture indexes it without a null check.
    /// </summary>
    static public Dictionary<string, Mesh> atlasMeshes;

    /*
     * LOD
     */

    static public SkinQuality maxAnimationQuality = SkinQuality.Bone2;

    /// <summary>
    /// Distance bands for the LOD chosen in Update, tested with strict greater-than: beyond 100 the
    /// body is hidden (LOD 3), beyond 75 it is unanimated (LOD 2), beyond 25 it is low quality (LOD
    /// 1), otherwise full quality (LOD 0).
    /// </summary>
    static public float distance_SiwtchInvisble  = 100.0f;
    static public float distance_SwitchToLOD2 = 75.0f;
    static public float distance_SwitchToLOD1 = 25.0f;

    /// <summary>
    /// When set, every walking passant needs its umbrella regardless of the current rain value.
    /// </summary>
    static public bool  forceUmbrella = false;

    /// <summary>
    /// When set, Update uses forceDistance instead of the real distance to the actor, so all
    /// passants take the same LOD band.
    /// </summary>
    static public bool  forceLOD = false;
    static public float forceDistance = 0.0f;


    /// <summary>
    /// Animation state whose clips have actually been started; the Animation_Update methods compare
    /// it with Animation_InState to detect a requested change.
    /// </summary>
    private PassantAnimationState _animation_instate = PassantAnimationState.Stand;

    /// <summary>
    /// Current LOD level from 0 to 3, written only by the Lod setter.
    /// </summary>
    [HideInInspector]
    public int _lod;
    [HideInInspector]
    public float distance;

    [HideInInspector]
    public Transform myTransform;
    Animation myAnimation;

    public AudioClip[] hitSounds;

    public bool debug = false;
    [HideInInspector]
    public string debugMessage = string.Empty;

    /*
     * BEHAVIOR
     */

    public PassantBehaviorState in_state = PassantBehaviorState.InWalksys;

    /// <summary>
    /// While true, Update skips the per-state positioning block and re-enables animation if an LOD
    /// had disabled it, so a transition keeps animating even at distance.
    /// </summary>
    public bool State_Changing = false;
    public GameObject Bones;

    /*
     * UMBRELLA
     */

    bool  Umbrella_IsOpen = false;
    /// <summary>
    /// Requested umbrella state; the animation updaters open or close the umbrella to match it, and
    /// Umbrella_IsOpen records what the animation currently shows.
    /// </summary>
    public bool Umbrella_IsNeeded = false;
    /// <summary>
    /// Seconds the umbrella stays visible after closing (set to 0.6 to match the close crossfade),
    /// counted down in Update.
    /// </summary>
    float Umbrella_Time = 0.0F;
    public float Umbrella_Delay;

    public GameObject Umbrella;
    Renderer Umbrella_Renderer;

    /// <summary>
    /// Atlas texture names one of which is picked at random for the umbrella mesh in
    /// MorphUvsToAtlasTexture.
    /// </summary>
    private string[] umbrellaTexturesUsed = new string[]
    {
        "schirm_01",
        "schirm_02",
        "schirm_03",
        "schirm_04",
    };
    
    /*
     * SHADOW
     */ 

    public Projector Shadow;

    Pedestrian Pedestrian_Control;
    GameObject Pedestrian_Collider;
    
    public bool isPedestrian = false;
    public int  BusStop_RideStopCount = 0;
    public bool BusStop_InStop = false;

    /// <summary>
    /// Every Renderer under this object, collected in Start including inactive ones in the lookup
    /// call's terms, for use with SwitchRenderers.
    /// </summary>
    private Component[] Renderers_LOD0;

    public AtlasTexture sourceTexture;

    /*
     * ANIMATION
     */

    public bool  Animation_InIdle = false;
    public AnimationState Animation_InIdleState;
    /// <summary>
    /// Range in seconds between random idle actions (clock check or look around) once a passant is
    /// standing or sitting.
    /// </summary>
    private static float Animation_InIdleTime_min = 15.0f;
    private static float Animation_InIdleTime_max = 35.0f;
    public float Animation_InIdleTime;

    /// <summary>
    /// Requested animation state, set by behaviour code such as MoveTo; Update routes to the
    /// matching Animation_Update method each frame.
    /// </summary>
    public PassantAnimationState Animation_InState = PassantAnimationState.Stand;

    /*
     * PHYSICS
     */

    public GameObject Body;
    SkinnedMeshRenderer Body_Renderer;
    public string[] texturesUsed;

    /// <summary>
    /// Per-passant walking speed multiplier; it scales both translation in MoveTo and walk clip
    /// playback speed.
    /// </summary>
    public float Body_BasicSpeed = 1.0f;
    /// <summary>
    /// Ratio of walk clip speed to Body_BasicSpeed, e.g. a basic speed of 0.8 plays walk at 0.8 ×
    /// 1.22 = 0.976.
    /// </summary>
    static public float Body_AnimationSpeed = 1.22f;

    static public float Body_NormalSpeed = 25.0f;
    static public float Body_AISpeed = 1.0f;

    /// <summary>
    /// Cleared while riding a bus and set again in the walk system; the shadow shows only when this
    /// is true and LOD is 0.
    /// </summary>
    bool displayShadow = true;

    public float Body_TargetDistance = 0.0f;
    [HideInInspector]
    public CapsuleCollider Body_Physics;

    public GameObject ParentBus;
    public GameObject ParentStop;
    public Vector3 Body_SeatOffset;
    /// <summary>
    /// Local position a passant is pinned to on every update while in_state is InBus.
    /// </summary>
    Vector3 Body_inSeatPosition;

    /*
     * OTHER
     */


    public Vector3 feetOffset;

    static private LayerMask outsideMask = LayerManager.CreateInclusiveMask(13);
    static private LayerMask insideMask  = LayerManager.CreateInclusiveMask(26);
    /// <summary>
    /// Ground layers used by the downward raycasts that keep feet on the level.
    /// </summary>
    static private LayerMask levelMask   = LayerManager.CreateInclusiveMask(10, 23, 24);

    [HideInInspector]
    public float hitTime = 0.0f;

    /// <summary>
    /// Cleared in Update after the shadow step, before the walk system checks it.
    /// </summary>
    bool firstFrame = true;

    public string targetTexture;
    /// <summary>
    /// Gate for Update; set at the end of Animation_Ini so no clip is driven before wrap modes and
    /// speeds are configured.
    /// </summary>
    public bool animationsReady = false;

    /// <summary>
    /// Per-passant rain threshold in [0.1, 0.5); a passant needs its umbrella once Environment.Rain
    /// exceeds it, so umbrellas open at different rain levels across the crowd.
    /// </summary>
    private float myWeatherStep;
    private float myBodyHeight;
    private float myBodyRadius;
    private RaycastHit myGroundHit;
    private float currentYGroundPlane;

    public int enlistedID;
    RaycastHit enterExit_hitInfo;

    /// <summary>
    /// Passant currently blocking this one in MoveTo, or null when the way is clear.
    /// </summary>
    public ActorPassant collisionWith;




    /// <summary>
    /// Empties the shared mesh cache, or creates it on the first call; after this the next Start
    /// calls rebuild atlas meshes from scratch.
    /// </summary>
    public static void ResetAtlasMeshs()
    {
        
        if (atlasMeshes != null)
        {
            atlasMeshes.Clear();
        }
        else
        {
            atlasMeshes = new Dictionary<string, Mesh>();
        }
    }



    /// <summary>
    /// Write-only LOD level; each level sets animation, body visibility, skin quality and bone
    /// activity together, so any new level must set all four.
    /// </summary>
    public int Lod
    {
        set 
        {

            // Assigning the current level again is a no-op, so Update can write Lod every frame
            // without re-toggling components.
            if (value != _lod)
            {
                // max

                if (value == 0)
                {
                    myAnimation.enabled = true;
                    Body.active = true;
                    Body_Renderer.quality = maxAnimationQuality;
                    
                    SetBones(true);
                }

                // medium

                else if (value == 1)
                {
                    myAnimation.enabled = true;
                    Body.active = true;
                    Body_Renderer.quality = SkinQuality.Bone1;

                    SetBones(false);
                }


                // min

                else if (value == 2)
                {
                    myAnimation.enabled = false;
                    // Marking the played state as Nothing means that when animation is enabled
                    // again the walking updater sees a change and restarts the walk crossfade.
                    _animation_instate = PassantAnimationState.Nothing;

                    Body.active = true;
                    Body_Renderer.quality = SkinQuality.Bone1;

                    SetBones(false);
                }


                // invisible

                else
                {
                    myAnimation.enabled = false;

                    Body_Renderer.quality = SkinQuality.Bone1;
                    // Invisible level: the whole body object is deactivated, not just its
                    // renderer.
                    Body.active = false;

                    SetBones(false);
                }

                _lod = value;

            }
        }
    }



    /*
     * SwitchRenderers
     */

    public void SwitchRenderers(Component[] array, bool state)
    {
        // Each element is cast to Renderer, so the array must hold only Renderer components; a
        // different component type makes the cast throw.
        foreach (Renderer comp in array)
        {
            comp.enabled = state;
        }
    }

    /*
     * SetBones
     */

    public void SetBones(bool state)
    {
        // Activates or deactivates the whole bone hierarchy; only LOD 0 keeps it active.
        Bones.SetActiveRecursively(state);
    }
    /*
     * Animation_Ini
     */

    void Animation_Ini()
    {
        // One-shot clips below use WrapMode.Once so that IsPlaying turns false when they finish,
        // which is what Update relies on to release Animation_InIdle.
        animation["walk"].wrapMode = WrapMode.Loop;
        animation["walk"].speed = 0.75f;

        animation["walkumbrella"].wrapMode = WrapMode.Loop;
        animation["walkumbrella"].speed = 0.75f;

        animation["idle"].wrapMode = WrapMode.Loop;
        animation["idle"].speed = 0.3f;
        animation["idle"].time = UnityEngine.Random.Range(0.0f, animation["idlesit"].length);

        animation["idleumbrella"].wrapMode = WrapMode.Loop;
        animation["idleumbrella"].speed = 0.3f;

        animation["idlehold"].wrapMode = WrapMode.Loop;
        animation["idlehold"].speed = 0.5f;

        animation["idlesit"].wrapMode = WrapMode.Loop;
        animation["idlesit"].speed = 0.5f;
        animation["idlesit"].time = UnityEngine.Random.Range(0.0f, animation["idlesit"].length);

        // Idle gestures and transitions run once at 0.75 speed; looping clips are the walk, idle
        // and sit bases.
        animation["clock"].wrapMode = WrapMode.Once;
        animation["clock"].speed = 0.75f;

        animation["lookaround"].wrapMode = WrapMode.Once;
        animation["lookaround"].speed = 0.75f;

        animation["holdup"].wrapMode = WrapMode.Once;
        animation["holdup"].speed = 0.75f;

        animation["releasehold"].wrapMode = WrapMode.Once;
        animation["releasehold"].speed = 0.75f;

        animation["sitdown"].wrapMode = WrapMode.Once;
        animation["sitdown"].speed = 0.75f;

        animation["standup"].wrapMode = WrapMode.Once;
        animation["standup"].speed = 0.75f;

        // crosslegs plays on layer 2 as an additive pose at half weight, so it can overlay the
        // sitting base clip instead of replacing it.
        animation["crosslegs"].wrapMode = WrapMode.ClampForever;
        animation["crosslegs"].layer = 2;
        animation["crosslegs"].weight = 0.5f;
        animation["crosslegs"].blendMode = AnimationBlendMode.Additive;

        animation["uncrosslegs"].wrapMode = WrapMode.Once;
        animation["uncrosslegs"].layer = 2;
        animation["uncrosslegs"].weight = 0.5f;
        animation["uncrosslegs"].blendMode = AnimationBlendMode.Blend;

        // Starting state mirrors the behaviour state: walking in the walk system, standing
        // elsewhere; _animation_instate is still Stand, so a walker gets its first walk crossfade
        // on the next update.
        if (in_state == PassantBehaviorState.InWalksys)
        {
            Animation_InState = PassantAnimationState.Walk;
        }
        else
        {
            Animation_InState = PassantAnimationState.Stand;
        }


        // First idle action waits 15 to 35 seconds; later waits are reset by the updaters.
        Animation_InIdleTime = UnityEngine.Random.Range(Animation_InIdleTime_min, Animation_InIdleTime_max);

        animationsReady = true;
    }


    /*
     * GetLevelPosition
     */

    public Vector3 GetLevelPosition(Vector3 vec)
    {
        // Replaces the height with the passant's own height so steering and distance checks are
        // horizontal; e.g. target (5, 3, 2) with the passant at y 1 gives (5, 1, 2).
        Vector3 _vec = new Vector3(vec.x, myTransform.position.y, vec.z);
        return _vec;
    }


    /*
     * MoveTo
     */

    IEnumerator MoveTo(Transform target, Collider interior, int collisionMask, bool outsideMove)
    {
        // set a new target level in the direction of the target point

        
        Vector3 target_level = GetLevelPosition(target.position);

        // Coroutine that walks toward a moving Transform, re-reading its position every iteration,
        // until it is within 0.25 units horizontally.
        Vector3 targetDirection = target_level - myTransform.position;

        // Seeded above the 0.25 stop distance so the loop always runs at least once before the
        // first real measurement.
        Body_TargetDistance = 10.0f;

        while (Body_TargetDistance > 0.25f)
        {

            // look at this new target-direction-point

            target_level = GetLevelPosition(target.position);

            targetDirection = target_level - myTransform.position;

            // Rotation eases toward the target by a factor of deltaTime × 10 per frame, so turning
            // speed depends on frame time rather than snapping.
            myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.LookRotation(targetDirection), Time.deltaTime * 10.0f);

            Debug.DrawLine(myTransform.position, myTransform.TransformPoint(Vector3.forward * 0.5f), Color.magenta);
                        
            // check for collisions
            if (collisionMask != -1 && Physics.Raycast(myTransform.position, myTransform.forward, out enterExit_hitInfo, 0.5f, collisionMask))
            {
                // Any hit within 0.5 units ahead stops the walk; a collisionMask of -1 disables
                // this check entirely.
                Animation_InState = PassantAnimationState.Stand;


                if (!enterExit_hitInfo.collider.CompareTag("noCollision"))
                {
                    collisionWith = (ActorPassant)enterExit_hitInfo.collider.gameObject.GetComponent(typeof(ActorPassant));
                    // If the other passant is already blocked by this one, this one is allowed to
                    // move on, so two passants facing each other do not both wait forever.
                    if (collisionWith.collisionWith == this)
                    {
                        collisionWith = null;
                    }
                }
                else
                {
                    collisionWith = null;
                }



            }
            else
            {
                collisionWith = null;
            }





            if (collisionWith == null)
            {
                if (Animation_InState != PassantAnimationState.Walk)
                {
                    Animation_InState = PassantAnimationState.Walk;
                    // On resuming, the coroutine pauses 0.2 seconds after requesting the walk
                    // state before moving.
                    yield return new WaitForSeconds(0.2f);  // wait for animation to begin
                }

                // Moves 0.75 × Body_BasicSpeed units per second along the facing direction; e.g.
                // at basic speed 1 a target 3 units away takes about 4 seconds.
                transform.Translate(myTransform.forward * Body_BasicSpeed * Time.deltaTime * 0.75f, Space.World);
                Body_TargetDistance = Vector3.Distance(myTransform.position, target_level);

                // only on steps

                if (interior != null)
                {
                    // Inside an interior the height comes from a 2-unit downward ray against that
                    // collider only; stepping down to a lower surface also turns off outside
                    // ground snapping for the rest of this walk.
                    if (interior.Raycast(new Ray(myTransform.position, Vector3.down), out enterExit_hitInfo, 2.0f))
                    {
                        if (enterExit_hitInfo.point.y < currentYGroundPlane)
                        {
                            myTransform.position = new Vector3(myTransform.position.x, enterExit_hitInfo.point.y + feetOffset.y, myTransform.position.z);
                            target_level = GetLevelPosition(target.position);
                            outsideMove = false;
                        }
                    }

                }

                if (outsideMove == true)
                {
                    // Outside, the feet are snapped to any level-mask ground within 2 units below,
                    // and the target is re-levelled to the new height.
                    if (Physics.Raycast(new Ray(myTransform.position, Vector3.down), out enterExit_hitInfo, 2.0f, (int)levelMask))
                    {
                        myTransform.position = new Vector3(myTransform.position.x, enterExit_hitInfo.point.y + feetOffset.y, myTransform.position.z);
                        target_level = GetLevelPosition(target.position);

                        Debug.DrawRay(myTransform.position, Vector3.down, Color.red);
                    }
                }

                Debug.DrawLine(myTransform.position, target_level, Color.green);
            }
            else
            {
                Debug.DrawLine(myTransform.position, enterExit_hitInfo.collider.transform.position, Color.red);

                debugMessage = "passant blocking the way";
            }
            // Yields one frame per iteration; the loop ends only by reaching the target, so a
            // permanent block keeps the coroutine waiting.
            yield return 0;
        }
        
        collisionWith = null;
    }
    /// <summary>
    /// Same walk as the Transform overload but toward a fixed point, whose height is re-levelled to
    /// the passant each time it changes level.
    /// </summary>
    IEnumerator MoveTo(Vector3 target, Collider interior, int collisionMask, bool outsideMove)
    {
        // set a new target level in the direction of the target point
        
        

        Vector3 target_level = GetLevelPosition(target);

        Vector3 targetDirection = target_level - myTransform.position;

        Body_TargetDistance = 10.0f;

        while (Body_TargetDistance > 0.25f)
        {

            // look at this new target-direction-point

            targetDirection = GetLevelPosition(target_level) - myTransform.position;

            // Direction uses the target re-levelled to the current height, so a fixed target point
            // never tilts the rotation.
            myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.LookRotation(targetDirection), Time.deltaTime * 10.0f);

            Debug.DrawLine(myTransform.position, myTransform.TransformPoint(Vector3.forward * 0.5f), Color.magenta);
                        
            // check for collisions
            if (collisionMask != -1 && Physics.Raycast(myTransform.position, myTransform.forward, out enterExit_hitInfo, 0.5f, collisionMask))
            {
                Animation_InState = PassantAnimationState.Stand;


                if (!enterExit_hitInfo.collider.CompareTag("noCollision"))
                {
                    collisionWith = (ActorPassant)enterExit_hitInfo.collider.gameObject.GetComponent(typeof(ActorPassant));
                    if (collisionWith.collisionWith == this)
                    {
                        collisionWith = null;
                    }
                }
                else
                {
                    collisionWith = null;
                }



            }
            else
            {
                collisionWith = null;
            }





            if (collisionWith == null)
            {
                if (Animation_InState != PassantAnimationState.Walk)
                {
                    Animation_InState = PassantAnimationState.Walk;
                    yield return new WaitForSeconds(0.2f);  // wait for animation to begin
                }

                transform.Translate(myTransform.forward * Body_BasicSpeed * Time.deltaTime * 0.75f, Space.World);
                Body_TargetDistance = Vector3.Distance(myTransform.position, target_level);

                // only on steps

                if (interior != null)
                {
                    if (interior.Raycast(new Ray(myTransform.position, Vector3.down), out enterExit_hitInfo, 2.0f))
                    {
                        if (enterExit_hitInfo.point.y < currentYGroundPlane)
                        {
                            myTransform.position = new Vector3(myTransform.position.x, enterExit_hitInfo.point.y + feetOffset.y, myTransform.position.z);
                            target_level = GetLevelPosition(target);
                            outsideMove = false;
                        }
                    }

                }

                if (outsideMove == true)
                {
                    if (Physics.Raycast(new Ray(transform.position, Vector3.down), out enterExit_hitInfo, 2.0f, (int)levelMask))
                    {
                        myTransform.position = new Vector3(myTransform.position.x, enterExit_hitInfo.point.y + feetOffset.y, myTransform.position.z);
                        target_level = GetLevelPosition(target);

                        Debug.DrawRay(myTransform.position, Vector3.down, Color.red);
                    }
                }
                Debug.DrawLine(myTransform.position, target_level, Color.green);
            }
            else
            {
                 Debug.DrawLine(myTransform.position, enterExit_hitInfo.collider.transform.position, Color.red);

                 debugMessage = "passant blocking the way";
            }
            yield return 0;
        }
        collisionWith = null;
    }

    /*
     * Animation_SetIdle
     */

    public void Animation_SetIdle()
    {
        // Idle gestures are skipped entirely while the played state is Sit, so calls from the
        // sitting updater only reset its timer.
        if (_animation_instate != PassantAnimationState.Sit)
        {

            // Range over ints excludes the upper bound, giving 0 to 4; 3 or 4 plays the clock
            // check (2 in 5) and 0 to 2 the look-around (3 in 5).
            if (UnityEngine.Random.Range(0, 5) > 2)
            {
                Animation_InIdle = true;
                Animation_InIdleState = animation["clock"];

                if (!myAnimation.IsPlaying("clock"))
                {
                    myAnimation.CrossFade("clock");
                }
                // Idle is queued after the gesture with StopAll, so the character returns to the
                // standing idle once the one-shot finishes.
                myAnimation.CrossFadeQueued("idle", 0.0f, QueueMode.CompleteOthers, PlayMode.StopAll);
            }
            else
            {
                Animation_InIdle = true;
                Animation_InIdleState = animation["lookaround"];

                if (!myAnimation.IsPlaying("lookaround"))
                {
                    myAnimation.CrossFade("lookaround");
                }
                myAnimation.CrossFadeQueued("idle", 0.0f, QueueMode.CompleteOthers, PlayMode.StopAll);
            }
        }
    }

    /*
     * Animation_UpdateStanding
     */

    public void Animation_UpdateStanding()
    {
        // only if wanted animation-state has change
        if (_animation_instate != Animation_InState)
        {
            // first, check, which state is playing at the moment and begin transition

            switch (_animation_instate)
            {
                // Leaving Sit waits until any running one-shot ends, returning early so
                // _animation_instate stays Sit and the transition is retried next frame.
                case PassantAnimationState.Sit:
                    if (Animation_InIdle)
                    {
                        Animation_SetIdle();
                        return;
                    }
                    if (Animation_InIdleState != null)
                    {
                        if (myAnimation.IsPlaying(Animation_InIdleState.name))
                        {
                            return;
                        }
                    }

                    // Standup becomes the tracked one-shot, keeping Animation_InIdle true until it
                    // stops, with idle queued to follow.
                    Animation_InIdle = true;
                    Animation_InIdleState = animation["standup"];
                    myAnimation.CrossFade("standup");
                    myAnimation.CrossFadeQueued("idle", 0.5f, QueueMode.CompleteOthers, PlayMode.StopAll);
                    break;

                case PassantAnimationState.Hold:
                    Animation_InIdle = true;
                    Animation_InIdleState = animation["releasehold"];
                    myAnimation.CrossFade("releasehold");
                    myAnimation.CrossFadeQueued("walk", 0.5f, QueueMode.CompleteOthers, PlayMode.StopAll);
                    break;

                // From walking, a pending one-shot defers the switch; otherwise the idle variant
                // matches whether the umbrella is open.
                case PassantAnimationState.Walk:
                    if (Animation_InIdle || Animation_InIdleState != null)
                    {
                        Animation_SetIdle();
                        return;
                    }
                    if (!Umbrella_IsOpen)
                    {
                        myAnimation.CrossFade("idle", 0.5f);
                    }
                    else
                    {
                        myAnimation.CrossFade("idleumbrella", 0.5f);
                    }
                    break;
            }

            // After a transition the next random idle comes sooner, in 5 to 15 seconds.
            Animation_InIdleTime = UnityEngine.Random.Range(5.0f, 15.0f);

            // Recording the new state here ends the transition; cases without a branch, such as
            // Nothing, switch state without any crossfade.
            _animation_instate = Animation_InState;
        }


        // create a random idle action on passant or stop

        if (Animation_InIdle == false)
        {
            // Umbrella changes happen only while no one-shot is playing, so they never cut a
            // transition clip.
            if (Umbrella_IsNeeded && !Umbrella_IsOpen)
            {
                Umbrella_IsOpen = true;
                myAnimation.CrossFade("idleumbrella", 0.6f);
            }
            if (!Umbrella_IsNeeded && Umbrella_IsOpen)
            {
                myAnimation.CrossFade("idle", 0.6f);

                // Keeps the umbrella rendered for the 0.6 second crossfade back to idle.
                Umbrella_Time = 0.6f;
                Umbrella_IsOpen = false;
            }
            
            if (!Umbrella_IsOpen)
            {
                // The idle timer runs only with the umbrella closed; when it expires a gesture
                // plays and the next wait is 15 to 35 seconds.
                Animation_InIdleTime -= Time.deltaTime;
                if (Animation_InIdleTime < 0)
                {
                    Animation_SetIdle();
                    Animation_InIdleTime = UnityEngine.Random.Range(Animation_InIdleTime_min, Animation_InIdleTime_max);
                }
            }
        }


    }

    /*
     * Animation_UpdateWalking
     */

    public void Animation_UpdateWalking()
    {
        // only if wanted animation-state has change
        if (_animation_instate != Animation_InState)
        {
            // first, check, which state is playing at the moment and begin transition

            switch (_animation_instate)
            {
                // Standing up before walking follows the same wait rule as in
                // Animation_UpdateStanding, with walk queued after standup.
                case PassantAnimationState.Sit:
                                        
                    if (Animation_InIdle)
                    {
                        Animation_SetIdle();
                        return;
                    }

                    // As in the standing path, this returns while the previous one-shot clip
                    // still plays.
                    if (Animation_InIdleState != null && myAnimation.IsPlaying(Animation_InIdleState.name))
                    {
                        return;
                    }

                    Animation_InIdle = true;
                    Animation_InIdleState = animation["standup"];
                    myAnimation.CrossFade("standup");
                    myAnimation.CrossFadeQueued("walk", 0.5f, QueueMode.CompleteOthers, PlayMode.StopAll);
                    break;

                case PassantAnimationState.Hold:
                    Animation_InIdle = true;
                    Animation_InIdleState = animation["releasehold"];
                    myAnimation.CrossFade("releasehold");
                    myAnimation.CrossFadeQueued("walk", 0.5f, QueueMode.CompleteOthers, PlayMode.StopAll);
                    break;

                case PassantAnimationState.Stand:
                    if (!Umbrella_IsOpen)
                    {
                        myAnimation.CrossFade("walk", 0.5f);
                    }
                    else
                    {
                        myAnimation.CrossFade("walkumbrella", 0.5f);
                    }
                    break;

                // Nothing is the state left by LOD 2 or 3; it restarts the walk loop directly when
                // animation is enabled again.
                case PassantAnimationState.Nothing:
                    if (!Umbrella_IsOpen)
                    {
                        myAnimation.CrossFade("walk", 0.5f);
                    }
                    else
                    {
                        myAnimation.CrossFade("walkumbrella", 0.5f);
                    }
                    break;


            }

            Animation_InIdleTime = UnityEngine.Random.Range(5.0f, 15.0f);
            
            _animation_instate = Animation_InState;
        }
        
        // animation speed depending on actors base speed
        
        if (in_state == PassantBehaviorState.InWalksys)
        {
            // Walk clip speed is recomputed every update in the walk system so changes to
            // Body_BasicSpeed show at once.
            animation["walk"].speed = Body_BasicSpeed * Body_AnimationSpeed;
            animation["walkumbrella"].speed = Body_BasicSpeed * Body_AnimationSpeed;
        }
            


        // open umbrella

        if (Umbrella_IsNeeded && !Umbrella_IsOpen)
        {
            Umbrella_IsOpen = true;
            myAnimation.CrossFade("walkumbrella", 0.6f);
        }

        // close umbrella

        if (!Umbrella_IsNeeded && Umbrella_IsOpen)
        {
            Umbrella_IsOpen = false;

            // Umbrella stays visible for the length of the 0.6 second crossfade to the plain walk.
            Umbrella_Time = 0.6f;

            myAnimation.CrossFade("walk", 0.6f);
        }

    }

    /*
     * Animation_UpdateSitting
     */

    public void Animation_UpdateSitting()
    {
        // only if wanted animation-state has change
        if (_animation_instate != Animation_InState)
        {
            // first, check, which state is playing at the moment and begin transition

            switch (_animation_instate)
            {
                // Walk and Hold fall through to the sit transition at once; only a Stand with a
                // pending one-shot waits.
                case PassantAnimationState.Walk:
                    break;

                case PassantAnimationState.Stand:
                    if (Animation_InIdle)
                    {
                        return;
                    }
                    break;

                case PassantAnimationState.Hold:
                    break;
            }

            Animation_InIdle = true;
            Animation_InIdleState = animation["sitdown"];
            // StopAll makes sitdown replace any running clip, then idlesit loops after it.
            myAnimation.CrossFade("sitdown", 0.5f, PlayMode.StopAll);
            myAnimation.CrossFadeQueued("idlesit", 0.5f, QueueMode.CompleteOthers, PlayMode.StopAll);
            
            Animation_InIdleTime = UnityEngine.Random.Range(5.0f, 15.0f);

            _animation_instate = Animation_InState;
        }

        // create a random idle action on passant or stop

        Animation_InIdleTime -= Time.deltaTime;
        // Because _animation_instate is Sit by now, Animation_SetIdle does nothing here and only
        // the timer is reset.
        if (Animation_InIdleTime < 0)
        {
            Animation_SetIdle();
            Animation_InIdleTime = UnityEngine.Random.Range(Animation_InIdleTime_min, Animation_InIdleTime_max);
        }




        // The umbrella is forced hidden and closed every frame while sitting.
        Umbrella_Renderer.enabled = false;
        Umbrella_IsOpen = false;

    }

    /*
     * Animation_UpdateHolding
     */

    public void Animation_UpdateHolding()
    {
        // only if wanted animation-state has change
        if (_animation_instate != Animation_InState)
        {
            // first, check, which state is playing at the moment and begin transition

            switch (_animation_instate)
            {
                case PassantAnimationState.Walk:
                    break;

                case PassantAnimationState.Stand:
                    if (Animation_InIdle)
                    {
                        return;
                    }
                    break;

                // Sit must stand fully resolved before holding, using the same wait rules as the
                // other updaters.
                case PassantAnimationState.Sit:
                    if (Animation_InIdle)
                    {
                        Animation_SetIdle();
                        return;
                    }
                    if (Animation_InIdleState != null && myAnimation.IsPlaying(Animation_InIdleState.name))
                    {
                        return;
                    }
                    break;
            }

            // Holdup is the tracked one-shot, with idlehold looping afterwards; no idle timer is
            // reset in this state.
            Animation_InIdle = true;
            Animation_InIdleState = animation["holdup"];
            myAnimation.CrossFade("holdup");
            myAnimation.CrossFadeQueued("idlehold", 0.5f, QueueMode.CompleteOthers, PlayMode.StopAll);
            _animation_instate = Animation_InState;
        }

        // Umbrella is hidden every frame while holding.
        Umbrella_Renderer.enabled = false;
        Umbrella_IsOpen = false;

    }

    /*
     * MorphUvsToAtlasTexture
     */

    public void MorphUvsToAtlasTexture()
    {

        // Picks a random body texture name; texturesUsed must be non-empty or the index is out of
        // range.
        targetTexture = texturesUsed[UnityEngine.Random.Range(0, texturesUsed.Length)];
        int targetArea = sourceTexture.GetAreaByName(targetTexture);
        

        if (Body != null)
        {
            // A MeshFilter is added to the body to hold the remapped mesh alongside the skinned
            // renderer.
            MeshFilter meshfilter = (MeshFilter)Body.AddComponent(typeof(MeshFilter));
            SkinnedMeshRenderer skinrenderer =  Body.GetComponent<SkinnedMeshRenderer>();

            // Reuse path: a mesh already remapped for this texture is shared, so no UV work or new
            // mesh is made.
            if (atlasMeshes.ContainsKey(targetTexture))
            {
                meshfilter.sharedMesh = atlasMeshes[targetTexture];
                skinrenderer.sharedMesh = atlasMeshes[targetTexture];
            }
            else
            {
                // Reading MeshFilter.mesh gives this object its own mesh instance, so remapping
                // UVs below leaves the source asset untouched.
                meshfilter.mesh = skinrenderer.sharedMesh;

                Mesh mesh = new Mesh();
                mesh = meshfilter.mesh;

                // GetAreaByName returns -1 when the name is not found; the mesh is then cached
                // with its UVs unchanged.
                if (targetArea > -1)
                {
                    mesh.uv = sourceTexture.MoveUvsToArea(mesh.uv, targetArea);
                }

                mesh.name = targetTexture;
                skinrenderer.sharedMesh = mesh;
                // Caching under the texture name makes every later passant with the same texture
                // take the reuse path.
                atlasMeshes.Add(mesh.name, mesh);
            }
        }


        // Umbrella texture is chosen independently of the body texture from the four fixed names.
        string myUmbrellaTexture = umbrellaTexturesUsed[UnityEngine.Random.Range(0, umbrellaTexturesUsed.Length)];
        int myUmbrellaTextureTargetArea = sourceTexture.GetAreaByName(myUmbrellaTexture);

        if (Umbrella != null)
        {
            if (atlasMeshes.ContainsKey(myUmbrellaTexture))
            {
                Umbrella.GetComponent<MeshFilter>().sharedMesh = atlasMeshes[myUmbrellaTexture];
            }
            else
            {
                // Reading mesh instantiates the umbrella's own copy, which is remapped in place
                // and then cached for reuse.
                Mesh mesh = Umbrella.GetComponent<MeshFilter>().mesh;

                if (myUmbrellaTextureTargetArea > -1)
                {
                    mesh.uv = sourceTexture.MoveUvsToArea(mesh.uv, myUmbrellaTextureTargetArea);
                }

                mesh.name = myUmbrellaTexture;
                atlasMeshes.Add(mesh.name, mesh);
            }
        }
    }


    /*
     * Start
     */

    void Start()
    {
        // Cached references are used throughout; Update and MoveTo rely on myTransform, so Start
        // must run before either.
        myTransform = transform;
        myAnimation = animation;

        // The child collider box is moved to layer 21 and starts inactive; Update activates it
        // only for pedestrians not in a bus.
        Pedestrian_Collider = myTransform.FindChild("PassantColliderBox").gameObject;
        Pedestrian_Collider.layer = 21;
        if ((bool)Pedestrian_Collider)
        {
            Pedestrian_Collider.active = false;
        }

        // The CharacterController exists only to supply size: its height and radius are copied
        // into a CapsuleCollider and the controller is removed.
        CharacterController myCharController = (CharacterController)gameObject.GetComponent(typeof(CharacterController));
        myBodyHeight = myCharController.height;
        myBodyRadius = myCharController.radius;
        DestroyImmediate(myCharController);

        Body_Physics = (CapsuleCollider)gameObject.AddComponent(typeof(CapsuleCollider));
        Body_Physics.height = myBodyHeight;
        Body_Physics.radius = myBodyRadius;
               
        // prepare weather
        myWeatherStep = Mathf.Max(UnityEngine.Random.value * 0.5f, 0.1f);

        // renderer

        Body_Renderer = (SkinnedMeshRenderer)Body.renderer;
        // Body shadows are off on the mesh; the Projector shadow replaces them when enabled.
        Body_Renderer.castShadows = false;
        Body_Renderer.receiveShadows = false;
        Body_Renderer.skinNormals = false;
                
        // get renderer array

        Renderers_LOD0 = (Component[])base.GetComponentsInChildren(typeof(Renderer), false);

        // prepare UVs

        MorphUvsToAtlasTexture();

        // move passant to roadside layer

        if (ParentBus == null)
        {
            // Passants not parented to a bus are moved to the AIPeople layer.
            gameObject.layer = (int)Layers.AIPeople;
        }

        // add floorOffset

        feetOffset = Vector3.up * Mathf.Abs(myTransform.FindChild("_floor").localPosition.y * myTransform.localScale.y);

        // feetOffset comes from the _floor marker's local height scaled by the object's scale,
        // e.g. -0.9 × 1.1 gives 0.99 up; the marker is then destroyed, so this runs only once.
        DestroyImmediate(myTransform.FindChild("_floor").gameObject);


        // check for shadow

        if (Shadow != null)
        {
            // The projector shadow is destroyed when the shadow setting is below 4, otherwise
            // moved to layer 14.
            if ((int)SettingsManager.Settings.shadows < 4)
            {
                DestroyImmediate(Shadow.gameObject);
            }
            else
            {
                Shadow.gameObject.layer = 14;
            }
        }

        // animation-init

        Animation_Ini();

        // umbrella

        Umbrella_Renderer = Umbrella.renderer;
        // Umbrella starts hidden, closed and not needed; Update then drives its visibility.
        Umbrella_Renderer.enabled = false;
        Umbrella_IsNeeded = false;
        Umbrella_Time = 0.0f;
        Umbrella_IsOpen = false;
        Umbrella.active = false;


        // get pedestrian attribute

        Pedestrian_Control = (Pedestrian)GetComponent(typeof(Pedestrian));
    }

    public void RemoveMe()
    {
        DestroyImmediate(this.gameObject);
        DestroyImmediate(this);
    }

    /*
     * Update
     */


    void Update()
    {
        // update only outside a movie and after initialization
        if (StateMachine.GameRunning == false || StateMachine.GamePaused == true || animationsReady == false)
        {
            // No work happens while the game is not running, is paused, or before Animation_Ini
            // has finished.
            return;
        }

        // count hit-animation-time

        if (hitTime > 0)
        {
            // hitTime is counted down toward zero here.
            hitTime -= Time.deltaTime;
        }


        // set lod

        distance = (forceLOD) ? forceDistance : Vector3.Distance(myTransform.position, Actor.Position_2D);

        // Example: a distance of 80 is above 75 but not above 100, giving LOD 2; exactly 25 gives
        // LOD 0.
        if (distance > distance_SiwtchInvisble)
        {
            Lod = 3;
        }
        else if (distance > distance_SwitchToLOD2)
        {
            Lod = 2;
        }
        else if (distance > distance_SwitchToLOD1)
        {
            Lod = 1;
        }
        else
        {
            Lod = 0;
        }

        // set shadow

        // only three times cheaper to not update projectors 
        // but trasnforms of cylinder containing projector
        if ((bool)Shadow)
        {
            // The projector shows only at LOD 0 and only when not in a bus.
            Shadow.gameObject.active = (displayShadow && _lod < 1);
        }
        

        // Cleared before the walk system's check further down in this same call.
        firstFrame = false;


        /*
         * UMBRELLA
         */

        if (Umbrella_Time > 0)
        {
            Umbrella_Time -= Time.deltaTime;
        }

        // umbrella should be visible

        if (_lod > 1 && !Umbrella_IsNeeded)
        {
            // At LOD 2 or 3 an umbrella that is no longer needed closes at once, without the
            // fade-out delay.
            Umbrella_IsOpen = Umbrella_IsNeeded;
            Umbrella_Time = 0.0f;
        }

        // Visible while open or during the close delay; the umbrella object is activated to match.
        Umbrella_Renderer.enabled = Umbrella_IsOpen || (Umbrella_Time > 0.0f);
        Umbrella.active = Umbrella_Renderer.enabled;


        if (State_Changing == false)
        {
            // Runs once only, so break works as an early exit from the state checks.
            for (int i = 0; i == 0; i++)
            {
                // stop

                if (in_state == PassantBehaviorState.InStop)
                {
                    break;
                }

                // bus


                if (in_state == PassantBehaviorState.InBus)
                {
                    // In a bus the passant is held at its seat and loses its shadow; an open
                    // umbrella is closed.
                    myTransform.localPosition = Body_inSeatPosition;

                    displayShadow = false;

                    if (Umbrella_IsOpen)
                    {
                        Umbrella_IsNeeded = false;
                    }
                    break;
                }

                // walksys


                if (in_state == PassantBehaviorState.InWalksys)
                {
                    // Walkers are snapped to level ground found within 4 units below, plus the
                    // feet offset.
                    if (Physics.Raycast(myTransform.position, Vector3.down, out myGroundHit, 4.0f, levelMask))
                    {
                        myTransform.position = myGroundHit.point + feetOffset;
                    }

                    // Umbrella is needed when rain exceeds this passant's threshold or when
                    // forceUmbrella is set.
                    if (!(Environment.Rain <= myWeatherStep) || forceUmbrella)
                    {
                        Umbrella_IsNeeded = true;
                    }
                    else
                    {
                        Umbrella_IsNeeded = false;
                    }


                    displayShadow = true;

                    // At LOD 2 or 3 with no animation change pending, the rest of Update is
                    // skipped, leaving the collider and animation untouched.
                    if (_lod > 1 && !firstFrame && Animation_InState == _animation_instate)
                    {
                        return;
                    }
                    break;
                }

            }
        }
        else if (myAnimation.enabled == false)
        {
            // Re-enables animation while State_Changing so a transition can play even if the LOD
            // had disabled it.
            myAnimation.enabled = true;
        }


        // set pedestarian behavior

        if ((bool)Pedestrian_Collider)
        {
            // The pedestrian collider box is active only for pedestrians not riding a bus.
            Pedestrian_Collider.active = (isPedestrian && in_state != PassantBehaviorState.InBus);
        }
        

        /*
         * ANIMATIONS
         */

        // check if the inIdle - flag can be switched off again

        if (Animation_InIdle == true)
        {
            // A one-shot transition or gesture is finished once its clip stops playing, which
            // clears the flag so the updaters can act again.
            if (Animation_InIdleState != null)
            {
                if (myAnimation.IsPlaying(Animation_InIdleState.name) == false)
                {
                    Animation_InIdle = false;
                    Animation_InIdleState = null;
                }
            }
        }

        // animation state
        
        if (myAnimation.enabled)
        {
            // Animation is updated only when enabled, that is at LOD 0 or 1 or while
            // State_Changing.
            if (Animation_InState == PassantAnimationState.Stand)
            {
                Animation_UpdateStanding();
            }
            else if (Animation_InState == PassantAnimationState.Walk)
            {
                Animation_UpdateWalking();
            }
            else if (Animation_InState == PassantAnimationState.Sit)
            {
                Animation_UpdateSitting();
            }
            else if (Animation_InState == PassantAnimationState.Hold)
            {
                Animation_UpdateHolding();
            }
        }





    }

    /*
     * OnDrawGizmos (create the modif gizmos)
     */

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        // Draws an editor icon at the cached transform position.
        Gizmos.DrawIcon(myTransform.position, "GameObject.png");
    }




}
