/*
 * Builds the game's UI root and keeps a static registry of named UI panels (UIBricks). Initialize
 * must run first. It replaces any existing /UI object with a fresh instance of BuildManager.UISet
 * carrying this component, keeps it across scene loads, and registers every UIBrick found beneath
 * it, active or not, under its GameObject name. Callers then show, hide or toggle panels by name,
 * which only switches the GameObject's active flag. The class also holds shared layout options,
 * interface sounds, a progress-bar helper and a tooltip that is set and drawn once per frame.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Framework/UI Manager")]
public class UIManager : MonoBehaviour
{
    public UIStyles _styles;
    public delegate void UIElement();
    public static UIManager Instance;
    public static bool isInitialized;
    /// <summary>
    /// Created by Initialize; every lookup below fails until then, because the table is still null.
    /// </summary>
    private static Dictionary<string, UIBrick> UIBricks;
    private static int windowIDCounter = 0;
    public static GUILayoutOption fixedHeight24 = GUILayout.Height(24);
    public static GUILayoutOption fixedHeight48 = GUILayout.Height(48);
    public static GUILayoutOption fixedHeight80 = GUILayout.Height(80);
    public static GUILayoutOption fixedHeight64 = GUILayout.Height(64);
    public static GUILayoutOption fixedHeight128 = GUILayout.Height(128);
    public static GUILayoutOption fixedWidth256 = GUILayout.Width(256);
    public static GUILayoutOption fixedWidth192 = GUILayout.Width(192);
    public static GUILayoutOption fixedWidth128 = GUILayout.Width(128);
    public static GUILayoutOption fixedWidth220 = GUILayout.Width(220);
    public static GUILayoutOption fixedWidth360 = GUILayout.Width(360);
    public static GUILayoutOption fixedWidth64 = GUILayout.Width(64);
    public static GUILayoutOption fixedWidth80 = GUILayout.Width(80);
    public static GUILayoutOption fixedWidth24 = GUILayout.Width(24);
    public static GUILayoutOption fixedWidth32 = GUILayout.Width(32);
    public static GUILayoutOption stretchedWidth = GUILayout.ExpandWidth(true);
    private static GUILayoutOption tmpFixedHeight = GUILayout.Height(24);
    private static GUILayoutOption tmpFixedWidth = GUILayout.Width(24);
    /// <summary>
    /// Cleared by DrawTooltip after each draw; an empty string means there is no tooltip to draw.
    /// </summary>
    public static string tooltip = "";
    public static int tooltipLines = 1;

    public static UIStyles Styles
    {
        get { return Instance._styles; }
    }
   
    public static int GetWindowID()
    {
        // Incremented before returning, so the first ID is 1; the counter is never reset, even by
        // ClearBricks.
        windowIDCounter++;
        return windowIDCounter;
    }

    public static void RegisterBrick(UIBrick brick)
    {
        if (brick == null)
        {
            Debug.LogWarning("GUI: No Brick attached");
            return;
        }

        // Names must be unique: a second brick with the same name has its UIBrick component
        // destroyed and is not registered.
        if (UIBricks.ContainsKey(brick.name))
        {
            Debug.LogError("GUI: Brick already listed " + brick.name);
            UIBrick.DestroyImmediate(brick);
            return;
        }

        brick.Initalize();
        brick.enabled = true;
        UIBricks.Add(brick.name, brick);

        // Hidden bricks start at alphaTarget and inactive; isReady is set only after this state is
        // in place.
        if (!brick.showAtStartup)
        {
            brick.alpha = brick.alphaTarget;
            brick.gameObject.active = false;
        }
        else
        {
            brick.gameObject.active = true;
        }
       
        brick.isReady = true;
    }

    public static void ShowBrick(string key)
    {
        if (!UIManager.SetBrickState(key, true))
            UnityEngine.Debug.LogError("UIManager.ShowBrick(" + key + ") brick not found");
    }

    /// <summary>
    /// Unlike the single-key overload, missing keys are skipped silently here; a call with one
    /// string binds to the overload that logs.
    /// </summary>
    public static void ShowBrick(params string[] ControlKeys)
    {
        SetBrickState(true, ControlKeys);
    }

    public static void HideBrick(string key)
    {
        if (!UIManager.SetBrickState(key, false))
            UnityEngine.Debug.LogError("UIManager.HideBrick(" + key + ") brick not found");
    }

    public static void HideBrick(params string[] ControlKeys)
    {
        SetBrickState(false, ControlKeys);
    }

    public static void ShowSector(string key)
    {
        SetBrickState(key, true);
    }

    public static void ShowSectorAndDepentands(string key)
    {
        SetSectorStateWithDependants(key, true);
    }

    public static void HideSector(string key)
    {
        SetBrickState(key, false);
    }

    public static void HideSectorAndDepentands(string key)
    {
        SetSectorStateWithDependants(key, false);
    }

    public static void HideSectorAndAllChilds(string key)
    {
        SetSectorStateWithChilds(key, false);
    }

    /// <summary>
    /// The key must name a brick whose GameObject carries a UISector, since the component is used
    /// without a null check; each dependant is switched by its own name and does nothing if it was
    /// never registered.
    /// </summary>
    public static void SetSectorStateWithDependants(string key, bool state)
    {
        if (UIBricks.ContainsKey(key))
        {
            SetBrickState(key, state);

            UISector sector = UIBricks[key].gameObject.GetComponent<UISector>();

            if (sector.Dependants != null && sector.Dependants.Length > 0)
                foreach (UIBrick brick in sector.Dependants)
                    SetBrickState(brick.name, state);
        }
    }

    public static void SetSectorStateWithChilds(string key, bool state)
    {
        if (UIBricks.ContainsKey(key))
        {
            SetBrickState(key, state);

            UISector sector = UIBricks[key].gameObject.GetComponent<UISector>();

            if (sector.childs != null && sector.childs.Length > 0)
                foreach (UIBrick brick in sector.childs)
                    SetBrickState(brick.name, state);
        }
    }

    public static void SwitchBrickState(string key)
    {
        // The null check catches bricks whose objects were destroyed after registration.
        if (UIBricks.ContainsKey(key) && UIBricks[key] != null)
            SetBrickState(key, !UIBricks[key].gameObject.active);
    }

    public static bool SetBrickState(string key, bool state)
    {
        if (UIBricks.ContainsKey(key))
        {
            UIBricks[key].gameObject.active = state;
            return true;
        }

        return false;
    }

    public static void SetBrickState(bool state, params string[] ControlKeys)
    {
        foreach (string key in ControlKeys)
            if (UIBricks.ContainsKey(key))
                UIBricks[key].gameObject.active = state;
    }

    public static UIBrick GetBrick(string key)
    {
        if (UIBricks.ContainsKey(key))
            return UIBricks[key];

        return null;
    }

    public static bool GetBrickState(string key)
    {
        return UIBricks.ContainsKey(key) && UIBricks[key].gameObject.active;
    }

    /// <summary>
    /// True only when the brick is registered and its alpha is below 1, that is, not fully opaque.
    /// </summary>
    public static bool GetBrickAlpha(string key)
    {
        return UIBricks.ContainsKey(key) && UIBricks[key].alpha < 1f;
    }

    public static void GotoBrick(string from, string to, bool keepCurrent)
    {
        if (!keepCurrent)
            SetBrickState(from, false);

        SetBrickState(to, true);
    }

    /// <summary>
    /// Bricks stay in the table; they are only disabled and marked not ready, and null entries are
    /// skipped.
    /// </summary>
    public static void ClearBricks()
    {
        isInitialized = false;
       
        foreach (UIBrick brick in UIBricks.Values)
        {
           if (brick == null) continue;

            brick.isReady = false;
            brick.enabled = false;
        }
    }

    public static void ClearBricks(string except)
    {
        // Removing the excepted brick first keeps it enabled, but it can no longer be found by key
        // afterwards.
        if (UIBricks.ContainsKey(except))
            UIBricks.Remove(except);

        ClearBricks();
    }

    public static void Initialize()
    {
        GameObject UIgo = GameObject.Find("/UI");
        if( UIgo != null)
        {
            GameObject.DestroyImmediate(UIgo);
        }

        Instance = RuntimeUtil.InstantiateGameObjectWithComponent(BuildManager.UISet, typeof(UIManager))as UIManager;
        GameObject.DontDestroyOnLoad(UIManager.Instance);
        UIStyles.instance = Styles;

        UIBricks = new Dictionary<string, UIBrick>(32);
        // Passing true also collects bricks on inactive objects, so panels hidden in the prefab
        // are still registered.
        UIBrick[] List = Instance.GetComponentsInChildren<UIBrick>(true);

        foreach (UIBrick brick in List)
            UIManager.RegisterBrick(brick);

        // UITutorial is initialized only after all bricks are registered, and isInitialized is set
        // last.
        UITutorial.Initialize();
        UnityEngine.Debug.Log(string.Format("UIManager.Initialize() Registering UIBricks for {0}, Count: {1}", Instance.name, List.Length));
        UIManager.isInitialized = true;
    }

    public static void PlaySoundClick()
    {
        // The second argument is passed to SoundManager.Interface; clicks use 0.3, the other
        // interface sounds 0.5.
        SoundManager.Interface("click", 0.3f);
    }

    public static void PlaySoundInput()
    {
        SoundManager.Interface("touch", 0.5f);
    }

    public static void PlaySoundError()
    {
        SoundManager.Interface("error", 0.5f);
    }

    public static void PlaySoundMessage()
    {
        SoundManager.Interface("message", 0.5f);
    }

    public static void PlaySoundMessageGood()
    {
        SoundManager.Interface("yes", 0.5f);
    }

    public static void PlaySoundMessageBad()
    {
        SoundManager.Interface("no", 0.5f);
    }

    public static void PlaySoundWindowHide()
    {
        SoundManager.Interface("hide", 0.5f);
    }

    public static void PlaySoundWindowShow()
    {
        SoundManager.Interface("show", 0.5f);
    }

    /// <summary>
    /// Returns the same shared option each time with its value overwritten, so GetFixedHeight(10)
    /// and GetFixedHeight(20) in one layout call both give 20; use the result before calling again.
    /// </summary>
    public static GUILayoutOption GetFixedHeight(float height)
    {
        tmpFixedHeight.value = height;
        return tmpFixedHeight;
    }
   
    public static GUILayoutOption GetFixedWidth(float Width)
    {
        tmpFixedWidth.value = Width;
        return tmpFixedWidth;
    }
   
    public static void HUD_SwitchAll()
    {
       
        if (UIManager.GetBrickState("hud"))
            UIManager.HideBrick("hud");
        else
            UIManager.ShowBrick("hud");
    }
   
    public static void Progressbar(Rect pos, string text, float value, Texture2D tex, Color min, Color max, Color tmin, Color tmax)
    {
        // The first 40 pixels are skipped, then the width is scaled by value capped at 1, with a
        // 12-pixel floor: a width of 240 becomes 200, value 0.5 gives 100, and value 0.02 gives 4,
        // which is raised to 12.
        pos.x += 40;
        pos.width -= 40;
        pos.width = Mathf.Max(pos.width * Mathf.Min(1, value ), 12);

        // These writes change the shared AdminUI_Progress style, so its colors stay in place for
        // any later user of that style until the next call.
        UIStyles.Styles["AdminUI_Progress"].normal.background = UIStyles.UpdateColorTexture(tex, MathS.ColorLerp(min, max, value));
        UIStyles.Styles["AdminUI_Progress"].normal.textColor = MathS.ColorLerp(tmin, tmax, value);

        GUI.Label(pos, text, UIStyles.Styles["AdminUI_Progress"]);
    }

    public static void SetTooltip(string tip, int lines)
    {
        // Tooltips are ignored while a dialog is visible; the overload with an explicit background
        // skips this check.
        if (UIDialog.Visible)
            return;
       
        tooltip = tip;
        tooltipLines = lines;
        UIStyles.Styles["Tooltip"].normal.background = (Texture2D)UIStyles.Icons["tooltip"];
    }
   
    public static void SetTooltip(string tip, int lines, Texture2D bg)
    {       
        tooltip = tip;
        tooltipLines = lines;
        UIStyles.Styles["Tooltip"].normal.background = bg;
    }
   
    /// <summary>
    /// Must run after the frame's SetTooltip calls, because the tooltip is cleared after drawing
    /// and has to be set again each frame to stay visible.
    /// </summary>
    public static void DrawTooltip()
    {
        if (tooltip == "")
            return;

        GUI.depth = 0;
        // Input.mousePosition counts y from the bottom, so it is flipped to GUI coordinates. x is
        // capped to keep the 200-pixel box 8 pixels inside the right edge: on a 1024-wide screen
        // with the mouse at 900, x is min(816, 916) = 816.
        Rect rec = new Rect(Mathf.Min(Screen.width - 208, Input.mousePosition.x + 16), Screen.height - Input.mousePosition.y + 16, 200, 20 * tooltipLines);

        GUI.Label(rec, tooltip, UIStyles.Styles["Tooltip"]);
        tooltip = "";
    }
}
