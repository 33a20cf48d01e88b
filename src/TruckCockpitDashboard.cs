/*
 * Drives a truck cockpit's dashboard from the parent truck, its lights and the cockpit start
 * timer. Initialize must run first: it places the dashboard where the cockpit's placeholder was
 * and starts the UpdateMe coroutine. From then on, UpdateMe runs once per frame and copies light
 * states, warning lamps, the clock text and the needle values into the dashboard objects. OnEnable
 * and OnDisable restart or stop that coroutine, but only after Initialize has set isInitialized.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Vehicle/Truck Cockpit Dashboard")]
public class TruckCockpitDashboard : MonoBehaviour
{
    [HideInInspector]
    public TruckCockpit parentCockpit;

    public CockpitDashboardNeedle speed;
    public CockpitDashboardNeedle rotations;
    public CockpitDashboardNeedle fuel;
    public CockpitDashboardNeedle temperature;

    public ToggleProperty lightsFront;
    public ToggleProperty lightsFar;
    public ToggleProperty lightsFog;

    public ToggleProperty blinkerLeft;
    public ToggleProperty blinkerRight;
    public ToggleProperty signBrake;
    public ToggleProperty signABS;
    public ToggleProperty signOil;
    public ToggleProperty signDamage;
    public ToggleProperty signIce;
    public ToggleProperty signIgnition;
    public ToggleProperty signFuel;
    public ToggleProperty signAirbag;
    public ToggleProperty signBattery;

    public Material dashboardMaterial;
    public Material dashboardMaterial_on;

    public MeshRenderer[] lighted;
    bool lightOn;

    VehicleLights lights;
    float fuelBlink = 0.5f;

    GameObject _gameObject;
    bool isInitialized;
    /// <summary>
    /// Takes the placeholder's local position and rotation, destroys the placeholder and stores
    /// this transform in cockpit.dashboardPosition instead. Later readers of that field therefore
    /// get the dashboard itself. isInitialized is set just before the coroutine starts, so OnEnable
    /// and OnDisable do nothing until setup is complete.
    /// </summary>
    public void Initialize(TruckCockpit cockpit)
    {
        _gameObject = gameObject;
        parentCockpit = cockpit;
        transform.parent = cockpit.transform;
        transform.localPosition = cockpit.dashboardPosition.transform.localPosition;
        transform.localRotation = cockpit.dashboardPosition.transform.localRotation;
        DestroyImmediate(cockpit.dashboardPosition.gameObject);
        cockpit.dashboardPosition = transform;

        lights = parentCockpit.parentTruck.lights;


        speed.Start();
        rotations.Start();
        fuel.Start();
        temperature.Start();

        time = GetComponentInChildren<TextMesh>();

        isInitialized = true;
        StartCoroutine(UpdateMe());

    }
    /// <summary>
    /// Stops any running loop before starting a new one, so enabling the dashboard again never
    /// leaves two UpdateMe loops running side by side.
    /// </summary>
    void OnEnable()
    {
        if (isInitialized)
        {
            StopAllCoroutines();
            _gameObject.active = true;
            StartCoroutine(UpdateMe());
            Debug.Log("TruckCockpitDashboard.Enable()", _gameObject);
        }
    }
    void OnDisable()
    {
        if (isInitialized)
        {
            StopAllCoroutines();
            _gameObject.active = false;
            Debug.Log("TruckCockpitDashboard.Disable()", _gameObject);
        }
    }

    TextMesh time;
    /// <summary>
    /// Each pass of the outer loop waits one frame at the end. The loop ends for good once
    /// StateMachine.GameRunning is false. While the object is inactive or the game is paused, the
    /// loop idles without changing any display.
    /// </summary>
    IEnumerator UpdateMe()
    {
        for (; StateMachine.GameRunning; )
        {
            // freezed:
            for (; !(StateMachine.GameRunning && _gameObject.active); )
                yield return 1;

            // game paused:
            for (; StateMachine.GamePaused; )
                yield return 1;

            // Needs Gameplay.time_Clock to hold at least five characters; the first five become
            // the displayed clock.
            time.text = Gameplay.time_Clock.Substring(0, 5);

            // Materials are swapped only when the dashboard light state changes, not on every
            // frame.
            if (lightOn != lights.stateDashboard)
            {
                lightOn = lights.stateDashboard;
                if (lightOn)
                    RuntimeUtil.SetMaterialToRenderers(lighted, dashboardMaterial_on);
                else
                    RuntimeUtil.SetMaterialToRenderers(lighted, dashboardMaterial);
            }

            lightsFront.isOn = lights.stateFront;
            lightsFog.isOn = lights.stateFog;
            lightsFar.isOn = lights.stateFar;

            // A blinker lamp lights while blinkerTimer is positive and the active side is its own
            // side or Both.
            blinkerLeft.isOn = lights.blinkerTimer > 0 && (lights.blinkerActiveSide == Side.Left || lights.blinkerActiveSide == Side.Both);
            blinkerRight.isOn = lights.blinkerTimer > 0 && (lights.blinkerActiveSide == Side.Right || lights.blinkerActiveSide == Side.Both);

            signBrake.isOn = parentCockpit.parentTruck.Engine_ManualBrake;
            // The warning lamps go out at staggered StartTimer values. For example, at StartTimer
            // 3.5 the battery, ABS, oil, airbag and ignition lamps are lit and the ice lamp is
            // off. At 0 all of them are off, although ignition also stays lit while the engine is
            // not running.
            signBattery.isOn = parentCockpit.StartTimer > 3;

            signABS.isOn = parentCockpit.StartTimer > 3;
            signOil.isOn = parentCockpit.StartTimer > 2;
            signAirbag.isOn = parentCockpit.StartTimer > 0;
            signIce.isOn = parentCockpit.StartTimer > 4;

            signIgnition.isOn = parentCockpit.StartTimer > 3 || !parentCockpit.parentTruck.Engine_IsRunning;
            // The fuel lamp is steady while fuel is between 0.15 and 0.3, because fuelBlink is
            // held at 0.5 there. Below 0.15, fuelBlink counts down from 0.5 to -0.5 and wraps, so
            // the lamp is on during the positive half and off during the negative half. This line
            // reads fuelBlink before this frame's update.
            signFuel.isOn = parentCockpit.parentTruck.hangarVehicle.fuelStand < 0.3f && parentCockpit.parentTruck.Engine_IsRunning && fuelBlink > 0;
            if (parentCockpit.parentTruck.hangarVehicle.fuelStand < 0.15f)
            {
                fuelBlink -= Time.deltaTime;
                if (fuelBlink < -0.5f)
                    fuelBlink = 0.5f;
            }
            else
                fuelBlink = 0.5f;

            // While StartTimer is 2 or more, all four needles are held at zero instead of showing
            // live truck values.
            if (parentCockpit.StartTimer < 2)
            {
                speed.progress = parentCockpit.parentTruck.Engine_DrivingSpeed;
                rotations.progress = parentCockpit.parentTruck.Engine_Rotations;
                fuel.progress = parentCockpit.parentTruck.hangarVehicle.fuelStand;
                temperature.progress = parentCockpit.parentTruck.Engine_Temperature;
            }
            else
            {
                speed.progress = 0;
                rotations.progress = 0;
                fuel.progress = 0;
                temperature.progress = 0;
            }

            yield return 1;
        }
    }
}
