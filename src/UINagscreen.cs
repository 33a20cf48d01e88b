/*
 * Fills the screen with a stretched background texture, then draws the nag image over it, scaled
 * to fit and keeping its aspect ratio.
 */
using UnityEngine;

[AddComponentMenu("UI/Minimize Nagscreen")]
public class UINagscreen: UIBrick{

  private Rect posBG = new Rect(0,0,0,0);
  private Rect posNag = new Rect(0,0,0,0);
  public Texture2D nagscreen;
  public Texture2D bgTex;

  void OnGUI(){
    if (this.gameObject.active == false || isReady == false) return;
    GUI.skin = mainSkin;
    uiColor.a = alpha;
    GUI.color = uiColor;
    GUI.depth = -254;

    posBG.width = Screen.width;
    posBG.height = Screen.height;
    GUI.DrawTexture(posBG, bgTex, ScaleMode.StretchToFill);

    // Lower GUI depth draws in front, so -255 puts the nag image above the background at -254.
    GUI.depth = -255;

    posNag.width = Screen.width;
    posNag.height = Screen.height;
    GUI.DrawTexture(posNag, nagscreen, ScaleMode.ScaleToFit);
  }
}
