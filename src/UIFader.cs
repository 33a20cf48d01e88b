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
}
