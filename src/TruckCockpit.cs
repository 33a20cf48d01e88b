/*
 * Runs a truck's interior cockpit. Initialize, which Start runs with a null truck only when
 * `debug` is set, does the setup: it attaches the high-detail doors to the chassis doors, prepares
 * the wiper, sunblend and pedal animations, creates the dashboard, initializes the mirrors, caches
 * the truck's lights, and then starts UpdateMe. UpdateMe runs once per frame while the game is
 * running and the object is active. Each frame it syncs the lit material, mirror rendering and
 * interior-only objects to state changes, stops or loops the wiper sweep, and counts down
 * StartTimer. OnEnable and OnDisable restart or stop that loop, but only after initialization.
 * CockpitDashboardNeedle turns a value into a needle angle.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Vehicle/Truck Cockpit")]
[RequireComponent(typeof(Animation))]
public class TruckCockpit : MonoBehaviour {

	public Vector3 DriverLocalPosition;
	public float DriverTilt;
	public float DriverArmsTilt;
	public float DriverArmsReach;
	public float DriverArmsRadius;
	public Transform SteeringWheel;
	
	public Collider bounds;

	public GameObject body;
	public GameObject doorLeftHi;
	public GameObject doorRightHi;
	
	[HideInInspector]
	public Truck parentTruck;
	
	public GameObject dashboardPrefab;
	[HideInInspector]
	public TruckCockpitDashboard dashboard;
	public Transform dashboardPosition;
	
	public Material cockpitMaterial;
	public Material cockpitMaterial_on;
	public MeshRenderer[] lighted;
	public GameObject[] hideFromOutside;
	
	[HideInInspector]
	public float StartTimer = 0;
	
	[HideInInspector]
	public AnimationState wiperAnimation;
	[HideInInspector]
	public int wipersSpeed = 0;
	
	public Collider[] ignoreCollisions;

	private bool sunblend = false;
	
	public bool debug = false;

	/// <summary>
	/// Before initialization this does nothing, so Initialize is what starts the loop the first
	/// time.
	/// </summary>
	void OnEnable () {
		if (isInitialized) {
			StopAllCoroutines();
			_gameObject.active = true;
			StartCoroutine(UpdateMe());
			Debug.Log("TruckCockpit.Enable()", _gameObject);
		}
	}
	
	void OnDisable () {
		if (isInitialized) {
			StopAllCoroutines();
			_gameObject.active = false;
			Debug.Log("TruckCockpit.Disable()", _gameObject);
		}
	}

	void Start () {
		if (debug) StartCoroutine(Initialize (null));
	}
	
	/// <summary>
	/// Waits for the game to start and exits once it stops or the object goes inactive. Paused
	/// frames skip all of the work.
	/// </summary>
	IEnumerator UpdateMe () {
		while (!StateMachine.GameRunning) yield return null;
		
		while (StateMachine.GameRunning && _gameObject.active) {
			while (StateMachine.GamePaused) yield return null;
			
			// Materials are swapped only when the dashboard light state changes, not every frame.
			if (lightOn != lights.stateDashboard) {
				lightOn = lights.stateDashboard;
				if (lightOn)
					RuntimeUtil.SetMaterialToRenderers(lighted, cockpitMaterial_on);
				else
					RuntimeUtil.SetMaterialToRenderers(lighted, cockpitMaterial);
			}
			
			if (CameraControl.IsInsideCockpit != cameraInside) {
				cameraInside = CameraControl.IsInsideCockpit;
				mirrorLeft.UseCameraRendering = cameraInside;
				mirrorRight.UseCameraRendering = cameraInside;
				
				for (int i=0; i<hideFromOutside.Length; i++) {
					hideFromOutside[i].active = cameraInside;
				}
			}

			// With wipersSpeed at 0, the current sweep runs until time passes twice the clip
			// length, then resets and stops. At speed 1 or 2, each wrap resets time to 0 and
			// replays the wiper sound.
			if (wiperAnimation.time > 0 || wipersSpeed > 0) {
				if (wiperAnimation.time > (wiperAnimation.length * 2)) {
					wiperAnimation.time = 0;
					if (wipersSpeed < 1) {
						wiperAnimation.speed = 0;
						wiperAnimation.enabled = false;
					}
					else {
						parentTruck.sounds.Wipers(wipersSpeed);
					}
				}
			}

			// The timer decreases by frame time only while the engine runs, and it can end
			// slightly below zero.
			if (StartTimer > 0 && parentTruck.Engine_IsRunning) {
				StartTimer -= Time.deltaTime;
			}
			
			yield return null;
		}
	}
	
	#region properties
	
	private bool lightOn = false;
	/// <summary>
	/// Starting false means the first frame with the camera inside turns on the mirror rendering
	/// and interior objects.
	/// </summary>
	private bool cameraInside = false; //! start out of cockpit
	
	#endregion
	
	#region variables

	public VehicleBackMirror mirrorLeft;
	public VehicleBackMirror mirrorRight;
	
	Vector3 wheel;
	VehicleLights lights;
	
	#endregion
	
	#region INITIALIZATION
	
	private GameObject _gameObject;
	private bool isInitialized = false;
	
	public IEnumerator Initialize (Truck truck) {
		
		parentTruck = truck;
		if (parentTruck != null) {
			// Parenting under the chassis doors makes the high-detail doors follow the door
			// animation.
			doorLeftHi.transform.parent = truck.chassis.doorLeft.transform;
			doorRightHi.transform.parent = truck.chassis.doorRight.transform;
		}
		
		// initialize animations
		wiperAnimation	= AnimationUtil.SetupAnimation			(animation,	"wipers",	1,	1.0f, AnimationBlendMode.Blend);
		AnimationUtil.SetupAnimationAsManualPingPong		(animation,	"sunblend",	5);
		AnimationUtil.SetupAnimationAsManualPingPong		(animation,	"leftPedal",	10);
		AnimationUtil.SetupAnimationAsManualPingPong	(animation,	"rightPedal",	10);
		AnimationUtil.SetupAnimationAsManualPingPong	(animation,	"middlePedal",10);
		
		dashboard = (TruckCockpitDashboard) RuntimeUtil.InstantiateGameObjectWithComponent(dashboardPrefab, typeof(TruckCockpitDashboard));
		dashboard.Initialize( this );
		
		mirrorRight.Initialize(false);
		mirrorLeft.Initialize(false);
		
		wheel = SteeringWheel.eulerAngles;
		
		lights = parentTruck.lights;
		
		_gameObject = gameObject;
		isInitialized = true;
		
		StartCoroutine(UpdateMe());
		yield break;
	}
	
	#endregion
	
	#region MESHES
	
	public void SwitchDoors (bool state) {
		doorLeftHi.SetActiveRecursively(state);
		doorRightHi.SetActiveRecursively(state);
	}
	
	#endregion
	
	#region INPUTS
	
	public IEnumerator SwitchWipers () {
		if (parentTruck.HasDriver) {
			StartCoroutine(parentTruck.driver.Animation_SetAction("controlsRight"));
			// With a driver, the speed change waits 0.5 s for the hand animation; without one it
			// applies at once.
			yield return new WaitForSeconds(0.5f);
			
			SoundManager.Player_Inside("button4_wiper");
		}
		
		// Cycles 0→1→2→0. From 2, the next press gives 0 and leaves the animation to finish in
		// UpdateMe.
		wipersSpeed ++; if (wipersSpeed > 2) wipersSpeed = 0;
		if (wipersSpeed > 0) {
			if (animation.IsPlaying("wipers")==false) animation.Play("wipers");
			parentTruck.sounds.Wipers(wipersSpeed);
			wiperAnimation.enabled = true;
			wiperAnimation.speed = (float) wipersSpeed;
		}
		// Speed 2 shows no message.
		if (wipersSpeed == 1) UIMessage.Display(LocManager.loc["msg.wipers.on"]);
		else if (wipersSpeed == 0) UIMessage.Display(LocManager.loc["msg.wipers.off"]);
	}
	
	/// <summary>
	/// Changes the state of the sunblend panel
	/// </summary>
	public IEnumerator SwitchSunblend () {
		// Only works with a driver. The flag flips immediately, even though the panel is still
		// moving.
		if (!parentTruck.HasDriver) yield break;
		if (sunblend) {
			AnimationUtil.PlayManualPingPongReverse(animation, "sunblend", 1.0f);
			sunblend = false;
		}
		else {
			AnimationUtil.PlayManualPingPong(animation, "sunblend", 1.0f);
			sunblend = true;
		}
	}
	#endregion
	
	#region EDITOR
	
	void OnDrawGizmos () {
		Gizmos.color = Color.green;
		// Draws a 5 cm cube at the driver's seat position in world space.
		Gizmos.DrawWireCube(transform.TransformPoint(DriverLocalPosition), Vector3.one * 0.05f);
	}
	
	#endregion
}


/// <summary>
/// Maps a raw value onto a needle rotation between angleMin and angleMax.
/// </summary>
[System.Serializable]
public class CockpitDashboardNeedle {
	
	public Transform needle;
	
	public float angleMin = 0;
	public float angleMax = 0;
	
	[HideInInspector]
	public float angle = 0;
	
	public Vector3 rotationAxis;
	public float valueMax;
	
	float _progress = 0;
	public float progress {
		get {
			return _progress;
		}
		set {
			// The stored progress is the ratio, so the getter returns a fraction and not the value
			// passed in. For example, valueMax 120 and value 60 give 0.5, an angle halfway between
			// the limits.
			_progress = value / valueMax;
			angle = MathS.Lerp(angleMin, angleMax, _progress);
			
			// Each assignment moves the rotation only a Time.deltaTime fraction toward the target,
			// so the needle trails the value. Only the z Euler angle is replaced.
			needle.localRotation = Quaternion.Lerp(needle.localRotation, 
				Quaternion.Euler(needle.localEulerAngles.x, needle.localEulerAngles.y, angle),
				Time.deltaTime);
		}
	}
	
	Vector3 original;
	/// <summary>
	/// This class is not a MonoBehaviour, so Start runs only when its owner calls it.
	/// </summary>
	public void Start () {
		original = needle.localEulerAngles;
	}
}
