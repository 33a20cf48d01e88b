// Stand-in for the Unity engine: GUIStyle, GUIStyleState and RectOffset (how controls look; sizes are plain estimates).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Offsets of the four edges of a rectangle (padding, margin, border).
    /// </summary>
    [Serializable]
    public class RectOffset
    {
        /// <summary>Left edge.</summary>
        public int left;
        /// <summary>Right edge.</summary>
        public int right;
        /// <summary>Top edge.</summary>
        public int top;
        /// <summary>Bottom edge.</summary>
        public int bottom;

        /// <summary>
        /// All edges 0.
        /// </summary>
        public RectOffset()
        {
        }

        /// <summary>
        /// The given edges.
        /// </summary>
        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        /// <summary>left + right.</summary>
        public int horizontal
        {
            get { return left + right; }
        }

        /// <summary>top + bottom.</summary>
        public int vertical
        {
            get { return top + bottom; }
        }

        internal RectOffset Copy()
        {
            return new RectOffset(left, right, top, bottom);
        }
    }

    /// <summary>
    /// How a style looks in one state (normal, hover, active, ...).
    /// </summary>
    [Serializable]
    public class GUIStyleState
    {
        /// <summary>The background image, or null.</summary>
        public Texture2D background;
        /// <summary>The text colour.</summary>
        public Color textColor = Color.black;

        internal GUIStyleState Copy()
        {
            GUIStyleState copy = new GUIStyleState();
            copy.background = background;
            copy.textColor = textColor;
            return copy;
        }
    }

    /// <summary>
    /// The look of a control: backgrounds and text colours per state, font, spacing and size rules.
    /// </summary>
    [Serializable]
    public class GUIStyle
    {
        /// <summary>The empty style.</summary>
        public static GUIStyle none = new GUIStyle();

        /// <summary>The name the style is found by.</summary>
        public string name = "";
        /// <summary>Look when nothing happens to the control.</summary>
        public GUIStyleState normal = new GUIStyleState();
        /// <summary>Look while the mouse is over the control.</summary>
        public GUIStyleState hover = new GUIStyleState();
        /// <summary>Look while the control is pressed.</summary>
        public GUIStyleState active = new GUIStyleState();
        /// <summary>Look while the control has the keyboard focus.</summary>
        public GUIStyleState focused = new GUIStyleState();
        /// <summary>Look of a control that is on (toggle, grid cell), nothing else happening.</summary>
        public GUIStyleState onNormal = new GUIStyleState();
        /// <summary>Look of an on control under the mouse.</summary>
        public GUIStyleState onHover = new GUIStyleState();
        /// <summary>Look of an on control while pressed.</summary>
        public GUIStyleState onActive = new GUIStyleState();
        /// <summary>Look of an on control with the keyboard focus.</summary>
        public GUIStyleState onFocused = new GUIStyleState();
        /// <summary>Edges of the background image that are not stretched.</summary>
        public RectOffset border = new RectOffset();
        /// <summary>Space around the control in a layout.</summary>
        public RectOffset margin = new RectOffset();
        /// <summary>Space between the edge of the control and its content.</summary>
        public RectOffset padding = new RectOffset();
        /// <summary>Extra space the background may draw outside the control.</summary>
        public RectOffset overflow = new RectOffset();
        /// <summary>The font, or null for the skin's font.</summary>
        public Font font;
        /// <summary>The font size, 0 for the font's own.</summary>
        public int fontSize;
        /// <summary>The font style.</summary>
        public FontStyle fontStyle;
        /// <summary>Where the content sits.</summary>
        public TextAnchor alignment;
        /// <summary>Does long text wrap onto more lines?</summary>
        public bool wordWrap;
        /// <summary>Does rich text markup apply?</summary>
        public bool richText;
        /// <summary>What happens to text larger than the control.</summary>
        public TextClipping clipping;
        /// <summary>How image and text are placed.</summary>
        public ImagePosition imagePosition;
        /// <summary>Offset of the content.</summary>
        public Vector2 contentOffset;
        /// <summary>Fixed width, 0 for none.</summary>
        public float fixedWidth;
        /// <summary>Fixed height, 0 for none.</summary>
        public float fixedHeight;
        /// <summary>Does the control stretch to the width of its layout group?</summary>
        public bool stretchWidth = true;
        /// <summary>Does the control stretch to the height of its layout group?</summary>
        public bool stretchHeight;

        /// <summary>
        /// An empty style.
        /// </summary>
        public GUIStyle()
        {
        }

        /// <summary>
        /// A copy of another style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            normal = other.normal.Copy();
            hover = other.hover.Copy();
            active = other.active.Copy();
            focused = other.focused.Copy();
            onNormal = other.onNormal.Copy();
            onHover = other.onHover.Copy();
            onActive = other.onActive.Copy();
            onFocused = other.onFocused.Copy();
            border = other.border.Copy();
            margin = other.margin.Copy();
            padding = other.padding.Copy();
            overflow = other.overflow.Copy();
            font = other.font;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
            clipping = other.clipping;
            imagePosition = other.imagePosition;
            contentOffset = other.contentOffset;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
            stretchHeight = other.stretchHeight;
        }

        /// <summary>Height of one line of text (an estimate from fontSize).</summary>
        internal float LineHeight
        {
            get { return fontSize > 0 ? Mathf.Round(fontSize * 1.25f) : 16f; }
        }

        float CharWidth
        {
            get { return fontSize > 0 ? fontSize * 0.55f : 7f; }
        }

        /// <summary>
        /// The size the content needs with this style, without wrapping (an estimate).
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            float width = 0f;
            float height = 0f;
            if (content != null && !string.IsNullOrEmpty(content.text) && imagePosition != ImagePosition.ImageOnly)
            {
                string[] lines = content.text.Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    width = Mathf.Max(width, lines[i].Length * CharWidth);
                }
                height = lines.Length * LineHeight;
            }
            if (content != null && content.image != null && imagePosition != ImagePosition.TextOnly)
            {
                if (imagePosition == ImagePosition.ImageAbove)
                {
                    width = Mathf.Max(width, 32f);
                    height += 32f;
                }
                else
                {
                    width += 32f;
                    height = Mathf.Max(height, 32f);
                }
            }
            Vector2 size = new Vector2(width + padding.horizontal, height + padding.vertical);
            if (fixedWidth > 0f)
            {
                size.x = fixedWidth;
            }
            if (fixedHeight > 0f)
            {
                size.y = fixedHeight;
            }
            return size;
        }

    }
}
