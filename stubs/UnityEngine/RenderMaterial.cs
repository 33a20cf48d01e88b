// Stand-in for the Unity engine: Material and Shader, which keep the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A shader. Nothing is drawn; Find gives a placeholder named after the shader asked for, and
    /// the global values are kept.
    /// </summary>
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        internal static readonly Dictionary<string, Color> s_GlobalColors = new Dictionary<string, Color>();
        internal static readonly Dictionary<string, Texture> s_GlobalTextures = new Dictionary<string, Texture>();

        /// <summary>Creates a placeholder shader.</summary>
        internal Shader()
        {
        }

        /// <summary>
        /// The shader of that name: one placeholder a name, the same each time.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_Shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                s_Shaders[name] = shader;
            }
            return shader;
        }

        /// <summary>
        /// Sets a colour property of every shader (kept).
        /// </summary>
        public static void SetGlobalColor(string propertyName, Color color)
        {
            s_GlobalColors[propertyName] = color;
        }

        /// <summary>
        /// Sets a texture property of every shader (kept).
        /// </summary>
        public static void SetGlobalTexture(string propertyName, Texture tex)
        {
            s_GlobalTextures[propertyName] = tex;
        }
    }

    /// <summary>
    /// A material: a shader and its property values, kept by name.
    /// </summary>
    public class Material : Object
    {
        internal Shader m_Shader;
        internal Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        internal Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        internal Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        internal Dictionary<string, Vector2> m_TextureScales = new Dictionary<string, Vector2>();

        /// <summary>The renderer whose own copy this is (made by Renderer.material).</summary>
        internal Renderer m_Owner;

        /// <summary>Creates a placeholder material.</summary>
        internal Material()
        {
        }

        /// <summary>
        /// Creates a copy of a material: its shader and all its values.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_TextureScales = new Dictionary<string, Vector2>(source.m_TextureScales);
        }

        /// <summary>The shader of the material.</summary>
        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        /// <summary>The main colour ("_Color"); white until set.</summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>The main texture ("_MainTex").</summary>
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        /// <summary>The tiling of the main texture; (1, 1) until set.</summary>
        public Vector2 mainTextureScale
        {
            get
            {
                Vector2 scale;
                return m_TextureScales.TryGetValue("_MainTex", out scale) ? scale : new Vector2(1f, 1f);
            }
            set { m_TextureScales["_MainTex"] = value; }
        }

        /// <summary>Sets a colour property.</summary>
        public void SetColor(string propertyName, Color color)
        {
            m_Colors[propertyName] = color;
        }

        /// <summary>A colour property; white until set.</summary>
        public Color GetColor(string propertyName)
        {
            Color color;
            return m_Colors.TryGetValue(propertyName, out color) ? color : new Color(1f, 1f, 1f, 1f);
        }

        /// <summary>Sets a number property.</summary>
        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }

        /// <summary>Sets a texture property.</summary>
        public void SetTexture(string propertyName, Texture texture)
        {
            m_Textures[propertyName] = texture;
        }

        /// <summary>A texture property; null until set.</summary>
        internal Texture GetTexture(string propertyName)
        {
            Texture texture;
            return m_Textures.TryGetValue(propertyName, out texture) ? texture : null;
        }
    }
}
