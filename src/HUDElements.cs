using UnityEngine;
using System.Collections.Generic;
using System;

public static partial class HUDElements
{
    #region Private & Static Local Vars

    private static Color colorSolid;
    private static Color colorTransparent;
    private static Color colorSemiTransparent;

    public static bool isInitialized = false;

    private static List<UIManager.UIElement> Elements = null;

    public static GameMode ModeOfHUD;

    private static int i;
    
    #endregion Private & Static Local Vars

    #region Initialize HUD

    public static void Initialize()
    {
        Elements = new List<UIManager.UIElement>(32);

        //Dashboard
        Dashboard_Tacho_speedUnit = LocManager.loc["hud.tempo.unit"];
        Dashboard_Tacho_speedLimit = LocManager.loc["hud.tempo.limit"];
        Dashboard_Tacho_speedAuto = LocManager.loc["hud.tempo.auto"];
        Dashboard_Tacho_speedGear = new string[] { LocManager.loc["hud.gear.reverse"], LocManager.loc["hud.gear.0"], LocManager.loc["hud.gear.1"], LocManager.loc["hud.gear.2"], LocManager.loc["hud.gear.3"], LocManager.loc["hud.gear.4"], LocManager.loc["hud.gear.5"] };
        Dashboard_Tacho_autoGear = new string[] { LocManager.loc["hud.auto.0"], LocManager.loc["hud.auto.1"], LocManager.loc["hud.auto.2"], LocManager.loc["hud.auto"] };

        string[] _icons = System.Enum.GetNames(typeof(DashboardSigns));
        Dashboard_Icons_Textures = new Dictionary<bool, Dictionary<int, Texture2D>>();
        Dashboard_Icons_Textures.Add(false, new Dictionary<int, Texture2D>());
        Dashboard_Icons_Textures.Add(true, new Dictionary<int, Texture2D>());
        for (int i = 0; i < _icons.Length; i++)
        {
            Dashboard_Icons_Textures[true].Add(i, (Texture2D)UIStyles.Icons[_icons[i] + "_True"]);
            Dashboard_Icons_Textures[false].Add(i, (Texture2D)UIStyles.Icons[_icons[i] + "_False"]);
        }

        //Mission
        Mission_StyleTimeNegative = new GUIStyle(UIStyles.Styles["HUD_Mission_Time"]);        
        Mission_StyleTimeNegative.normal.textColor = new Color(0.5f,0,0);

        Mission_StylePointsNegative = new GUIStyle(UIStyles.Styles["HUD_Mission_Points"]);        
        Mission_StylePointsNegative.normal.textColor = new Color(0.5f,0,0);

        isInitialized = true;
    }
    
    #endregion Initialize HUD

    #region Methods

    public static void HideAll()
    {
        Elements.Clear();
        UIManager.HideBrick("hud");
        ModeOfHUD = GameMode.none;
    }

    public static void ShowDefaultForGameMode(GameMode mode)
    {
        if (!isInitialized) return;

        #if DEBUG
        Debug.LogWarning("HudElements.ShowDefaultForGameMode(mode=" + mode + ")");
        #endif

        UIManager.ShowBrick("hud");

        Elements.Clear();
        if (Profile.Current.ui_HUD_ShowMap) Elements.Add(new UIManager.UIElement(MiniMap));
        if (Profile.Current.ui_HUD_ShowMission) Elements.Add(new UIManager.UIElement(MissionHUD));


        if (mode == GameMode.Ego)
        {
            Elements.Add(new UIManager.UIElement(Clock));
            if(Gameplay.k_UseDriveTime) Elements.Add(new UIManager.UIElement(Drivetime));
        }

        if (mode == GameMode.Truck)
        {
            Elements.Add(new UIManager.UIElement(Clock));
            if(Gameplay.k_UseDriveTime) Elements.Add(new UIManager.UIElement(Drivetime));
            Elements.Add(new UIManager.UIElement(Dashboard));
        }

        ModeOfHUD = mode;
    }

    public static void Draw()
    {
        if (!isInitialized) return;
        
        for (i = 0; i < Elements.Count; i++)
        {
            if (Elements[i] == null) continue;
            Elements[i].Invoke();
        }
    }

    #region Clock & Drivetime

    static Rect Clock_Pos = new Rect(Screen.width - 266, 286, 256, 64);
    static Rect Drivetime_Pos = new Rect(Screen.width - 266, 356, 256, 64);

    #endregion Clock & Drivetime

    #region Dashboard

