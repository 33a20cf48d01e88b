using UnityEngine;
using System.Collections;
using System;

using Object = UnityEngine.Object;

/// <summary>
/// This is the base game menu class, intended to be added to the base UI scene object of each screen.
/// </summary>
[AddComponentMenu("UI/UI Brick")]
public class UIBrick : MonoBehaviour
{
    public int uiLayer;
    
    /// <summary>
    /// We defined this here because we may have multiple GUISkins that derive from main.
    /// </summary>
    public GUISkin mainSkin;

    public bool showAtStartup = false;
    
    /// <summary>
    /// Only set to true for camera overlays and icons, which are less CPU efficient, but more flexible
    /// </summary>
    [HideInInspector]public bool keepOnLevelChange = false;
    
    public bool fade = false;
    public float alphaSource = 0.0F;
    public float alphaTarget = 1.0F;
    [HideInInspector]public float alpha = 1.0F;
    [HideInInspector]public bool isReady = false;

    protected Color uiColor = Color.white;

    public static float fadeSpeed = 2.0f;
    
    public System.Collections.IEnumerator FadeIn() 
    {
        // i advances by deltaTime × fadeSpeed, so at the default speed of 2 a fade takes about
        // half a second.
        for (float i = 0.0f; i < 1.0f; i += Time.deltaTime * fadeSpeed) 
        {
            alpha = MathS.Lerp(alphaSource, alphaTarget, i);
            yield return null;
        }
    
        // The loop usually ends short of 1, so the final value is set exactly here.
        alpha = alphaTarget;
    }

    public System.Collections.IEnumerator FadeOut() 
    {
        for (float i = 1.0f; i > 0.0f; i -= Time.deltaTime * fadeSpeed) 
        {
            alpha = MathS.Lerp(alphaSource, alphaTarget, i);
            yield return null;
        }
        
        alpha = alphaSource;
        // The object is deactivated only after the fade has reached alphaSource.
        gameObject.SetActiveRecursively(false);
        
    }
    
    private void FadeOutCaller()
    {
        StartCoroutine(FadeOut());
    }
    
    // Check for fade in event
    void OnEnable() {
        // Until isReady is set, enabling leaves alpha untouched.
        if (isReady && !keepOnLevelChange)
        {
            if (fade)
            {
                StartCoroutine(FadeIn());    
            }
            else
            {
                alpha = alphaTarget;
            }
        }
    }
    
    // Check for fade out event
    void OnDisable() {
        if (alpha > alphaSource && fade && isReady && !keepOnLevelChange) 
        {
            // The object is switched back on because a coroutine cannot run on an inactive object;
            // FadeOut deactivates it again when done.
            gameObject.active = true;
            FadeOutCaller();    
        }
    }
    
    /// <summary>
    /// Gets called after the UI brick has been added (and loaded) to its parent.
    /// </summary>
    public virtual void Initalize()
    {
            
    }
}
