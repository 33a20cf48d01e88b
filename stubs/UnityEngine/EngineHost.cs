// Stand-in for the Unity engine: EngineHost, the host's handle on the engine (scenes and the frame loop).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the host program uses to run the engine: it registers the scene builders, loads the
    /// first scene and runs the frames. Time is simulated: each frame is FrameStep seconds long.
    /// </summary>
    public static partial class EngineHost
    {
        /// <summary>Seconds of game time one frame lasts (times Time.timeScale); 1/30 by default.</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>
        /// The folder the game writes its files to (Application.persistentDataPath); by default the
        /// GAME_DATA environment variable or the current directory.
        /// </summary>
        public static string DataFolder = Environment.GetEnvironmentVariable("GAME_DATA") ?? Directory.GetCurrentDirectory();

        /// <summary>The folder Resources.Load reads from; by default "Resources" beside the program.</summary>
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>What Application.isEditor says; false by default.</summary>
        public static bool IsEditor;

        /// <summary>Whether Debug messages are written to standard output; true by default.</summary>
        public static bool LogToConsole = true;

        /// <summary>Set by Application.Quit; the host stops when it sees it.</summary>
        public static bool QuitRequested;

        /// <summary>The addresses Application.OpenURL was asked to open.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();

        static readonly List<string> s_SceneNames = new List<string>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Type> s_ComponentTypes = new Dictionary<string, Type>();
        static string s_PendingLoad;
        static readonly List<AsyncOperation> s_PendingOperations = new List<AsyncOperation>();

        sealed class PendingDestroy
        {
            public Object target;
            public double time;
        }

        static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();

        /// <summary>
        /// Registers the builder of a scene; the level index is the order of registration.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!s_Scenes.ContainsKey(name))
            {
                s_SceneNames.Add(name);
            }
            s_Scenes[name] = build;
        }

        /// <summary>
        /// Loads a scene now (for the first scene): as Application.LoadLevel, without waiting for
        /// the end of a frame.
        /// </summary>
        public static void LoadScene(string name)
        {
            DoLoad(name);
        }

        /// <summary>
        /// Runs one frame: input, Start, fixed steps (FixedUpdate, WaitForFixedUpdate, physics),
        /// Update, coroutines, Invokes, LateUpdate, OnGUI, WaitForEndOfFrame, destroys, level load.
        /// </summary>
        public static void Frame()
        {
            Input.BeginFrame();
            Time.BeginFrame(FrameStep);
            RunStarts();
            RunFixedSteps();
            RunMessage(Messages.Update);
            Coroutines.RunFrame();
            Invokes.Run();
            RunMessage(Messages.LateUpdate);
            GUI.BeginFrame();
            try
            {
                RunMessage(Messages.OnGUI);
            }
            finally
            {
                GUI.EndFrame();
            }
            Coroutines.RunEndOfFrame();
            RunDestroys();
            if (s_PendingLoad != null)
            {
                string name = s_PendingLoad;
                AsyncOperation[] operations = s_PendingOperations.ToArray();
                s_PendingLoad = null;
                s_PendingOperations.Clear();
                DoLoad(name);
                for (int i = 0; i < operations.Length; i++)
                {
                    operations[i].m_IsDone = true;
                }
            }
            Compact();
        }

        /// <summary>
        /// Runs n frames.
        /// </summary>
        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Destroys every object (those kept by DontDestroyOnLoad too) and clears the scenes,
        /// coroutines, Invokes, time, caches, input and GUI, so that a test can start afresh.
        /// </summary>
        public static void Reset()
        {
            GameObject[] objects = s_Objects.ToArray();
            for (int i = 0; i < objects.Length; i++)
            {
                if (!objects[i].m_Destroyed && objects[i].m_Transform.m_Parent == null)
                {
                    objects[i].DestroyTree();
                }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            Coroutines.s_List.Clear();
            Invokes.s_Entries.Clear();
            s_Destroys.Clear();
            s_Scenes.Clear();
            s_SceneNames.Clear();
            s_PendingLoad = null;
            s_PendingOperations.Clear();
            Resources.Reset();
            Time.Reset();
            Application.Reset();
            QuitRequested = false;
            OpenedURLs.Clear();
            Input.Reset();
            GUI.Reset();
        }

        static void RunStarts()
        {
            for (int i = 0; i < s_Behaviours.Count; i++)
            {
                MonoBehaviour mb = s_Behaviours[i];
                if (mb.m_Started || mb.m_Destroyed || !mb.m_Running)
                {
                    continue;
                }
                mb.m_Started = true;
                Messages.Call(mb, Messages.Start, null);
            }
        }

        static void RunFixedSteps()
        {
            while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time + 1e-7)
            {
                Time.s_FixedTime += Time.s_FixedDeltaTime;
                Time.s_FixedStepCount++;
                Time.s_InFixedStep = true;
                try
                {
                    RunMessage(Messages.FixedUpdate);
                    Coroutines.RunFixedStep();
                    Physics.Simulate(Time.s_FixedDeltaTime);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }
        }

        /// <summary>
        /// Sends a per-frame message to every started, enabled script of an active object.
        /// </summary>
        static void RunMessage(int message)
        {
            int count = s_Behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = s_Behaviours[i];
                if (mb.IsRunning && Messages.Get(mb.GetType(), message) != null)
                {
                    Messages.Call(mb, message, null);
                }
            }
        }

        /// <summary>
        /// Sends a message to every enabled script of an active object (started or not).
        /// </summary>
        internal static void SendToAll(int message, object value)
        {
            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            for (int i = 0; i < behaviours.Length; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (!mb.m_Destroyed && mb.m_Running)
                {
                    Messages.Call(mb, message, value);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            PendingDestroy d = new PendingDestroy();
            d.target = obj;
            d.time = Time.s_Time + t;
            s_Destroys.Add(d);
        }

        static void RunDestroys()
        {
            List<PendingDestroy> due = new List<PendingDestroy>();
            for (int i = 0; i < s_Destroys.Count; i++)
            {
                if (s_Destroys[i].time <= Time.s_Time + 1e-7)
                {
                    due.Add(s_Destroys[i]);
                }
            }
            for (int i = 0; i < due.Count; i++)
            {
                s_Destroys.Remove(due[i]);
                Object.DestroyNow(due[i].target);
            }
        }

        internal static void RequestLoad(string name, AsyncOperation operation)
        {
            if (name == null)
            {
                return;
            }
            s_PendingLoad = name;
            if (operation != null)
            {
                s_PendingOperations.Add(operation);
            }
        }

        internal static string SceneName(int index)
        {
            if (index < 0 || index >= s_SceneNames.Count)
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been registered.");
                return null;
            }
            return s_SceneNames[index];
        }

        /// <summary>
        /// Destroys the scene objects not kept by DontDestroyOnLoad, builds the scene and sends
        /// OnLevelWasLoaded.
        /// </summary>
        static void DoLoad(string name)
        {
            Action build;
            if (name == null || !s_Scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            GameObject[] objects = s_Objects.ToArray();
            for (int i = 0; i < objects.Length; i++)
            {
                GameObject go = objects[i];
                if (!go.m_Destroyed && go.m_InScene && go.m_Transform.m_Parent == null && !IsKept(go))
                {
                    go.DestroyTree();
                }
            }
            Compact();
            int index = s_SceneNames.IndexOf(name);
            Time.s_LevelLoadTime = Time.s_Time;
            Application.s_LoadedLevelName = name;
            Application.s_LoadedLevel = index;
            build();
            SendToAll(Messages.OnLevelWasLoaded, index);
        }

        static bool IsKept(GameObject go)
        {
            if (go.m_DontDestroyOnLoad)
            {
                return true;
            }
            List<Transform> children = go.m_Transform.m_Children;
            for (int i = 0; i < children.Count; i++)
            {
                if (IsKept(children[i].m_GameObject))
                {
                    return true;
                }
            }
            return false;
        }

        static void Compact()
        {
            s_Objects.RemoveAll(delegate (GameObject go) { return go.m_Destroyed; });
            s_Behaviours.RemoveAll(delegate (MonoBehaviour mb) { return mb.m_Destroyed; });
        }

        /// <summary>
        /// The component class with the name (or full name), from every loaded assembly; null if none.
        /// </summary>
        internal static Type FindComponentType(string name)
        {
            Type found;
            if (s_ComponentTypes.TryGetValue(name, out found))
            {
                return found;
            }
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < assemblies.Length && found == null; i++)
            {
                Type[] types;
                try
                {
                    types = assemblies[i].GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                for (int j = 0; j < types.Length; j++)
                {
                    Type t = types[j];
                    if (t != null && (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t))
                    {
                        found = t;
                        break;
                    }
                }
            }
            if (found != null)
            {
                s_ComponentTypes[name] = found;
            }
            return found;
        }
    }
}