    public enum DashboardSigns
    {
        Lights = 0,
        LightsFar = 1,
        LightsFog = 2,
        BlinkerLeft = 3,
        BlinkerRight = 4,
        Brake = 5,
        Battery = 6,
        Oil = 7,
        Airbag = 8,
        Ignition = 9,
        Ice = 10,
        ABS = 11,
        Fuel = 12
    }

    static string Dashboard_Tacho_DisplaySpeed;
    private static string Dashboard_Tacho_speedUnit;
    private static string Dashboard_Tacho_speedLimit;
    private static string Dashboard_Tacho_speedAuto;
    private static string[] Dashboard_Tacho_speedGear;
    private static string[] Dashboard_Tacho_autoGear;

    private static Truck PlayerTruck
    {
        get { return ActorPlayer.Truck; }
    }

    private static TruckCockpit PlayerTruckCockpit
    {
        get { return ActorPlayer.Truck.cockpit; }
    }

    static string Dashboard_Tacho_Speed;
    static int Dashboard_Tacho_Gear;

    static bool Dashboard_Icons_blinkLeft;
    static bool Dashboard_Icons_blinkRight;

    static Dictionary<bool, Dictionary<int, Texture2D>> Dashboard_Icons_Textures;
    static void Dashboard_Tacho(Rect rect)
    {
        GUILayout.BeginArea(rect, UIStyles.Styles["hudWindow"]);
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();

        GUI.color = colorSemiTransparent;
        GUILayout.Label(Dashboard_Tacho_Speed, UIStyles.Styles["hudSpeed"]);
        GUILayout.Label(Dashboard_Tacho_speedUnit, UIStyles.Styles["hudSpeedUnit"]);
        
        GUILayout.EndHorizontal();
        GUILayout.Label(Dashboard_Tacho_DisplaySpeed, UIStyles.Styles["hudSpeedLimit"]);

        Dashboard_Gears();

        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    static void Dashboard_Gears()
    {
        GUILayout.BeginHorizontal();
        if (PlayerTruck.physics.useAutomatic)
        {
            GUILayout.Label(Dashboard_Tacho_autoGear[3], UIStyles.Styles["hudGear"]);
            GUI.color = (Dashboard_Tacho_Gear >= 1) ? colorTransparent : colorSemiTransparent;
            GUILayout.Label(Dashboard_Tacho_autoGear[0], UIStyles.Styles["hudGear"]);
            GUI.color = colorTransparent;
            GUILayout.Label(Dashboard_Tacho_autoGear[1], UIStyles.Styles["hudGear"]);
            GUI.color = (Dashboard_Tacho_Gear <= 0) ? colorTransparent : colorSemiTransparent;
            GUILayout.Label(Dashboard_Tacho_autoGear[2], UIStyles.Styles["hudGear"]);
        }
        else
        {
            GUI.color = (Dashboard_Tacho_Gear != 0) ? colorTransparent : colorSemiTransparent;
            GUILayout.Label(Dashboard_Tacho_speedGear[0], UIStyles.Styles["hudGear"]);
            GUI.color = colorTransparent;
            GUILayout.Label(Dashboard_Tacho_speedGear[1], UIStyles.Styles["hudGear"]);
            GUI.color = (Dashboard_Tacho_Gear != 1) ? colorTransparent : colorSemiTransparent;
            GUILayout.Label(Dashboard_Tacho_speedGear[2], UIStyles.Styles["hudGear"]);
            GUI.color = (Dashboard_Tacho_Gear != 2) ? colorTransparent : colorSemiTransparent;
            GUILayout.Label(Dashboard_Tacho_speedGear[3], UIStyles.Styles["hudGear"]);
            GUI.color = (Dashboard_Tacho_Gear != 3) ? colorTransparent : colorSemiTransparent;
            GUILayout.Label(Dashboard_Tacho_speedGear[4], UIStyles.Styles["hudGear"]);
            GUI.color = (Dashboard_Tacho_Gear != 4) ? colorTransparent : colorSemiTransparent;
            GUILayout.Label(Dashboard_Tacho_speedGear[5], UIStyles.Styles["hudGear"]);
            GUI.color = (Dashboard_Tacho_Gear != 5) ? colorTransparent : colorSemiTransparent;
            GUILayout.Label(Dashboard_Tacho_speedGear[6], UIStyles.Styles["hudGear"]);
        }
        GUI.color = colorSolid;
        GUILayout.EndHorizontal();
    }

    static void Dashboard_Icons(Rect rect)
    {
        bool inverterLamps = true;

        GUILayout.BeginArea(rect, UIStyles.Styles["hudDashboardWindow"]);
        GUILayout.BeginHorizontal();

        GUILayout.Label(Dashboard_Icons_Textures[Dashboard_Icons_blinkLeft][(int)DashboardSigns.BlinkerLeft], UIStyles.Styles["hudDashboard"]);
        GUILayout.Space(-4);
        GUILayout.Label(Dashboard_Icons_Textures[(bool)PlayerTruck.lights.stateFront][(int)DashboardSigns.Lights], UIStyles.Styles["hudDashboard"]);
        GUILayout.Space(-4);
        GUILayout.Label(Dashboard_Icons_Textures[Dashboard_Icons_blinkRight][(int)DashboardSigns.BlinkerRight], UIStyles.Styles["hudDashboard"]);
        GUILayout.Space(-4);
        GUILayout.Label(Dashboard_Icons_Textures[(bool)PlayerTruck.lights.stateFar][(int)DashboardSigns.LightsFar], UIStyles.Styles["hudDashboard"]);
        GUILayout.Space(-4);
        GUILayout.Label(Dashboard_Icons_Textures[(bool)PlayerTruck.lights.stateFog][(int)DashboardSigns.LightsFog], UIStyles.Styles["hudDashboard"]);
        GUILayout.Label(Dashboard_Icons_Textures[(bool)PlayerTruck.Engine_ManualBrake][(int)DashboardSigns.Brake], UIStyles.Styles["hudDashboard"]);
        GUILayout.Space(-4);
        GUILayout.Label(Dashboard_Icons_Textures[(PlayerTruckCockpit.StartTimer > 3f)][(int)DashboardSigns.ABS], UIStyles.Styles["hudDashboard"]);
        GUILayout.Label(Dashboard_Icons_Textures[(PlayerTruckCockpit.StartTimer > 3f)][(int)DashboardSigns.Battery], UIStyles.Styles["hudDashboard"]);
        GUILayout.Space(-4);
        GUILayout.Label(Dashboard_Icons_Textures[(PlayerTruckCockpit.StartTimer > 2f)][(int)DashboardSigns.Oil], UIStyles.Styles["hudDashboard"]);
        GUILayout.Space(-4);
        GUILayout.Label(Dashboard_Icons_Textures[(PlayerTruck.hangarVehicle.fuel < 25f && PlayerTruck.Engine_IsRunning == inverterLamps)][(int)DashboardSigns.Fuel], UIStyles.Styles["hudDashboard"]);
        GUILayout.Label(Dashboard_Icons_Textures[(PlayerTruckCockpit.StartTimer > 0f)][(int)DashboardSigns.Airbag], UIStyles.Styles["hudDashboard"]);
        GUILayout.Space(-4);
        GUILayout.Label(Dashboard_Icons_Textures[(!(PlayerTruckCockpit.StartTimer <= 3f) || !PlayerTruck.Engine_IsRunning)][(int)DashboardSigns.Ignition], UIStyles.Styles["hudDashboard"]);
        GUILayout.Space(-4);
        GUILayout.Label(Dashboard_Icons_Textures[(PlayerTruckCockpit.StartTimer > 4f)][(int)DashboardSigns.Ice], UIStyles.Styles["hudDashboard"]);

        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    public static void Dashboard()
    {
        if (
            (!CameraControl.IsInEgoMode && !Profile.Current.ui_HUD_ShowTacho)
            ||
            (CameraControl.IsInEgoMode && !Profile.Current.ui_HUD_ShowTachoInEgo)
            )
            return;

        if (PlayerTruck == null) return;

        if (Event.current.type == EventType.Layout)
        {
            Dashboard_Tacho_Speed = PlayerTruck.Engine_DrivingSpeed.ToString();
            Dashboard_Tacho_Gear = PlayerTruck.Engine_Gear;
            Dashboard_Icons_blinkLeft = (PlayerTruck.lights.blinkerTimer > 0 && (PlayerTruck.lights.blinkerActiveSide == Side.Left || PlayerTruck.lights.blinkerActiveSide == Side.Both));
            Dashboard_Icons_blinkRight = (PlayerTruck.lights.blinkerTimer > 0 && (PlayerTruck.lights.blinkerActiveSide == Side.Right || PlayerTruck.lights.blinkerActiveSide == Side.Both));
            if (PlayerTruck.tempoMode < 1)
            {
                Dashboard_Tacho_DisplaySpeed = "";
            }
            else
            {
                if (PlayerTruck.tempoMode == 1)
                {
                    Dashboard_Tacho_DisplaySpeed = string.Format(Dashboard_Tacho_speedLimit, PlayerTruck.physics.maxSpeed);
                }
                else
                {
                    if (PlayerTruck.tempoMode > 1)
                    {
                        Dashboard_Tacho_DisplaySpeed = string.Format(Dashboard_Tacho_speedAuto, PlayerTruck.physics.maxSpeed);
                    }
                }
            }
        }

        if (
            Profile.Current.ui_HUD_UseRenderedTacho &&
            !CameraControl.IsInEgoMode
            )
        {
            Rect rect = new Rect(
                5,
                Screen.height - (5 + 184),
                448, 
                224
             );
            GUI.DrawTexture(rect, UIStyles.Icons["dashboard"]);

            Rect gearRect = new Rect(
                54,
                Screen.height - (11 + 29),
                100,
                16
             );
            GUI.BeginGroup(gearRect);
            GUILayout.FlexibleSpace();
            Dashboard_Gears();
            GUILayout.FlexibleSpace();
            GUI.EndGroup();
        }
        else
        {
            Rect tachoRect = new Rect(5, Screen.height - 69, 100, 64);
            Dashboard_Tacho(tachoRect);

            if (!CameraControl.IsInEgoMode)
            {
                Rect iconRect = new Rect(110, Screen.height - 29, 284, 24);
                Dashboard_Icons(iconRect);
            }
        }
    }
    #endregion Dashboard

    #region Minimap

    private static bool Map_firstFrame;

    public static bool Map_SuppressForOneFrame;

    static Rect Map_Rect = new Rect(0, 286, 256, 256);

    public static void MiniMap()
    {
        if (UIDialog.Visible) return;

        if (Event.current.type == EventType.Layout)
        {
            UICamera.Enabled = true;
            UICamera.UseLargeRenderTarget = false;
            UICamera.AllowInteraction = false;
        }

        Rect pos = new Rect(Screen.width - 266, 10, 256, 256);
        GUI.Box(pos, UIStyles.Icons["map_mini"], UIStyles.Styles["Ingame_Map_Mini"]);
    }

    public static void MiniMap_Switch()
    {
        if (Elements.Contains(new UIManager.UIElement(MiniMap)))
        {
            Elements.Remove(new UIManager.UIElement(MiniMap));
            Profile.Current.ui_HUD_ShowMap = false;
        }
        else
        {
            Elements.Add(new UIManager.UIElement(MiniMap));
            Profile.Current.ui_HUD_ShowMap = true;
        }
    }

    public static void Map_Switch()
    {
        if (UIDialog.IsVisible(new UIManager.UIElement(Map)))
        {
            if (Mission.Active) UIMap.SwitchMissionDetails(false);
            CameraControl.Camera.enabled = true;
            UIDialog.Clear();
        }
        else
        {
            if (!UIDialog.Visible)
            {
                if (Mission.Active) UIMap.SwitchMissionDetails(true);
                UICamera.Focus();
                if (Mission.Active && Mission.CurrentItem.DistanceToPlayer < 10f)
                    UIMap.waypointID = Mission.CurrentItemID;
                else UIMap.waypointID = -1;
                Map_firstFrame = true;
                ActionManager.SuppressForOneFrame = true;
                UIDialog.ShowDialog(new UIManager.UIElement(Map));
            }
        }
    }

    #endregion Minimap

    #region MissionHUD

    public static float MissionY = 0f;
    private static GUIStyle Mission_StyleTimeNegative;
    private static GUIStyle Mission_StylePointsNegative;
    static Rect Mission_Info_rect = new Rect(166, 286, 90, 16);

    public static void MissionHUD()
    {
        if (Mission.Active)
        {
            Mission_Complete();
            if (VehicleCargoHold.needsUISigns) Mission_CargoHold();
        }
        else Mission_None();
    }

    public static void MissionHUD_Switch()
    {
        if (Elements.Contains(new UIManager.UIElement(MissionHUD)))
        {
            Elements.Remove(new UIManager.UIElement(MissionHUD));
            Profile.Current.ui_HUD_ShowMission = false;
        }
        else
        {
            Elements.Add(new UIManager.UIElement(MissionHUD));
            Profile.Current.ui_HUD_ShowMission = true;
        }
    }

    static Rect rect_Tasks = new Rect(Screen.width / 2 - 256, 0, 512, 96);
    static Rect rect_CargoHold = new Rect(0, 0, 256, 256);
    static Rect rect_CargoHold_Warning = new Rect(0, 0, 32, 32);

    #endregion MissionHUD

    #endregion Methods
}
