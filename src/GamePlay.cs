/*
 * Static game-wide state covering start info, realism-dependent respawn and fail settings, control
 * and camera lock flags, fail handling and an in-game clock. StartSession clears warnings and the
 * police fail count, applies the realism settings, starts the clock from the profile's time and
 * resets the actors. Fail records failMode, loads its texts, computes the continue and reset costs
 * and shows a dialog. ContinueFail or ResetFail then charges one of those costs, repairs the truck
 * by fail type and clears failMode. UpdateSession advances the clock, the profile's time counters
 * and the formatted clock text by one tick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Gameplay
{
    public const int GAME_MaxDriveTime = 8;
    public const int GAME_MinRestTime = 10;
    public static bool k_UseDriveTime = false;
    public static bool GAME_QuickMissionRestart = true;
    public static bool GAME_QuickRespawn = false;
    public const bool GAME_AutoMountVehicles = true;
    public static bool GAME_ImmediateWaterRespawn = false;
    public static bool GAME_ImmediateTiltingRespawn = false;
    public static int GAME_CollisionFailSensitivty = 0;
    public static int GAME_PoliceFailSensitivty = 0;
    public static int GAME_RuntimeFactor = 1;
    public static int StartInfo_Area = 5;
    public static int StartInfo_Vehicle = -1;
    public static bool StartInfo_Tow = false;
    public static string StartInfo_TowDock = string.Empty;
    public static bool StartInfo_SemiTow = false;
    public static bool StartInfo_Collector = false;
    public static LayerMask surfaceMask = LayerManager.CreateInclusiveMask(
        new int[] { 10, 23, 24 });
    public static bool LockGameplayByFunction = false;
    public static bool LockGameplayByMechanic = false;
    public static FailMode failMode = FailMode.none;
    public const float Fail_ResolveCosts_Police_Continue = 130f;
    public const float Fail_ResolveCosts_Police_Reset = 60f;
    /// <summary>
    /// Counts police fails in the session and is cleared in StartSession. Fail multiplies the
    /// police cost constants by it, so a second control costs 260 to continue and 120 to reset.
    /// </summary>
    public static int Fail_PoliceControlCount = 0;
    public const float Fail_ResolveCosts_Water_Reset = 600f;
    /// <summary>
    /// Filled by Fail and charged by ContinueFail or _ResetFail through
    /// Profile.Current.BuySomething.
    /// </summary>
    public static float Fail_ResolveCosts_Continue;
    public static float Fail_ResolveCosts_Reset;
    public static string time_Clock = "HH:MM:SS";
    public static int time_secondsOfDay = 0;
    public static int session_RuntimeCounter = 0;
    private static int timeStep;
    /// <summary>
    /// Game seconds added per UpdateSession call while in game; outside the game each call adds 1.
    /// </summary>
    public static int time_secondsPerRealSecond = 24;
    private static bool _ShowParkinglots;
    /// <summary>
    /// Hex for 86400. UpdateSession wraps time_secondsOfDay by it, so the value stays within
    /// 0..86399.
    /// </summary>
    public const int time_totalSecondsOfDay = 0x15180;
    private static string _FailMode_Title;
    private static string _FailMode_Description;

    public static void ResetStartInfo()
    {
        // Restores the same defaults as the field initializers and switches the game mode back to
        // Ego.
        StateMachine.GameMode = GameMode.Ego;
        StartInfo_Area = 5;
        StartInfo_Vehicle = -1;
        StartInfo_Tow = false;
        StartInfo_TowDock = string.Empty;
        StartInfo_SemiTow = false;
        StartInfo_Collector = false;
    }

    /// <summary>
    /// Takes the start info the level is being started with: the player starts in the start area.
    /// </summary>
    public static void GetStartInfo()
    {
        // Only the area is applied here; the vehicle, tow, semitow and collector values are only
        // written to the log.
        ActorPlayer.AreaID = StartInfo_Area;
        Debug.Log(string.Format("GamePlay.GetStartInfo() area: {0}, vehicle: {1}, tow: {2} ({3}), semitow: {4}, collector: {5}", StartInfo_Area, StartInfo_Vehicle, StartInfo_Tow, StartInfo_TowDock, StartInfo_SemiTow, StartInfo_Collector));
    }

    public static bool LockControls
    {
        get
        {
            // The non-short-circuit | reads every flag, and any one being true locks controls.
            // LockCamera also includes UIDialog.Visible, so an open dialog locks the camera while
            // LockControls stays false.
            return ActionManager.Visible | Cheats.Visible | LockGameplayByFunction | LockGameplayByMechanic;
        }
    }

    public static bool LockCamera
    {
        get
        {
            return ActionManager.Visible | Cheats.Visible | UIDialog.Visible | LockGameplayByFunction | LockGameplayByMechanic;
        }
    }

    public static bool ShowParkinglots
    {
        get
        {
            return _ShowParkinglots;
        }
        set
        {
            // Every known parking lot info is told the new value, even when it equals the old one.
            _ShowParkinglots = value;
            foreach (VehicleParkinglotInfo info in VehicleParkinglotInfo.All)
            {
                info.Change(_ShowParkinglots);
            }
        }
    }

    /// <summary>
    /// To update GamePlay-Settings according to current game-setting
    /// </summary>
    private static void UpdateGamePlaySettings()
    {
        // Realism mode turns off every quick or immediate respawn and raises police sensitivity
        // from 0 to 1 and collision sensitivity from 1 to 3.
        if (SettingsManager.Settings.useRealismMode)
        {
            GAME_QuickMissionRestart = false;
            GAME_ImmediateTiltingRespawn = false;
            GAME_ImmediateWaterRespawn = false;
            GAME_QuickRespawn = false;
            GAME_PoliceFailSensitivty = 1;
            GAME_CollisionFailSensitivty = 3;
        }
        else
        {
            GAME_QuickMissionRestart = true;
            GAME_ImmediateTiltingRespawn = true;
            GAME_ImmediateWaterRespawn = true;
            GAME_QuickRespawn = true;
            GAME_PoliceFailSensitivty = 0;
            GAME_CollisionFailSensitivty = 1;
        }
    }

    public static void StartSession()
    {
        UIMessage.ClearWarnings();
        Fail_PoliceControlCount = 0;
        UpdateGamePlaySettings();
        // Set time of day (seconds since new day had begun)
        Gameplay.StartGameTime();
        Actor.Reset();
        Mechanics_GarbageHatch.AllowActivation = false;
    }

    #region Fail-Methods & Members

    public static bool Failed
    {
        get
        {
            return failMode != FailMode.none;
        }
    }

    public static bool Fail_IsMissionFail
    {
        get
        {
            // Only these two modes count as mission fails, and the two in Fail_IsPoliceFail as
            // police fails. Fail handles every other mode as a drive fail using the vehicle's own
            // costs.
            return failMode == FailMode.MissionTimeout || failMode == FailMode.MissionCargoCondition;
        }
    }

    public static bool Fail_IsPoliceFail
    {
        get
        {
            return failMode == FailMode.PoliceDrivetime || failMode == FailMode.PoliceIllegalCargo;
        }
    }

    public static string FailMode_Title
    {
        get
        {
            return _FailMode_Title;
        }
    }

    public static string FailMode_Description
    {
        get
        {
            return _FailMode_Description;
        }
    }

    public static void Fail(FailMode mode)
    {
        Debug.Log("Fail() mode="+mode.ToString());
        // failMode is set first because the text keys and the Fail_Is checks below read it; for
        // example, FailMode.Water loads "fail.water" and "fail.water.description".
        failMode = mode;
        CameraControl.SetCutscene(Actor.Driver.transform, 45f, 30f, 10f);
        _FailMode_Title = LocManager.loc["fail."+failMode.ToString().ToLower()];
        _FailMode_Description = LocManager.loc["fail."+failMode.ToString().ToLower() + ".description"];
        UIManager.PlaySoundWindowShow();
        // A mission fail only ends an active mission as failed; it sets no costs and shows no
        // dialog here.
        if (Fail_IsMissionFail)
        {
            // cargo or time fail
            if(Mission.Active)
                Mission.FinishMission(false);
        }
        else if (Fail_IsPoliceFail)
        {
            Fail_PoliceControlCount++;
            // Costs grow with each control in a session: the third costs 3 × 130 = 390 to continue
            // and 3 × 60 = 180 to reset.
            Fail_ResolveCosts_Continue = Fail_ResolveCosts_Police_Continue * Fail_PoliceControlCount;
            Fail_ResolveCosts_Reset = Fail_ResolveCosts_Police_Reset * Fail_PoliceControlCount;
            UIDialog.ShowDialog(new UIManager.UIElement(Dialogs.Dialog_PoliceFail));
        }
        else
        {
            // other fail reasons
            Fail_ResolveCosts_Continue = ActorPlayer.Truck.hangarVehicle.definition.costsContinue;
            Fail_ResolveCosts_Reset = ActorPlayer.Truck.hangarVehicle.definition.costsReset;
            if (failMode == FailMode.Water)
            {
                // A water fail sets damage to 100, which is above the 99 at which
                // ActionMark_VehicleEntry refuses entry.
                ActorPlayer.Truck.hangarVehicle.damage = 100f;
            }
            else if (failMode == FailMode.KeelOver)
            {
                // Adds 50 damage capped at 100, so 30 becomes 80 and 70 becomes 100.
                ActorPlayer.Truck.hangarVehicle.damage = Mathf.Min(ActorPlayer.Truck.hangarVehicle.damage + 50f, 100f);
            }
            else if (failMode == FailMode.Damage)
            {
            }
            else if (failMode == FailMode.Fuel)
            {
                // Fuel fails replace the vehicle's costs with fixed ones: a van costs 75 to
                // continue and 150 to reset, and any other type costs 180 and 350.
                Fail_ResolveCosts_Reset = ActorPlayer.Truck.hangarVehicle.definition.vehicleType == VehicleType.Van ? 150f : 350f;
                Fail_ResolveCosts_Continue = ActorPlayer.Truck.hangarVehicle.definition.vehicleType == VehicleType.Van ? 75f : 180f;
            }
            UIDialog.ShowDialog(new UIManager.UIElement(Dialogs.Dialog_DriveFail));
        }
    }

    public static void ContinueFail()
    {
        Debug.Log("GamePlay.ContinueFail()");
        // Charges the continue cost computed by Fail, then repairs the truck in place by fail
        // type. Damage resets damage to 80, and KeelOver caps it at 60, so 90 drops to 60 while 40
        // stays at 40.
        Profile.Current.BuySomething(Fail_ResolveCosts_Continue, true);
        bool physicalRecovery = false;

        // reset all traffic relevant-stuff
        ActorPlayer.Truck.TrafficEvent_ResetAll();

        if (failMode == FailMode.Fuel)
        {
            // refill to 20% and start engine
            ActorPlayer.Truck.hangarVehicle.fuel = ActorPlayer.Truck.hangarVehicle.engine.fuelMax * 0.2f;
            ActorPlayer.Truck.StartEngine(true);
        }
        else if (failMode == FailMode.Damage)
        {
            // reset to 80%
            ActorPlayer.Truck.hangarVehicle.damage = 80f;
            ActorPlayer.Truck.StartEngine(true);
        }
        else if (failMode == FailMode.KeelOver)
        {
            ActorPlayer.Truck.hangarVehicle.damage = Mathf.Min(ActorPlayer.Truck.hangarVehicle.damage, 60f);
            physicalRecovery = true;
            ActorPlayer.Truck.StartEngine(true);
        }
        else if (failMode == FailMode.Water)
        {
            ActorPlayer.Truck.hangarVehicle.damage = 70f;
            physicalRecovery = true;
            ActorPlayer.Truck.StartEngine(true);
        }
        failMode = FailMode.none;
        CameraControl.SetState_Last();

        // Physics recovery for keel-over and water runs only after failMode is cleared and the
        // camera is back in its previous state.
        if(physicalRecovery)
            ActorPlayer.Truck.physics.Recover();
    }

    public static void ResetFail()
    {
        Debug.Log("GamePlay.ResetFail()");
        // Runs as a coroutine on StateMachine.instance because StartCoroutine needs a
        // MonoBehaviour, which a static class cannot provide.
        StateMachine.instance.StartCoroutine( _ResetFail() );
    }

    private static IEnumerator _ResetFail()
    {
        Truck truck = ActorPlayer.Truck;
        VehicleParkinglotInfo parkinglotInfo = VehicleParkinglotInfo.ByName[truck.hangarVehicle.parkinglotID];
        var level = LevelManager.FindLoader(LocationInfo.ByName[parkinglotInfo.LocationID].position);
        // A reload is needed when the truck's home parking lot lies under a level loader other
        // than the current one.
        bool needsReload = level != LevelSystem.currentLoader;
        Debug.LogError("loader=" + level.ToString() + " - currentLoader=" + LevelSystem.currentLoader.ToString());

        // Without a reload the screen fades to black first, waiting until GetBrickAlpha returns
        // false.
        if (!needsReload)
        {
            UIManager.ShowBrick("fader_black");
            while (UIManager.GetBrickAlpha("fader_black"))
            {
                yield return null;
            }
        }

        Profile.Current.BuySomething(Fail_ResolveCosts_Reset, true);

        // reset all traffic relevant-stuff
        ActorPlayer.Truck.TrafficEvent_ResetAll();

        // Reset leaves more damage than ContinueFail does: fuel is set to 20% of fuelMax, damage
        // to 95, keel-over damage is capped at 80 and water damage is set to 90.
        if (Gameplay.failMode == FailMode.Fuel)
        {
            ActorPlayer.Truck.hangarVehicle.fuel = ActorPlayer.Truck.hangarVehicle.engine.fuelMax * 0.2f;
        }
        else if (Gameplay.failMode == FailMode.Damage)
        {
            ActorPlayer.Truck.hangarVehicle.damage = 95f;
        }
        else if (Gameplay.failMode == FailMode.KeelOver)
        {
            ActorPlayer.Truck.hangarVehicle.damage = Mathf.Min(ActorPlayer.Truck.hangarVehicle.damage, 80f);
        }
        else if (Gameplay.failMode == FailMode.Water)
        {
            ActorPlayer.Truck.hangarVehicle.damage = 90f;
        }

        if (needsReload)
        {
            // must refresh other level
            Debug.LogWarning("Gameplay.ResetFail() needs reload");
            LevelSystem.CallRefresh(level);
            // Each flag is awaited until it rises and then falls, so the wait cannot pass before
            // the refresh, and the script pause after it, have even begun.
            while (!LevelSystem.isProcessing)
            {
                yield return null;
            }
            while (LevelSystem.isProcessing)
            {
                yield return null;
            }
            while (!StateMachine.GamePause_Script)
            {
                yield return null;
            }
            while (StateMachine.GamePause_Script)
            {
                yield return null;
            }
        }

        yield return new WaitForSeconds(0.5f);
        
        // The driver is made to exit only once the truck releases its engine lock, and nothing is
        // moved until the driver is out.
        while (truck.lockEngineAction)
        {
            // wait till vehicle reports it is save
            yield return null;
        }
        truck.MakeDriverExitVehicle();
        while (truck.HasDriver)
        {
            yield return null;
        }
        Debug.Log("GamePlay.ResetFail() driver has exited");

        // The player and truck are placed at the parking lot's area and transform, and the
        // player's area ID is updated to match.
        VehicleSpawning.MovePlayerToStartMark(parkinglotInfo.areaID);
        VehicleParkinglot parkinglot = parkinglotInfo.parkinglot;
        ActorPlayer.AreaID = parkinglotInfo.areaID;
        VehicleSpawning.MoveVehicleToPosition(truck, parkinglot.transform);

        Debug.Log("GamePlay.ResetFail() stuff has been moved");

        UIManager.HideBrick("fader_black");
        while (UIManager.GetBrickAlpha("fader_black"))
        {
            yield return null;
        }

        // An active mission ends as failed, and failMode is cleared only after the fade back in.
        if (Mission.Active)
        {
            Mission.FinishMission(false);
        }
        failMode = FailMode.none;
        yield return new WaitForSeconds(0.5f);
    }

    #endregion Fail-Methods & Members        
    #region Time-Methods & Members

    // as sum time since 00:00
    public static float time_hoursOfDay
    {
        get
        {
            // Float hours wrapped below 24; for example, 45030 seconds gives about 12.508.
            return (float)time_secondsOfDay / 60 / 60 % 24;
        }
    }
    public static float time_minutesOfDay
    {
        get
        {
            // Integer division drops the seconds before the float conversion, so 45030 seconds
            // gives 750 minutes.
            return time_secondsOfDay / 60;
        }
    }
    // as separate clock values
    public static int time_Clock_Hour
    {
        get
        {
            return (int)time_hoursOfDay;
        }
    }
    public static int time_Clock_Minute
    {
        get
        {
            // With 45030 seconds the clock reads 12 hours, 750 % 60 = 30 minutes and 45030 % 60 =
            // 30 seconds.
            return (int)time_minutesOfDay%60;
        }
    }
    public static int time_Clock_Second
    {
        get
        {
            return (int)time_secondsOfDay%60;
        }
    }

    public static bool IsNightTime
    {
        get
        {
            // Night runs before 6:00 and after 20:00; 20:00:00 itself counts as day, while
            // 20:00:24 is already night.
            return time_hoursOfDay < 6 || time_hoursOfDay > 20;
        }
    }

    /// <summary>
    /// Reads the time of day from the profile, truncating any fractional seconds, then resets the
    /// run counter and runs the first tick.
    /// </summary>
    private static void StartGameTime()
    {
        // Set time of day (seconds since new day had begun)
        time_secondsOfDay = (int)(Profile.Current.timeCurrent.TimeOfDay.TotalSeconds);
        Debug.Log("GamePlay.StartGameTime() time: "+Profile.Current.timeCurrent.TimeOfDay.ToString()+" seconds: "+time_secondsOfDay.ToString());
        // reset runtime-counter
        session_RuntimeCounter = 0;
        UpdateSession(true);
    }

    public static void UpdateSession(bool ingame)
    {
        // calculate new second of day
        timeStep = ingame ? time_secondsPerRealSecond : 1;
        time_secondsOfDay += timeStep;
        
        // runtime & drivetime (used for counting drive hours)
        Profile.Current.timePassed += TimeSpan.FromSeconds(timeStep);
        // Wraps after adding, so 86390 + 24 becomes 14; the profile's timePassed above is not
        // wrapped.
        time_secondsOfDay %= time_totalSecondsOfDay;    // number of seconds in one day
        session_RuntimeCounter++;
        if (StateMachine.GameMode == GameMode.Truck)
        {
            Profile.Current.drivetime += TimeSpan.FromSeconds(1);    // always add second not considering game speed
        }
        // The localized format receives hour, minute and second, and any '-' in the result is
        // replaced with ':'.
        time_Clock = string.Format(LocManager.loc["system_timeformat"], time_Clock_Hour, time_Clock_Minute, time_Clock_Second).Replace("-", ":");
    }

    #endregion Time-Methods & Members
}
