/*
 * Holds the user's graphics, audio, screen and gameplay options in a serializable Settings object
 * and stores it as UTF-16 XML in settings.xml under BuildManager.SettingsPath.
 * SettingsManager.Initialize loads that file, or on first run derives options from the hardware
 * through AdjustToHardware and saves them, then applies volume, resolution and quality level.
 * SetQualityLevel moves Unity's quality level to the stored one and, unless the level is marked as
 * the user's own, rewrites the feature flags from that level. Screenshot saves the screen as a PNG
 * in the same folder.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using UnityEngine;

[System.Serializable]
public class Settings
{
    //Static Variables
    public static float[] baseShadowDistances = new float[] { 0, 30, 50, 75, 100, 150 };

    //Instance Variables
    public bool settingsAdjusted;
    /// <summary>
    /// When true, SetQualityLevel only switches the engine level and leaves the individual feature
    /// flags as the user or AdjustToHardware set them.
    /// </summary>
    public bool isOwnQualityLevel;
    public QualityLevel definedQualityLevel = QualityLevel.Good;

    public bool screenIsWindow;
    public int screenWidth = 1024;
    public int screenHeight = 768;
    public int screenHz = 60;

    public float volume_sound = 50;
    public float volume_music = 50;
    public float ingame_music = 30;
    public float shadowDistance = 50;

    /// <summary>
    /// Zero by field default; Reset sets 3, and SetQualityLevel picks a value from 0 to 3 depending
    /// on the level.
    /// </summary>
    public int viewDistance;
    public int loadingDistance;
    public int lastAskedUpdate = 1000;
    public Shadows shadows = Shadows.PlayerAndCarsAndPeople;

    public bool useAIBusses = true;
    public bool useAIPassants = true;
    public bool useAIRigidbodies;
    public bool useLesserVehicles;
    public bool useHighVehicleVariation = true;
    public bool useHiResWater = true;
    public bool useWaterFoam = true;
    public bool useWeather = true;

    public bool useShadowMaps = true;
    public bool useHighQualityMenu = true;
    public bool usePostprocess;

    public bool usePixelLight = true;
    public bool useDynamicShadowForPlayer = true;
    public bool useSoftShadows = true;
    public bool useFirstPersonGlas = true;
    public bool useVehicleBackMirrors = true;

    public bool useRadio = true;
    public bool udMenuNoDynamicLoadingWarning;

    public bool useAutomaticEngineAlways;
    public bool useAutoEngineStart = true;
    public bool useRealismMode = true;
    public bool showMinimap = true;

    //Methods
    public void AdjustToHardware()
    {
        // Starts from the top level and Reset's full feature set; each hardware check below only
        // lowers settings. Later checks override earlier ones, so RAM limits win over VRAM limits.
        // Example: 200 MB of VRAM fails the 512 and 256 checks but not the 128 one, ending at Good
        // with soft shadows off.
        definedQualityLevel = QualityLevel.Fantastic;
        Reset();

        //VRAM
        if(SystemInfo.graphicsMemorySize < 512)
        {
            definedQualityLevel = QualityLevel.Beautiful;
            useSoftShadows = false;
        }
        if (SystemInfo.graphicsMemorySize < 256)
        {
            definedQualityLevel = QualityLevel.Good;
        }
        if(SystemInfo.graphicsMemorySize < 128)
        {
            definedQualityLevel = QualityLevel.Simple;
            useDynamicShadowForPlayer = false;
            usePixelLight = false;

            useHighVehicleVariation = false;
        }

        //CPU
        if (SystemInfo.processorCount < 2)
        {
            // Only the CPU and RAM checks set isOwnQualityLevel. After VRAM-only adjustments it
            // stays false, so the SetQualityLevel call in SettingsManager.Initialize recomputes
            // the feature flags from the chosen level.
            isOwnQualityLevel = true;
            useAIRigidbodies = false;

            useHighVehicleVariation = false;
        }

        //RAM
        if (SystemInfo.systemMemorySize < 2048)
        {
            isOwnQualityLevel = true;
            definedQualityLevel = QualityLevel.Simple;

            useHiResWater = false;
            useLesserVehicles = true;

            useHighVehicleVariation = false;

            viewDistance = 1;
        }
        // Below 1024 MB both RAM checks apply, and this one runs last, so such a machine ends at
        // Fastest with view distance 0.
        if (SystemInfo.systemMemorySize < 1024)
        {
            isOwnQualityLevel = true;
            definedQualityLevel = QualityLevel.Fastest;
            
            viewDistance = 0;

            useHiResWater = false;
            useLesserVehicles = true;
            usePixelLight = false;

            useShadowMaps = false;
            useWaterFoam = false;
            useSoftShadows = false;

            useHighVehicleVariation = false;

            useRadio = false;
            useDynamicShadowForPlayer = false;
            useAIRigidbodies = false;
        }

            // Post-processing ends disabled whatever the hardware.
            usePostprocess = false;

        //done
        settingsAdjusted = true;
    }

    /// <summary>
    /// Restores the feature flags and distances to their highest values; quality level, volumes and
    /// screen fields are left alone.
    /// </summary>
    private void Reset()
    {
        viewDistance = 3;
        loadingDistance = 3;
        shadowDistance = 50;
        shadows = Shadows.PlayerAndCarsAndPeople;

        useAIBusses = true;
        useAIPassants = true;
        useAIRigidbodies = true;
        useLesserVehicles = false;
        useHighVehicleVariation = true;
        useHiResWater = true;
        useWaterFoam = true;
        useWeather = true;

        useShadowMaps = true;
        useHighQualityMenu = true;
        usePostprocess = false;

        usePixelLight = true;
        useDynamicShadowForPlayer = true;
        useSoftShadows = true;
        useFirstPersonGlas = true;
        useVehicleBackMirrors = true;

        useRadio = true;

        useAutomaticEngineAlways = false;
        useAutoEngineStart = true;

        useRealismMode = true;
    }

    public void SetQualityLevel(QualityLevel level, bool isown)
    {
        // In the editor nothing changes, not even definedQualityLevel.
        if (Application.isEditor) return;

        // Steps the engine one level at a time until it equals the requested level, which relies
        // on QualityLevel comparing in the same order as QualitySettings.currentLevel.
        while (QualitySettings.currentLevel > level)
        {
            QualitySettings.DecreaseLevel();
        }
        while (QualitySettings.currentLevel < level)
        {
            QualitySettings.IncreaseLevel();
        }

        isOwnQualityLevel = isown;
        definedQualityLevel = level;

        QualitySettings.shadowDistance = shadowDistance;
        usePostprocess = false;

        if (!isown)
        {
            // Indexes the six-entry table by the engine level; Good, index 3 in Unity's
            // QualityLevel order, gives 75.
            shadowDistance = baseShadowDistances[(int)QualitySettings.currentLevel];
        }
        else
        {
            // An own level keeps every feature flag untouched.
            return;
        }

        // A non-own level first resets to a baseline with pixel light and player dynamic shadows
        // off. The checks below are cumulative: at Simple the first three blocks apply, giving
        // viewDistance 1, shadows PlayerAndCars, lesser vehicles and no AI busses.
        usePixelLight = false;
        useDynamicShadowForPlayer = false;
        useHiResWater = true;
        useWaterFoam = true;
        useShadowMaps = true;
        useHighQualityMenu = true;
        useFirstPersonGlas = true;
        useSoftShadows = true;
        useFirstPersonGlas = true;
        useVehicleBackMirrors = true;

        useAIBusses = true;
        useAIPassants = true;
        useAIRigidbodies = false;
        useLesserVehicles = false;
        useHighVehicleVariation = true;
        viewDistance = 3;
        shadows = Shadows.PlayerAndCarsAndPeople;

        if (level < QualityLevel.Fantastic)
        {
            useHighQualityMenu = false;
            useSoftShadows = false;
        }
        if (level < QualityLevel.Beautiful)
        {
            useDynamicShadowForPlayer = false;
            useVehicleBackMirrors = false;
            useHiResWater = false;
            viewDistance = 2;
            useHighVehicleVariation = false;
        }
        if (level < QualityLevel.Good)
        {
            useFirstPersonGlas = false;

            useSoftShadows = false;
            shadows = Shadows.PlayerAndCars;
            useWaterFoam = false;
            viewDistance = 1;
            useLesserVehicles = true;

            useAIBusses = false;
        }
        // Fastest also passes the Fast check below, which turns shadows off entirely.
        if (level < QualityLevel.Simple)
        {
            shadows = Shadows.OnlyPlayer;
            viewDistance = 0;
        }
        if (level < QualityLevel.Fast)
        {
            shadows = Shadows.None;

            viewDistance = 0;
            useAIPassants = false;
            useShadowMaps = false;
        }

        UnityEngine.Debug.Log(string.Format("[SettingsManager] set QualityLevel: {0} (isOwn={1})", level, isown));
    }
}

/// <summary>
/// Owns the single active Settings instance that other code reads and persists it to settings.xml.
/// </summary>
public static class SettingsManager
{
    //Static Variables
    public static string settingsPath;
    public static bool isReady = false;
    public static Settings Settings = new Settings();

    public static bool showAdjustedMsg = false;
    
    //Methods
    public static void SaveSettings()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(Settings));
        TextWriter textWriter = new StreamWriter(settingsPath, false, Encoding.Unicode);
        serializer.Serialize(textWriter, Settings);
        textWriter.Close();
    }
    public static void LoadSettings()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(Settings));
        FileStream fs = null;
        fs = new FileStream(settingsPath, FileMode.Open);
        var reader = new System.Xml.XmlTextReader(fs);
        reader.XmlResolver = null;
        // Replaces the whole Settings instance. Fields absent from the XML keep the class's field
        // initializers, because XmlSerializer builds the object with its default constructor.
        // Exceptions from opening or parsing are not caught here and pass to the caller.
        Settings = (Settings)serializer.Deserialize(reader);
        reader.Close();
    }
    public static void Initialize()
    {
        // Repeat calls return at once. isReady is set only after the file is loaded or created, so
        // a throwing load leaves it false.
        if (isReady) return;

        settingsPath = BuildManager.SettingsPath + "settings.xml";
        Settings = new Settings();
        
        if (File.Exists(settingsPath))
        {
            LoadSettings();
        }
        else
        {
            // First run: derive settings from the hardware, write them to disk and set
            // showAdjustedMsg.
            Settings.AdjustToHardware();
            SaveSettings();
            showAdjustedMsg = true;
        }
        
        isReady = true;
        UnityEngine.Debug.Log("SettingsManager.Initialize()");
        
        //Apply Settings
        AudioListener.volume = Settings.volume_sound / 100;
        // Settings are applied only after isReady is set: listener volume from the 0 to 100 scale
        // (50 gives 0.5), then screen size, then the quality level with the stored own flag.
        SetResolution();
        Settings.SetQualityLevel(Settings.definedQualityLevel, Settings.isOwnQualityLevel);
    }

    public static void SetResolution()
    {
        // Fullscreen is the inverse of screenIsWindow. screenHz is only logged, never passed on.
        // In the editor the window size is left alone.
        if(!UnityEngine.Application.isEditor)
        UnityEngine.Screen.SetResolution(
            Settings.screenWidth,
            Settings.screenHeight,
            !Settings.screenIsWindow
            );
        UnityEngine.Debug.Log(string.Format("SettingsManager.SetResolution() {0}x{1}x{2}", Settings.screenWidth, Settings.screenHeight, Settings.screenHz));
    }
    public static void SetResolution(Resolution res)
    {
        // Clamps to at least 1024x768: 800x600 becomes 1024x768, and 1920x1080 stays as it is.
        Settings.screenWidth = Mathf.Max(res.width, 1024);
        Settings.screenHeight = Mathf.Max(res.height, 768);
        Settings.screenHz = res.refreshRate;

        if (!UnityEngine.Application.isEditor)
        UnityEngine.Screen.SetResolution(
            Settings.screenWidth,
            Settings.screenHeight,
            !Settings.screenIsWindow
            );
        UnityEngine.Debug.Log(string.Format("SettingsManager.SetResolution() {0}x{1}x{2}", Settings.screenWidth, Settings.screenHeight, Settings.screenHz));
    }
    public static void SetFullscreen()
    {
        // Keeps the current size and only records the flag; nothing is saved to disk here.
        Screen.SetResolution(Screen.width, Screen.height, true);
        Settings.screenIsWindow = false;
    }

    public static string Screenshot()
    {
            // The name is built from the general date-time format, whose slashes, colons, spaces
            // and dots become underscores. The dot replacement runs before .png is appended, so
            // the extension survives.
            string filename = "Development_" + DateTime.Now.ToString("G");
            if (!UnityEngine.Application.isEditor)
            {
                filename = LocManager.loc["system.title.short"] + "_" + DateTime.Now.ToString("G");
            }
            filename = filename.Replace("/", "_");
            filename = filename.Replace("//", "_");
            filename = filename.Replace("\\", "_");
            filename = filename.Replace(" ", "_");
            filename = filename.Replace(":", "_");
            filename = filename.Replace(".", "_") + ".png";

        if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer)
		{
			// On the Windows player the screen is copied into a temporary RGB texture, encoded as
			// PNG and written directly; other platforms use Unity's built-in capture. The texture
			// is destroyed right after encoding.
			var width = UnityEngine.Screen.width;
			var height = UnityEngine.Screen.height;
			var tex = new UnityEngine.Texture2D(width, height, UnityEngine.TextureFormat.RGB24, false);

			// Read screen contents into the texture
			tex.ReadPixels(new UnityEngine.Rect(0, 0, width, height), 0, 0);
			tex.Apply();

			// Encode texture into PNG
			byte[] bytes = tex.EncodeToPNG();
			UnityEngine.Object.DestroyImmediate(tex);

            System.IO.File.WriteAllBytes(BuildManager.SettingsPath + filename, bytes);

		}
		else
		{
				UnityEngine.Application.CaptureScreenshot(BuildManager.SettingsPath + filename);
        }
        // Returns the bare file name, without the settings folder it was written to.
        return filename;
    }

}
