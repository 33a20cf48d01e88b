// Stand-in for the Unity engine: GUIContent (the text, image and tooltip of a control).
using System;

namespace UnityEngine
{
    /// <summary>
    /// What a control shows: a text, an image and a tooltip.
    /// </summary>
    [Serializable]
    public class GUIContent
    {
        /// <summary>An empty content.</summary>
        public static GUIContent none = new GUIContent("");

        /// <summary>The text.</summary>
        public string text = "";
        /// <summary>The image, or null.</summary>
        public Texture image;
        /// <summary>The tooltip.</summary>
        public string tooltip = "";

        /// <summary>
        /// An empty content.
        /// </summary>
        public GUIContent()
        {
        }

        /// <summary>
        /// A text.
        /// </summary>
        public GUIContent(string text)
            : this(text, null, "")
        {
        }

        /// <summary>
        /// An image.
        /// </summary>
        public GUIContent(Texture image)
            : this("", image, "")
        {
        }

        /// <summary>
        /// A text with an image.
        /// </summary>
        public GUIContent(string text, Texture image)
            : this(text, image, "")
        {
        }

        /// <summary>
        /// A text with a tooltip.
        /// </summary>
        public GUIContent(string text, string tooltip)
            : this(text, null, tooltip)
        {
        }

        /// <summary>
        /// An image with a tooltip.
        /// </summary>
        public GUIContent(Texture image, string tooltip)
            : this("", image, tooltip)
        {
        }

        /// <summary>
        /// A text with an image and a tooltip.
        /// </summary>
        public GUIContent(string text, Texture image, string tooltip)
        {
            this.text = text;
            this.image = image;
            this.tooltip = tooltip;
        }
    }
}
