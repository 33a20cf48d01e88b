/*
 * Draws a loading screen: a full-screen backdrop, a centred 1024x768 picture chosen by style, and
 * a 496-pixel bar that fills toward LevelManager's loading progress. Reset clears the bar and
 * picks the picture set. Update advances the bar each frame and positions it. OnGUI draws the bar
 * and its label until the bar is full, then swaps in the hit-key text unless the style is Overlay.
 * The bar and frame rects are static and shared by all instances.
 */
using UnityEngine;
using Skin = UIStyles;


[AddComponentMenu("UI/UI Loading")]
public class UILoading : UIBrick
{
    string usedText;
    string stringLoading;
    string stringHitKey;
    string stringLoadingOverlay ;

    static Rect posLabel;
    static Rect posBar;
    static Rect posBarBG;
    static Rect posBG;
    static Rect posBGTutorial;

    public Texture2D background;
    public Texture2D background_semi;

    public enum loadingScreens {ScreenLoading, ScreenStarting, Slideshow, Overlay};

    public loadingScreens style;
    public bool useLoadingBar;
    public int offsetY;
    
    static Texture2D[] displayScreens;
    public bool useTutorials;
    public bool isDebug;
    public static bool isCompleted;

    public static Texture2D LoadingScreen {get { return BuildManager.LoadingScreen; }}
    public static Texture2D StartingScreen { get { return BuildManager.StartingScreen; } }
    public static Texture2D[] InfoScreens { get { return BuildManager.InfoScreens; } }

    /// <summary>
    /// Both values add 1, so a maximum of 0 still divides by 1, and progress 4 of 9 reads as 5/10 =
    /// 0.5.
    /// </summary>
    public static float valueMax { get { return LevelManager.loadingMaximum + 1; } }
    public static float valueCurrent { get { return LevelManager.loadingProgress + 1; } }

    /// <summary>
    /// Becomes true once the drawn bar, not the real progress, reaches its full 496 pixels.
    /// </summary>
    public static bool displayIsCompleted { get { return currentBarPixels >= 496; } }

    float loadingTimer = 0;
    static int tutorialIndex = 0;
    static float currentBarPixels = 0;
    static float currentWidthFactor = 0;
    static float minimumWidthFactor = 0;

    public static void Reset()
    {
        Reset(loadingScreens.ScreenLoading);
    }
    public static void Reset(loadingScreens style)
    {
        currentBarPixels = 0;
        minimumWidthFactor = 0;
        posBar.width = 0;
        currentWidthFactor = 0;
        tutorialIndex = 0;
        isCompleted = false;

        SetupScreens(style);
    }
    static void SetupScreens(loadingScreens style)
    {
        if (style == loadingScreens.ScreenLoading)
        {
            displayScreens = new[] { LoadingScreen};
        }
        else if (style == loadingScreens.ScreenStarting)
        {
            displayScreens = new[] {  StartingScreen };
        }
        else
        {
            displayScreens = InfoScreens;
        }
        // Random.Range with int arguments excludes the upper bound, so the result is always a
        // valid index into displayScreens.
        tutorialIndex = Random.Range(0, displayScreens.Length);
    }
    
    /// <summary>
    /// Takes the texts from the language file and sizes the 1024x768 picture frame.
    /// </summary>
    public override void Initalize()
    {
        stringLoading = LocManager.loc["loading.text"];
        stringHitKey = LocManager.loc["loading.hitkey"];
        stringLoadingOverlay = LocManager.loc["loading.overlay"];
        // The label is picked once here, so changing style later does not change the bar label.
        usedText = style == loadingScreens.Overlay ? stringLoadingOverlay : stringLoading;

        posBGTutorial.width = 1024;
        posBGTutorial.height = 768;
    }

    /// <summary>
    /// Moves the bar toward the loading progress (never back; all of it once isCompleted is set)
    /// at up to one bar length a second, and lays out the bar and its label at the foot of the
    /// picture frame.
    /// </summary>
    void Update()
    {
        currentWidthFactor = isCompleted ? 1f : Mathf.Clamp01(valueCurrent / valueMax);
        minimumWidthFactor = Mathf.Max(minimumWidthFactor, currentWidthFactor);
        // With deltaTime 0.02 the bar grows at most 9.92 pixels a frame, so an empty bar needs at
        // least one second to fill even when loading ends at once. minimumWidthFactor only rises,
        // so the bar never shrinks.
        currentBarPixels = Mathf.MoveTowards(currentBarPixels, 496f * minimumWidthFactor, 496f * Time.deltaTime);

        // On a 1280x800 screen with offsetY 0, the bar sits at x = 392 and y = 16 + 768 = 784,
        // with its label 24 pixels higher at 760.
        posBarBG = new Rect((Screen.width - 496) / 2, (Screen.height - 768) / 2 + 768 - offsetY, 496, 12);
        posBar = posBarBG;
        posBar.width = currentBarPixels;
        posLabel = new Rect(posBarBG.x, posBarBG.y - 24, 496, 20);
    }

    private void OnGUI()
    {
        if (!gameObject.active || !isReady)
            return;

        GUI.skin = mainSkin;
        uiColor.a = alpha;
        GUI.color = uiColor;
        GUI.depth = uiLayer;
        // the backdrop
        posBG.width = Screen.width;
        posBG.height = Screen.height;
        GUI.DrawTexture(posBG, background);

        // the centered tutorial image
        if (style != loadingScreens.Overlay)
        { //do not draw if this is an overlay
            // Centres the frame on the screen; on screens smaller than 1024x768, x or y goes
            // negative.
            posBGTutorial.x = (Screen.width - 1024) / 2;
            posBGTutorial.y = (Screen.height - 768) / 2;
             
            GUI.DrawTexture(posBGTutorial, displayScreens[tutorialIndex], ScaleMode.ScaleToFit);
        }

        GUI.depth = uiLayer - 1;

        // the loading bar
        if (useLoadingBar)
        {
            // Overlay keeps showing the bar and label even after completion, so it never shows the
            // hit-key text.
            if (!displayIsCompleted || style == loadingScreens.Overlay)
            {
                GUI.Label(posLabel, usedText, Skin.Styles["loadingTitle"]);
                GUI.Box(posBar, "", Skin.Styles["loadingBar"]);
                GUI.Box(posBarBG, "", Skin.Styles["loadingBarBG"]);
            }
            else 
            {
                // Mirrors the frame's top margin from the bottom: on an 800-high screen with the
                // frame at y 16, the text sits at 800 - 16 - offsetY - 12.
                posLabel.y = Screen.height - posBGTutorial.y - offsetY - 12;
                GUI.Label(posLabel, stringHitKey, Skin.Styles["loadingTitle"]);
            }
        }
        else
        {
            posLabel.y = posBGTutorial.y + 768 - offsetY - 12;
            GUI.Label(posLabel, stringLoading, Skin.Styles["loadingTitle"]);
        }
    }
}
