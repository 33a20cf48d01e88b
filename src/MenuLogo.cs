/*
 * Draws a footer texture along the bottom of the screen and prints the localized version number
 * inside it. Update recomputes the footer rectangles each frame from the current screen size, and
 * OnGUI only draws from those cached rectangles. The resulting footer height is published
 * statically so other menu code can keep its windows clear of it.
 */
using UnityEngine;

[AddComponentMenu("UI/Menu Logo")]
public class MenuLogo : UIBrick
{
    public float simpleLogoScale = 1.0f;

    public UISector ParentSector;
    public UnityEngine.Rect ParentRect
    {
        get {
            // Falls back to the full screen when no parent sector is assigned.
            if (ParentSector != null) return ParentSector.Position;
            return new Rect(0, 0, Screen.width, Screen.height);
        }
    }


    #region Variables

    public UnityEngine.Vector2 LogoSize;
    public UnityEngine.Vector2 LogoOffset;
    
    private UnityEngine.Rect _LogoPosition;
    public bool LogoFitted = false;
    private float LogoAspect;

    public UnityEngine.Texture2D Footer;
    private UnityEngine.Rect _FooterPosition;
    private UnityEngine.Rect _BGPosition;
    public UnityEngine.Vector2 FooterSize;

    public bool fitFooterToScreen = false;

    /// <summary>
    /// Static so menu windows can leave room for the footer; it holds whatever Update last
    /// computed.
    /// </summary>
    public static float FooterHeight;

    private UnityEngine.Rect position_version;
    private UnityEngine.Rect position_website;

    public bool noFooterContent = false;

    public UnityEngine.GUITexture simpleLogo;
    
    #endregion Variables

    void Start()
    {
        _FooterPosition = new Rect();
        _LogoPosition = new Rect();
        _BGPosition = new Rect();
        LogoAspect = LogoSize.x / LogoSize.y;
    }

    private float FooterTexScale;

    private float simpleW;
    private float simpleH;

    /// <summary>
    /// Lays out the footer along the bottom of the screen (stretched to the screen width when
    /// fitFooterToScreen is set) and publishes its height as FooterHeight.
    /// </summary>
    void Update()
    {
        // Example: a 960x64 footer on a 1920-wide screen with fitting on gives scale 2 and height
        // 128; with fitting off, or a zero footer width, the scale stays 1.
        FooterTexScale = (fitFooterToScreen && FooterSize.x > 0) ? Screen.width / FooterSize.x : 1f;
        FooterHeight = FooterSize.y * FooterTexScale;

        // Centered horizontally, so an unscaled 960-wide footer on that screen starts at x = (1920
        // - 960) / 2 = 480.
        _FooterPosition = new Rect((Screen.width - FooterSize.x * FooterTexScale) / 2f, Screen.height - FooterHeight, FooterSize.x * FooterTexScale, FooterHeight);
        _BGPosition = new Rect(0, _FooterPosition.y, Screen.width, FooterHeight);
        position_version = new Rect(_BGPosition.x + 8, _BGPosition.y + (FooterHeight - 20) / 2f, 256, 20);
    }

    /// <summary>
    /// Draws the footer and, unless noFooterContent is set, the version in it.
    /// </summary>
    void OnGUI()
    {
        if (!gameObject.active || !isReady) return;

        GUI.skin = mainSkin;
        uiColor.a = alpha;
        GUI.color = uiColor;
        GUI.depth = uiLayer;

        GUI.DrawTexture(_FooterPosition, Footer, ScaleMode.StretchToFill);

        if (!noFooterContent)
            GUI.Label(position_version, string.Format(LocManager.loc["menu.version"], BuildManager.VersionNumber));
    }
} 
