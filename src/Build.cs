using UnityEngine;

/// <summary>
/// One edition of the game, kept as a prefab under Resources/Builds. BuildManager.Initialize
/// takes its values; the gameplay settings it points to give the product, the vehicles and the
/// tow switches.
/// </summary>
[AddComponentMenu("Framework/Build")]
public class Build : MonoBehaviour
{
    /// <summary>
    /// Version stored in profiles made by this build.
    /// </summary>
    public int VersionNumber;
    /// <summary>
    /// Demo edition: a nag screen on exit and a time-limited session.
    /// </summary>
    public bool IsDemo;
    /// <summary>
    /// Beta edition: debug names instead of texts, mission editor, bug dialogs.
    /// </summary>
    public bool IsBetaMode;
    /// <summary>
    /// Collect errors into a bug report written on quit.
    /// </summary>
    public bool UseBugreporter;
    /// <summary>
    /// Load the cheat console.
    /// </summary>
    public bool UseCheats;
    /// <summary>
    /// Gameplay settings of this edition, applied by BuildManager.Initialize.
    /// </summary>
    public GameplaySettings gameplaySettings;
    /// <summary>
    /// Prefab with the SoundManager and its sounds.
    /// </summary>
    public GameObject SoundManager;
    /// <summary>
    /// Prefab of the interface: the UIManager with its bricks as children.
    /// </summary>
    public GameObject UISet;
    /// <summary>
    /// Pictures shown one after the other at start.
    /// </summary>
    public Texture2D[] SplashScreens;
    /// <summary>
    /// Pictures shown at random while a level loads as a slideshow.
    /// </summary>
    public Texture2D[] InfoScreens;
    /// <summary>
    /// Picture of the loading screen at game start.
    /// </summary>
    public Texture2D StartingScreen;
    /// <summary>
    /// Picture of the loading screen.
    /// </summary>
    public Texture2D LoadingScreen;
}
