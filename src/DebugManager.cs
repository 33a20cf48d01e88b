/*
 * Runs an optional debug overlay and exposes static debug switches to the rest of the game. A new
 * copy first yields to any existing instance. It then waits each frame until SettingsManager
 * reports ready, and stays alive across scene loads only if a debug.use file sits in the
 * application path or the game runs in the editor; otherwise it destroys itself. With no instance,
 * the static properties return release defaults; with one, they read its inspector fields.
 */
using UnityEngine;
using System.Collections;
using System.IO;

[AddComponentMenu("Framework/Debug Manager")]
public class DebugManager : UIBrick
{
    public bool _enableUI = true;
    public bool _allowMultipleAreas = true;
    public bool _useAI = true;
    public bool _showBounds;
    public bool _disableAISeamMatching;
    public bool _dontLoadClipzones;
    public bool _dontLoadLevelMeshes;
    public bool _loadAllAreas;
    /// <summary>
    /// Set only by WakeUp once debug mode is confirmed, so while it is null every switch below
    /// returns its default.
    /// </summary>
    public static DebugManager instance;
    public static bool showLeaks;
    private long mem;
	
    public static bool isEnabled
    {
        get { return instance != null; }
    }

    public static bool enableUI
    {
        get { return instance != null && instance._enableUI; }
    }

    /// <summary>
    /// Unlike the switches that default to false, this and useAI return true when no instance
    /// exists, so these features stay on outside debug mode.
    /// </summary>
    public static bool allowMultipleAreas
    {
        get
        {
            return !isEnabled || instance._allowMultipleAreas;
        }
    }
   
    public static bool useAI
    {
        get
        {
            return !isEnabled || instance._useAI;
        }
    }

    public static bool showBounds
    {
        get { return isEnabled && instance._showBounds; }
    }

    public static bool disableAISeamMatching
    {
        get { return isEnabled && instance._disableAISeamMatching; }
    }

    public static bool dontLoadClipzones
    {
        get { return isEnabled && instance._dontLoadClipzones; }
    }

    public static bool dontLoadLevelMeshes
    {
        get { return isEnabled && instance._dontLoadLevelMeshes; }
    }
   
    public static bool loadAllAreas
    {
        get { return isEnabled && instance._loadAllAreas; }
    }
   
    /// <summary>
    /// isEnabled is only true once an earlier copy has finished WakeUp, so a manager that starts
    /// after that removes its own GameObject.
    /// </summary>
    void Start()
    {
        if (isEnabled)
        {
            UIBrick.DestroyImmediate(gameObject);
            return;
        }

        StartCoroutine(WakeUp());
    }

    IEnumerator WakeUp()
    {
        while (!SettingsManager.isReady)
            yield return null;

        string path = BuildManager.ApplicationPath + "debug.use";

        //Debug mode if the file debug.use exsits or the editor is runing         
        if ( File.Exists(path) || Application.isEditor)
        {
            UIBrick.DontDestroyOnLoad(this);
            instance = this;
            Debug.Log("DebugManager.Enable()");
        }
        else
            UIBrick.DestroyImmediate(gameObject);
    }

    void OnGUI()
    {
        if (!gameObject.active) return;

        // uiColor, alpha, mainSkin and uiLayer are inherited from UIBrick; the alpha is copied
        // into the color each frame so the panel draws with the brick's current alpha.
        uiColor.a = alpha;
        GUI.skin = mainSkin;
        GUI.depth = uiLayer;
        GUI.color = uiColor;

        // The box grows to fit the seven extra labels: 288 pixels high with showLeaks on, 128 with
        // it off.
        Rect rec = new Rect(5, 5, 256, showLeaks ? 32 * 9 : 32 * 4);
        GUILayout.BeginArea(rec, GUI.skin.box);
        GUILayout.BeginVertical();
        GUILayout.Space(4);
        if (GUILayout.Button("GC.Collect()"))
        {
           System.GC.Collect();
        }
        // Passing false reads the managed heap size without forcing a collection; bytes are
        // divided twice by 1024, so 3,145,728 bytes shows as 3 mb.
        mem = System.GC.GetTotalMemory(false);
        GUILayout.Label("Total Memory " + ((float)mem / 1024f / 1024f).ToString("#.###") + "mb");
        GUILayout.Label("System Memory Size: " + SystemInfo.systemMemorySize.ToString() + "mb");
        GUILayout.Label("Graphics Memory Size: " + SystemInfo.graphicsMemorySize.ToString() + "mb");
       
        showLeaks = GUILayout.Toggle(showLeaks, "showLeaks = " + showLeaks.ToString());
       
        // Each of these counts scans the scene again on every OnGUI call while the toggle is on.
        if (showLeaks)
        {           
            GUILayout.Label("All " + FindSceneObjectsOfType(typeof(Object)).Length);
            GUILayout.Label("GameObjects " + FindSceneObjectsOfType(typeof(GameObject)).Length);
            GUILayout.Label("Components " + FindSceneObjectsOfType(typeof(Component)).Length);
            GUILayout.Label("Textures " + FindSceneObjectsOfType(typeof(Texture)).Length);
            GUILayout.Label("AudioClips " + FindSceneObjectsOfType(typeof(AudioClip)).Length);
            GUILayout.Label("Meshes " + FindSceneObjectsOfType(typeof(Mesh)).Length);
            GUILayout.Label("Materials " + FindSceneObjectsOfType(typeof(Material)).Length);
        }
       
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
}
