/*
 * Draws the one active menu window, whose content method is held in the static Current and can be
 * swapped by other menu code. Show picks the main or in-game entry window and reveals the matching
 * sector. Each GUI pass places the small window inside the parent sector, leaving room for the
 * footer height from MenuLogo. Settings and controls windows get the large rectangle and style
 * instead.
 */
using UnityEngine;

/// <summary>
/// Ein Drögen Komponent für ein wier Menu.
/// </summary>
[AddComponentMenu("UI/Menu Main")]
public partial class MenuMain : UIBrick
{
    public UISector ParentSector;
    private static UISector _ParentSector;

    /// <summary>
    /// This is always 0, and every menu window is drawn under this one ID.
    /// </summary>
    static int mywindowID = new int();

    /// <summary>
    /// Die momentan gewaltige Fenstermethode
    /// </summary>
    public static GUI.WindowFunction Current = MenuWindows.Main;

    private static Vector2 WindowSmallPosition = Vector2.zero;
    private static Rect WindowSmallRect;
    private static Rect WindowLargeRect;
    private static Rect WindowRect;
    public static Rect ParentRect
    {
        get {
            if (_ParentSector != null) return _ParentSector.Position;
            return new Rect(0, 0, Screen.width, Screen.height);
        }
    }

    public bool _SmallWindowUsesTitle = true;
    public static bool SmallWindowUsesTitle;
    public float SmallWindowBaseline = 1F/3F;
    public float SmallWindowCompensateFooter = 1;

    public static void Show(bool showIngame) 
    {
        if (showIngame)
        {
            Current = MenuWindows.Ingame_Main;
            UIManager.ShowSectorAndDepentands("ingame");
        }
        else {
            UIManager.ShowSectorAndDepentands("mainmenu");
            Current = MenuWindows.Main;
        }
    }

    public static void Hide()
    {
        UIManager.HideSectorAndAllChilds("mainmenu");
        UIManager.HideSectorAndAllChilds("ingame");
    }

    private void OnGUI()
    {
        // Copied into the static field so the static ParentRect uses this instance's sector.
        _ParentSector = ParentSector;
        WindowSmallPosition.x = ParentRect.x + ParentRect.width / 2f;
        // Centers the window in the area below the baseline, minus the footer. For example, a
        // 1920x1080 parent at 0,0 with baseline 1/3 and footer 128 gives 360 + (720 - 128) / 2 =
        // 656.
        WindowSmallPosition.y = ParentRect.y + ParentRect.height * SmallWindowBaseline + (ParentRect.height * (1f - SmallWindowBaseline) - SmallWindowCompensateFooter * MenuLogo.FooterHeight) / 2f;

        WindowSmallRect.x = WindowSmallPosition.x - 128;
        WindowSmallRect.y = WindowSmallPosition.y - 128;

        // The placement above is updated even while hidden, so it is already current when the menu
        // appears.
        if (!gameObject.active || !isReady) return;

        uiColor.a = alpha;
        SmallWindowUsesTitle = _SmallWindowUsesTitle;
        GUI.skin = mainSkin;
        GUI.depth = uiLayer;
        GUI.color = uiColor;

        if (Current == MenuWindows.Settings_Basic || Current == MenuWindows.Settings_Advanced || Current == MenuWindows.Controls_Keyboard || Current == MenuWindows.Controls_GameController) {
            currentStyle = UIStyles.Styles["Menu_Window"];
            WindowRect = GetWindowLargeRect();
        } else {
            currentStyle = UIStyles.Styles["Menu_Window_Main"];
            WindowRect = WindowSmallRect;
        }
        GUI.Window(mywindowID, WindowRect, Current, "", currentStyle);
    }

    private static GUIStyle currentStyle;
}
