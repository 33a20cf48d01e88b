/*
 * A UI brick that sets up the shared HUD element list when initialized and draws it on every GUI
 * event with this brick's skin, depth and faded color.
 */
using UnityEngine;

[AddComponentMenu("UI/HUD Main")]
public class HUDMain : UIBrick
{
    #region Methods

    public override void Initalize()
    {
        HUDElements.Initialize();
    }
    
    private void OnGUI()
    {
        if (!gameObject.active || !isReady) return;

        uiColor.a = alpha;
        GUI.skin = mainSkin;
        GUI.depth = uiLayer;
        GUI.color = uiColor;
        
        HUDElements.Draw();
    }

    #endregion Methods
}
