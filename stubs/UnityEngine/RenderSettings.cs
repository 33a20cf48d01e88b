// Stand-in for the Unity engine: RenderSettings, QualitySettings, QualityLevel, Graphics, Gizmos, TextMesh and Font.

namespace UnityEngine
{
    /// <summary>
    /// The scene's fog and ambient light, kept as plain values.
    /// </summary>
    public static class RenderSettings
    {
        /// <summary>Whether there is fog.</summary>
        public static bool fog;
        /// <summary>The colour of the fog.</summary>
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        /// <summary>How thick the fog is.</summary>
        public static float fogDensity = 0.01f;
        /// <summary>The colour of the ambient light.</summary>
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    /// <summary>
    /// The quality levels, from the fastest to the finest.
    /// </summary>
    public enum QualityLevel
    {
        /// <summary>The fastest level.</summary>
        Fastest = 0,
        /// <summary>The fast level.</summary>
        Fast = 1,
        /// <summary>The simple level.</summary>
        Simple = 2,
        /// <summary>The good level.</summary>
        Good = 3,
        /// <summary>The beautiful level.</summary>
        Beautiful = 4,
        /// <summary>The finest level.</summary>
        Fantastic = 5
    }

    /// <summary>
    /// The quality level and the settings that go with it, kept as plain values.
    /// </summary>
    public static class QualitySettings
    {
        /// <summary>The current quality level (Good at the start).</summary>
        public static QualityLevel currentLevel = QualityLevel.Good;
        /// <summary>How far away shadows are drawn.</summary>
        public static float shadowDistance = 100f;

        /// <summary>
        /// Goes one quality level up (not past Fantastic).
        /// </summary>
        public static void IncreaseLevel()
        {
            if (currentLevel < QualityLevel.Fantastic)
            {
                currentLevel++;
            }
        }

        /// <summary>
        /// Goes one quality level down (not below Fastest).
        /// </summary>
        public static void DecreaseLevel()
        {
            if (currentLevel > QualityLevel.Fastest)
            {
                currentLevel--;
            }
        }
    }

    /// <summary>
    /// Drawing without game objects. Nothing is drawn here.
    /// </summary>
    public static class Graphics
    {
        /// <summary>
        /// Draws a mesh for one frame; nothing is drawn here.
        /// </summary>
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer)
        {
        }
    }

    /// <summary>
    /// Editor helpers that draw in the scene view; nothing is drawn here, the colour is kept.
    /// </summary>
    public static class Gizmos
    {
        /// <summary>The colour of the next gizmos.</summary>
        public static Color color = new Color(1f, 1f, 1f, 1f);

        /// <summary>Draws a line (nothing here).</summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        /// <summary>Draws a ray (nothing here).</summary>
        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        /// <summary>Draws a filled box (nothing here).</summary>
        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        /// <summary>Draws the edges of a box (nothing here).</summary>
        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        /// <summary>Draws a filled sphere (nothing here).</summary>
        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        /// <summary>Draws the outline of a sphere (nothing here).</summary>
        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        /// <summary>Draws an icon (nothing here).</summary>
        public static void DrawIcon(Vector3 center, string name)
        {
        }
    }

    /// <summary>
    /// A font asset. Kept as a placeholder.
    /// </summary>
    public class Font : Object
    {
        /// <summary>Creates a placeholder font.</summary>
        internal Font()
        {
        }
    }

    /// <summary>
    /// Text drawn in the world. Nothing is drawn; it keeps its text.
    /// </summary>
    public class TextMesh : Component
    {
        /// <summary>The text shown.</summary>
        public string text = "";
    }
}
