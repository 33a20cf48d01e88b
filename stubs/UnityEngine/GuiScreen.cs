// Stand-in for the Unity engine: Screen and Resolution (a screen of settable size, no display).
namespace UnityEngine
{
    /// <summary>
    /// A screen mode.
    /// </summary>
    public struct Resolution
    {
        /// <summary>Width in pixels.</summary>
        public int width;
        /// <summary>Height in pixels.</summary>
        public int height;
        /// <summary>Refresh rate in Hz.</summary>
        public int refreshRate;

        /// <summary>
        /// Creates a screen mode.
        /// </summary>
        internal Resolution(int width, int height, int refreshRate)
        {
            this.width = width;
            this.height = height;
            this.refreshRate = refreshRate;
        }
    }

    /// <summary>
    /// The screen: its size (1280x720 at start), the modes on offer and the cursor. Nothing is shown.
    /// </summary>
    public static class Screen
    {
        const int DefaultWidth = 1280;
        const int DefaultHeight = 720;
        const int RefreshRate = 60;

        static int s_Width = DefaultWidth;
        static int s_Height = DefaultHeight;
        static bool s_FullScreen;
        static bool s_ShowCursor = true;

        /// <summary>Width of the screen in pixels.</summary>
        public static int width
        {
            get { return s_Width; }
        }

        /// <summary>Height of the screen in pixels.</summary>
        public static int height
        {
            get { return s_Height; }
        }

        /// <summary>Is the game running full screen?</summary>
        public static bool fullScreen
        {
            get { return s_FullScreen; }
            set { s_FullScreen = value; }
        }

        /// <summary>Is the mouse cursor shown?</summary>
        public static bool showCursor
        {
            get { return s_ShowCursor; }
            set { s_ShowCursor = value; }
        }

        /// <summary>The current screen mode.</summary>
        public static Resolution currentResolution
        {
            get { return new Resolution(s_Width, s_Height, RefreshRate); }
        }

        /// <summary>The full-screen modes on offer, smallest first.</summary>
        public static Resolution[] resolutions
        {
            get
            {
                return new Resolution[]
                {
                    new Resolution(800, 600, RefreshRate),
                    new Resolution(1024, 768, RefreshRate),
                    new Resolution(1280, 720, RefreshRate),
                    new Resolution(1280, 1024, RefreshRate),
                    new Resolution(1920, 1080, RefreshRate)
                };
            }
        }

        /// <summary>
        /// Switches the screen size and full-screen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            s_FullScreen = fullscreen;
        }

        /// <summary>
        /// Back to 1280x720, windowed, cursor shown.
        /// </summary>
        internal static void Reset()
        {
            s_Width = DefaultWidth;
            s_Height = DefaultHeight;
            s_FullScreen = false;
            s_ShowCursor = true;
        }
    }
}
