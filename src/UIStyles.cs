/*
 * Holds inspector-assigned lists of GUI styles, icons and fonts and exposes each as a static
 * name-keyed dictionary. A dictionary is built from the static instance on its first access and
 * cached after that, so instance must be set before any lookup. The helpers make or recolour plain
 * single-colour textures.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("UI/UI Styles")]
public class UIStyles : MonoBehaviour{

  public static UIStyles instance;

  public Color damageMin;
  public Color damageMax; 

  public List<GUIStyle> uiStyles;
  public List<Texture> uiIcons;
  public List<Font> uiFonts;

  private static Dictionary<string, GUIStyle> _styles;
  private static Dictionary<string, Texture> _icons;
  private static Dictionary<string, Font> _fonts;

  /// <summary>
  /// Built once from instance.uiStyles and keyed by style name; two styles with the same name make
  /// Dictionary.Add throw, and list changes made after the first access are never seen.
  /// </summary>
  public static Dictionary<string, GUIStyle> Styles{
    get{
      if(_styles == null){
        _styles = new Dictionary<string, GUIStyle>();
        foreach (GUIStyle s in instance.uiStyles) {
            _styles.Add(s.name, s);
        }
      }
      
      return _styles;
    }
  }

  public static Dictionary<string, Texture> Icons{
    get{
      if(_icons == null){
        _icons = new Dictionary<string, Texture>();
        foreach (Texture i in instance.uiIcons) {
            _icons.Add(i.name, i);
        }
      }
      
      return _icons;
    }
  }
  
  public static Dictionary<string, Font> Fonts{
    get{
      if(_fonts == null) {
        _fonts = new Dictionary<string, Font>();
        foreach (Font f in instance.uiFonts) {
          _fonts.Add(f.name, f);
        }
      }
      return _fonts;
    }
  }


  // HELPER
  public static Texture2D GetColorTexture(Color color) {
    Texture2D tex = new Texture2D(1, 1, TextureFormat.RGB24, false);
    tex.SetPixels(new Color[] { color, color });
    tex.Apply();
    return tex;
  }

  /// <summary>
  /// Fills all size*size pixels with the colour, e.g. size 4 writes 16 entries, then uploads them
  /// with Apply.
  /// </summary>
  public static Texture2D GetColorTexture(Color color, int size) {
    Texture2D tex = new Texture2D(size, size, TextureFormat.RGB24, false);

    Color[] c = new Color[size * size];
    for(int i = 0 ; i < c.Length ; ++i){
      c[i] = color;
    }

    tex.SetPixels(c);
    tex.Apply();
    return tex;
  }

  /// <summary>
  /// Recolours the given texture in place and returns that same instance.
  /// </summary>
  public static Texture2D UpdateColorTexture(Texture2D tex, Color color) {
    tex.SetPixels(new Color[] { color, color });
    tex.Apply();
    return tex;
  }
}
