// Stand-in for the Unity engine: Time (simulated: each frame advances by EngineHost.FrameStep).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Game time. It is simulated, not read from the clock: each frame advances it by
    /// EngineHost.FrameStep times timeScale, so a run with the same input gives the same result.
    /// </summary>
    public static class Time
    {
        internal static double s_Time;
        internal static double s_FixedTime;
        internal static double s_Realtime;
        internal static double s_LevelLoadTime;
        internal static float s_DeltaTime;
        internal static float s_FixedDeltaTime = 0.02f;
        internal static float s_TimeScale = 1f;
        internal static int s_FrameCount;
        internal static long s_FixedStepCount;
        internal static bool s_InFixedStep;

        /// <summary>Game time in seconds since the start (the fixed time during FixedUpdate).</summary>
        public static float time
        {
            get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); }
        }

        /// <summary>Seconds the last frame took in game time (fixedDeltaTime during FixedUpdate; 0 while timeScale is 0).</summary>
        public static float deltaTime
        {
            get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; }
        }

        /// <summary>The length of one fixed step in seconds (0.02 by default).</summary>
        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = Math.Max(value, 0.0001f); }
        }

        /// <summary>How fast game time runs (1 normal, 0 paused).</summary>
        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Math.Max(value, 0f); }
        }

        /// <summary>The number of frames run so far.</summary>
        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        /// <summary>Game time in seconds since the last level load.</summary>
        public static float timeSinceLevelLoad
        {
            get { return (float)(s_Time - s_LevelLoadTime); }
        }

        /// <summary>The frame time (the same as deltaTime here, since frames are even).</summary>
        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        /// <summary>
        /// Advances the clocks by one frame.
        /// </summary>
        internal static void BeginFrame(float step)
        {
            s_FrameCount++;
            s_DeltaTime = step * s_TimeScale;
            s_Time += s_DeltaTime;
            s_Realtime += step;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_FixedTime = 0;
            s_Realtime = 0;
            s_LevelLoadTime = 0;
            s_DeltaTime = 0f;
            s_FixedDeltaTime = 0.02f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
            s_FixedStepCount = 0;
            s_InFixedStep = false;
        }
    }
}
