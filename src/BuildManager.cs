using System.IO;
using UnityEngine;

/// <summary>
/// The running edition's switches, data paths and start-up assets, taken from a Build by
/// Initialize, plus the bug report. Every path ends with a separator.
/// </summary>
public static class BuildManager
{
    /// <summary>
    /// Version stored in new profiles; older profiles are updated to it.
    /// </summary>
    public static int VersionNumber;
    /// <summary>
    /// The product of this edition (from its gameplay settings).
    /// </summary>
    public static Product BaseProduct;
    /// <summary>
    /// Demo edition (nag screen on exit, time limit).
    /// </summary>
    public static bool IsDemo;
    /// <summary>
    /// Beta edition (debug names, mission editor, bug dialogs).
    /// </summary>
    public static bool IsBetaMode;
    /// <summary>
    /// Errors are collected into the bug report.
    /// </summary>
    public static bool UseBugreporter;
    /// <summary>
    /// The cheat console is loaded.
    /// </summary>
    public static bool UseCheats;
    /// <summary>
    /// Tows are used (from the gameplay settings).
    /// </summary>
    public static bool UseTows;
    /// <summary>
    /// Semi-trailers are used (from the gameplay settings).
    /// </summary>
    public static bool UseSemiTows;
    /// <summary>
    /// The vehicles of this edition (the gameplay settings' included vehicles).
    /// </summary>
    public static VehicleDefinition[] UsedVehicles = new VehicleDefinition[0];

    /// <summary>
    /// The game's data folder (Application.dataPath).
    /// </summary>
    public static string ApplicationPath = "";
    /// <summary>
    /// Level data read with System.IO: ApplicationPath + "Level/".
    /// </summary>
    public static string LevelPath = "";
    /// <summary>
    /// Language files of the edition and its vehicles: ApplicationPath + "Package/".
    /// </summary>
    public static string PackagePath = "";
    /// <summary>
    /// The player's files (settings, controls, profiles, screenshots, bug report):
    /// Application.persistentDataPath.
    /// </summary>
    public static string SettingsPath = "";

    /// <summary>
    /// Prefab of the SoundManager.
    /// </summary>
    public static GameObject SoundManager;
    /// <summary>
    /// Prefab of the interface (UIManager and bricks).
    /// </summary>
    public static GameObject UISet;
    /// <summary>
    /// Start-up pictures shown by the IntroHandler.
    /// </summary>
    public static Texture2D[] SplashScreens = new Texture2D[0];
    /// <summary>
    /// Slideshow pictures of the loading screen.
    /// </summary>
    public static Texture2D[] InfoScreens = new Texture2D[0];
    /// <summary>
    /// Loading screen picture at game start.
    /// </summary>
    public static Texture2D StartingScreen;
    /// <summary>
    /// Loading screen picture.
    /// </summary>
    public static Texture2D LoadingScreen;

    /// <summary>
    /// Errors and exceptions logged since start (see HandleLog); empty when there were none.
    /// </summary>
    public static string BugreportLog = string.Empty;

    /// <summary>
    /// Takes over the build (null: the one under Resources/Builds named by the "-build NAME"
    /// argument, else "Full"), sets the paths, creates the settings folder and applies the
    /// build's gameplay settings.
    /// </summary>
    public static void Initialize(Build build)
    {
        if (build == null)
        {
            string[] args = System.Environment.GetCommandLineArgs();
            int at = System.Array.IndexOf(args, "-build");
            build = (Build)Resources.Load("Builds/" + (at >= 0 && at + 1 < args.Length ? args[at + 1] : "Full"), typeof(Build));
        }
        if (build == null)
        {
            Debug.LogError("BuildManager.Initialize() no build found in Resources/Builds");
            return;
        }

        VersionNumber = build.VersionNumber;
        IsDemo = build.IsDemo;
        IsBetaMode = build.IsBetaMode;
        UseBugreporter = build.UseBugreporter;
        UseCheats = build.UseCheats;
        SoundManager = build.SoundManager;
        UISet = build.UISet;
        SplashScreens = build.SplashScreens ?? new Texture2D[0];
        InfoScreens = build.InfoScreens ?? new Texture2D[0];
        StartingScreen = build.StartingScreen;
        LoadingScreen = build.LoadingScreen;

        ApplicationPath = Application.dataPath + "/";
        LevelPath = ApplicationPath + "Level/";
        PackagePath = ApplicationPath + "Package/";
        SettingsPath = Application.persistentDataPath + "/";
        Directory.CreateDirectory(SettingsPath);

        GameplaySettings settings = build.gameplaySettings;
        if (settings == null)
        {
            Debug.LogError("BuildManager.Initialize() build " + build.name + " has no gameplay settings");
            return;
        }
        BaseProduct = settings.BaseProduct;
        UseTows = settings.UseTows;
        UseSemiTows = settings.UseSemitows;
        UsedVehicles = settings.IncludedVehicles ?? new VehicleDefinition[0];

        settings.Apply();

        Debug.Log(string.Format("BuildManager.Initialize() build: {0}, product: {1}, version: {2}", build.name, BaseProduct, VersionNumber));
    }

    /// <summary>
    /// Log callback for the bug reporter: errors and exceptions go into BugreportLog with their
    /// stack trace.
    /// </summary>
    public static void HandleLog(string logString, string stackTrace, UnityEngine.LogType type)
    {
        if (type == UnityEngine.LogType.Error || type == UnityEngine.LogType.Exception)
            BugreportLog += type + ": " + logString + "\n" + stackTrace + "\n";
    }

    /// <summary>
    /// Reports a state that should not happen: logged as an error, and shown in a dialog in beta
    /// builds.
    /// </summary>
    public static void ShowBug(string msg)
    {
        Debug.LogError(msg);
        if (IsBetaMode)
            UIDialog.ShowDialog("Beta Mode Error", msg + ", please report this as a bug!");
    }
}
