using UnityEngine;

public static partial class HUDElements
{
    #region Clock & Drivetime

    /// <summary>
    /// The time of day (Gameplay.time_Clock).
    /// </summary>
    public static void Clock()
    {
        GUILayout.BeginArea(Clock_Pos, UIStyles.Styles["hudWindow"]);
        GUILayout.Label(Gameplay.time_Clock, UIStyles.Styles["HUD_Mission_Time"]);
        GUILayout.EndArea();
    }

    /// <summary>
    /// The profile's drive time against the allowed hours (Gameplay.GAME_MaxDriveTime).
    /// </summary>
    public static void Drivetime()
    {
        GUILayout.BeginArea(Drivetime_Pos, UIStyles.Styles["hudWindow"]);
        GUILayout.Label(string.Format(LocManager.loc["hud.drivetime"], Profile.Current.drivetime.ToString().Substring(0, 5), Gameplay.GAME_MaxDriveTime), UIStyles.Styles["HUD_Mission_Time"]);
        GUILayout.EndArea();
    }

    #endregion Clock & Drivetime

    #region Map

    /// <summary>
    /// The large map, shown as a dialog by Map_Switch. It switches the map camera to the large
    /// view and the game camera off (Map_Switch turns it back on); the map takes the mouse from
    /// the frame after it opened. From then on its key or the menu key closes it through
    /// Map_Switch.
    /// </summary>
    public static void Map()
    {
        Rect pos = UIDialog.SizeLarge;

        if (Map_firstFrame)
        {
            Map_openedFrame = Time.frameCount;
        }
        else if (Time.frameCount != Map_openedFrame && (InputManager.GetExistingControlDown("base.hud.maplarge") || InputManager.GetControlDown("base.menu")))
        {
            Map_Switch();
            return;
        }

        if (Event.current.type == EventType.Layout)
        {
            UICamera.Enabled = true;
            UICamera.UseLargeRenderTarget = true;
            UICamera.AllowInteraction = !Map_firstFrame;
            // Input measures the mouse from the bottom, GUI from the top.
            UICamera.UIArea = new Rect(pos.x, Screen.height - pos.y - pos.height, pos.width, pos.height);
            CameraControl.Camera.enabled = false;
            Map_firstFrame = false;
        }

        GUI.Box(pos, UIStyles.Icons["map_large"], UIStyles.Styles["Ingame_Map_Mini"]);
    }

    /// <summary>
    /// The frame the large map opened in, whose key press must not close it again.
    /// </summary>
    static int Map_openedFrame;

    #endregion Map

    #region MissionHUD

    /// <summary>
    /// Without a mission: a note in the task box.
    /// </summary>
    public static void Mission_None()
    {
        GUILayout.BeginArea(rect_Tasks, UIStyles.Styles["hudWindow"]);
        GUILayout.Label(LocManager.loc["hud.mission.none"]);
        GUILayout.EndArea();
        MissionY = 0f;
    }

    /// <summary>
    /// The running mission: the current task and its place at the top, and in the right column
    /// the time left (red when critical) and the money so far (red below zero). MissionY is set
    /// below them.
    /// </summary>
    public static void Mission_Complete()
    {
        MissionItem item = Mission.CurrentItem;
        GUILayout.BeginArea(rect_Tasks, UIStyles.Styles["hudWindow"]);
        GUILayout.Label(item.DisplayTask);
        GUILayout.Label(item.DisplayLocation);
        GUILayout.EndArea();

        MissionEntry entry = Mission.PrimaryEntry;
        float money = Mission.stats.sum;
        Rect points = Mission_Info_rect;
        points.y += points.height;

        GUI.BeginGroup(new Rect(Screen.width - 266, 0, 256, Screen.height));
        GUI.Label(Mission_Info_rect, entry.DisplayDeadline, entry.DeadlineCritical ? Mission_StyleTimeNegative : UIStyles.Styles["HUD_Mission_Time"]);
        GUI.Label(points, LocManager.GetCurrency(money), money < 0 ? Mission_StylePointsNegative : UIStyles.Styles["HUD_Mission_Points"]);
        GUI.EndGroup();

        MissionY = points.y + points.height;
    }

    /// <summary>
    /// The danger signs of the good in the hold with their titles, in the right column below the
    /// mission info.
    /// </summary>
    public static void Mission_CargoHold()
    {
        rect_CargoHold.x = Screen.width - 266;
        rect_CargoHold.y = MissionY + 4;

        GUI.BeginGroup(rect_CargoHold);
        rect_CargoHold_Warning.x = 0;
        rect_CargoHold_Warning.y = 0;
        if (VehicleCargoHold.uiDangersign1 != null)
        {
            GUI.DrawTexture(rect_CargoHold_Warning, VehicleCargoHold.uiDangersign1);
            rect_CargoHold_Warning.x += rect_CargoHold_Warning.width + 4;
        }
        if (VehicleCargoHold.uiDangersign2 != null)
        {
            GUI.DrawTexture(rect_CargoHold_Warning, VehicleCargoHold.uiDangersign2);
        }
        GUI.Label(new Rect(0, rect_CargoHold_Warning.height + 4, rect_CargoHold.width, rect_CargoHold.height - rect_CargoHold_Warning.height - 4), VehicleCargoHold.uiDangersignTitle, UIStyles.Styles["HUD_Cargohold_Text"]);
        GUI.EndGroup();
    }

    #endregion MissionHUD
}
