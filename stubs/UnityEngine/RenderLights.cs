// Stand-in for the Unity engine: Light, Projector, Flare and the light enums.

namespace UnityEngine
{
    /// <summary>
    /// The kind of a light.
    /// </summary>
    public enum LightType
    {
        /// <summary>A cone of light.</summary>
        Spot = 0,
        /// <summary>Parallel light, like the sun.</summary>
        Directional = 1,
        /// <summary>Light in every direction from a point.</summary>
        Point = 2
    }

    /// <summary>
    /// The shadows a light casts.
    /// </summary>
    public enum LightShadows
    {
        /// <summary>No shadows.</summary>
        None = 0,
        /// <summary>Hard-edged shadows.</summary>
        Hard = 1,
        /// <summary>Soft shadows.</summary>
        Soft = 2
    }

    /// <summary>
    /// How a light is drawn.
    /// </summary>
    public enum LightRenderMode
    {
        /// <summary>Chosen by the engine.</summary>
        Auto = 0,
        /// <summary>Always per pixel.</summary>
        ForcePixel = 1,
        /// <summary>Always per vertex.</summary>
        ForceVertex = 2
    }

    /// <summary>
    /// A lens flare asset. Kept as a placeholder.
    /// </summary>
    public class Flare : Object
    {
        /// <summary>Creates a placeholder flare.</summary>
        internal Flare()
        {
        }
    }

    /// <summary>
    /// A light. Nothing is lit; the light keeps its settings.
    /// </summary>
    public class Light : Behaviour
    {
        /// <summary>The kind of light.</summary>
        public LightType type = LightType.Point;
        /// <summary>The colour of the light.</summary>
        public Color color = new Color(1f, 1f, 1f, 1f);
        /// <summary>The brightness of the light.</summary>
        public float intensity = 1f;
        /// <summary>The shadows the light casts.</summary>
        public LightShadows shadows = LightShadows.None;
        /// <summary>How dark the shadows are (0 to 1).</summary>
        public float shadowStrength = 1f;
        /// <summary>The constant bias of the shadows.</summary>
        public float shadowConstantBias;
        /// <summary>The bias of the shadows relative to the object size.</summary>
        public float shadowObjectSizeBias;
        /// <summary>How the light is drawn.</summary>
        public LightRenderMode renderMode = LightRenderMode.Auto;
        /// <summary>The layers the light lights (a bit a layer).</summary>
        public int cullingMask = -1;
        /// <summary>The texture the light shines through.</summary>
        public Texture cookie;
        /// <summary>The flare of the light.</summary>
        public Flare flare;
    }

    /// <summary>
    /// Projects a material onto what lies in front of it (blob shadows). Nothing is drawn; it
    /// keeps its settings.
    /// </summary>
    public class Projector : Behaviour
    {
        /// <summary>The layers the projection leaves out (a bit a layer).</summary>
        public int ignoreLayers;
        /// <summary>The material that is projected.</summary>
        public Material material;
    }
}
