/*
 * In windowed mode or the editor, draws a 32-pixel button 10 pixels in from the top-right corner;
 * a click plays a sound and calls SettingsManager.SetFullscreen.
 */
using UnityEngine;

[AddComponentMenu("UI/Minimize Button")]
public class UIMinimizeButton: UIBrick{

  void OnGUI(){
    if (this.gameObject.active == false || isReady == false) return;
    uiColor.a = alpha;
    GUI.skin = mainSkin;
    GUI.depth = uiLayer;
    GUI.color = uiColor;
    if (!Screen.fullScreen || Application.isEditor){
      Rect position = new Rect(Screen.width - 32 - 10, 8, 32, 32);
      if (GUI.Button(position, "", UIStyles.Styles["MinimizeButton"])){
        UIManager.PlaySoundClick();
        SettingsManager.SetFullscreen();
      }
    }
  }
}
