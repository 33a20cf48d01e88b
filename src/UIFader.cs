using UnityEngine;
using Skin = UIStyles;

[AddComponentMenu("UI/UI Fader")]
public class UIFader : UIBrick
{
    
    public static string DisplayText="";
    public Texture2D texture;
    public bool autoFadeIn;
    Rect rect;

    private void Update()
    {
        // Runs the fade once the brick is ready and clears the flag, so it starts only one time.
        if(autoFadeIn && isReady)
        {
            StartCoroutine(FadeIn());
            autoFadeIn = false;
        }
    }

    /// <summary>
    /// Covers the screen with the texture at the brick's alpha (UIBrick fades it in on show and
    /// out on hide) and writes DisplayText over it.
    /// </summary>
    private void OnGUI()
    {
        if (!gameObject.active || !isReady) return;

        GUI.skin = mainSkin;
        uiColor.a = alpha;
        GUI.color = uiColor;
        GUI.depth = uiLayer;

        rect.width = Screen.width;
        rect.height = Screen.height;
        GUI.DrawTexture(rect, texture, ScaleMode.StretchToFill);

        if (DisplayText != "")
            GUI.Label(rect, DisplayText, Skin.Styles["loadingTitle"]);
    }
}
