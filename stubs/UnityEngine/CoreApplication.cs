// Stand-in for the Unity engine: Application (levels, paths, quitting, log callback) and RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// The platforms the player can run on.
    /// </summary>
    public enum RuntimePlatform
    {
        /// <summary>The editor on Mac OS X.</summary>
        OSXEditor = 0,
        /// <summary>The player on Mac OS X.</summary>
        OSXPlayer = 1,
        /// <summary>The player on Windows.</summary>
        WindowsPlayer = 2,
        /// <summary>The editor on Windows.</summary>
        WindowsEditor = 7,
        /// <summary>The player on Linux (this stand-in).</summary>
        LinuxPlayer = 13
    }

    /// <summary>
    /// Access to the running application: levels, paths, quitting and log messages.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// Receives every log message: its text, the stack trace and its type.
        /// </summary>
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback s_LogCallback;
        internal static string s_LoadedLevelName = "";
        internal static int s_LoadedLevel = -1;
        static bool s_RunInBackground;
        static int s_TargetFrameRate = -1;

        /// <summary>True in the editor (EngineHost.IsEditor; false by default).</summary>
        public static bool isEditor
        {
            get { return EngineHost.IsEditor; }
        }

        /// <summary>True while the game runs; false in the host's editor mode (EngineHost.IsEditor).</summary>
        public static bool isPlaying
        {
            get { return !EngineHost.IsEditor; }
        }

        /// <summary>The platform: the Linux player.</summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>The game's shipped data (read only): EngineHost.ResourcesFolder.</summary>
        public static string dataPath
        {
            get { return EngineHost.ResourcesFolder; }
        }

        /// <summary>The folder for the files the game writes: EngineHost.DataFolder.</summary>
        public static string persistentDataPath
        {
            get { return EngineHost.DataFolder; }
        }

        /// <summary>The name of the last level loaded.</summary>
        public static string loadedLevelName
        {
            get { return s_LoadedLevelName; }
        }

        /// <summary>
        /// Loads the named level at the end of the frame: every object not kept by DontDestroyOnLoad
        /// is destroyed, the level is built and OnLevelWasLoaded is sent.
        /// </summary>
        public static void LoadLevel(string name)
        {
            EngineHost.RequestLoad(name, null);
        }

        /// <summary>
        /// Loads the level with the index at the end of the frame.
        /// </summary>
        public static void LoadLevel(int index)
        {
            EngineHost.RequestLoad(EngineHost.SceneName(index), null);
        }

        /// <summary>
        /// Loads the named level at the end of the frame; the operation is done once it has loaded.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            AsyncOperation operation = new AsyncOperation();
            EngineHost.RequestLoad(levelName, operation);
            return operation;
        }

        /// <summary>
        /// Loads the level with the index at the end of the frame; the operation is done once it has loaded.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(int index)
        {
            return LoadLevelAsync(EngineHost.SceneName(index));
        }

        /// <summary>
        /// Sends OnApplicationQuit to every script and sets EngineHost.QuitRequested.
        /// </summary>
        public static void Quit()
        {
            if (EngineHost.QuitRequested)
            {
                return;
            }
            EngineHost.QuitRequested = true;
            EngineHost.SendToAll(Messages.OnApplicationQuit, null);
        }

        /// <summary>
        /// Sets the one handler that receives every log message (null removes it).
        /// </summary>
        public static void RegisterLogCallback(LogCallback handler)
        {
            s_LogCallback = handler;
        }

        /// <summary>
        /// Writes a blank PNG of the screen's size to the file.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }

        /// <summary>
        /// Writes a blank PNG of the screen's size to the file; the size factor is ignored.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            CaptureScreenshot(filename);
        }

        /// <summary>
        /// Opens nothing: the address is recorded in EngineHost.OpenedURLs.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineHost.OpenedURLs.Add(url);
        }

        /// <summary>
        /// Does nothing: levels are not streamed here.
        /// </summary>
        public static void SetStreamedLevelPriority(int priority)
        {
        }

        internal static void Reset()
        {
            s_LogCallback = null;
            s_LoadedLevelName = "";
            s_LoadedLevel = -1;
            s_RunInBackground = false;
            s_TargetFrameRate = -1;
        }
    }
}
