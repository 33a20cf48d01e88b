// Stand-in for the Unity engine: GUILayoutOption and GUILayoutUtility (a plain one-pass layout that gives each control an estimated rectangle).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A layout rule for one control or group (fixed or limited size, stretching).
    /// </summary>
    public sealed class GUILayoutOption
    {
        /// <summary>
        /// The kinds of rule.
        /// </summary>
        public enum Type
        {
            /// <summary>Fixed width.</summary>
            fixedWidth = 0,
            /// <summary>Fixed height.</summary>
            fixedHeight = 1,
            /// <summary>Smallest width.</summary>
            minWidth = 2,
            /// <summary>Largest width.</summary>
            maxWidth = 3,
            /// <summary>Smallest height.</summary>
            minHeight = 4,
            /// <summary>Largest height.</summary>
            maxHeight = 5,
            /// <summary>Stretch to the width of the group (value 1) or not (0).</summary>
            stretchWidth = 6,
            /// <summary>Stretch to the height of the group (value 1) or not (0).</summary>
            stretchHeight = 7
        }

        /// <summary>The kind of rule.</summary>
        public Type type;
        /// <summary>The value: a float for sizes, an int (1 or 0) for stretching.</summary>
        public object value;

        /// <summary>
        /// A rule of the given kind and value.
        /// </summary>
        public GUILayoutOption(Type type, object value)
        {
            this.type = type;
            this.value = value;
        }
    }

    /// <summary>
    /// Rectangles of the automatic layout. The layout is one pass: each control or group is placed
    /// after the previous one in its group, with its estimated size.
    /// </summary>
    public static class GUILayoutUtility
    {
        /// <summary>
        /// A group of the layout: an area (own coordinates), a vertical or horizontal group or a scroll view.
        /// </summary>
        sealed class Group
        {
            public bool horizontal;
            public bool area;
            public float x;
            public float y;
            public float width;
            public float cursor;
            public float across;
            public RectOffset padding;
            public GUIStyle style;
            public GUILayoutOption[] options;
        }

        static readonly List<Group> s_Groups = new List<Group>();
        static Rect s_LastRect;

        /// <summary>
        /// The rectangle of the last control placed by the layout.
        /// </summary>
        public static Rect GetLastRect()
        {
            return s_LastRect;
        }

        /// <summary>
        /// Reserves a rectangle of the given size in the layout.
        /// </summary>
        public static Rect GetRect(float width, float height, GUIStyle style, params GUILayoutOption[] options)
        {
            Vector2 size = new Vector2(width, height);
            if (style != null && style.fixedWidth > 0f)
            {
                size.x = style.fixedWidth;
            }
            if (style != null && style.fixedHeight > 0f)
            {
                size.y = style.fixedHeight;
            }
            return Place(Apply(size, style, options));
        }

        /// <summary>
        /// Places a control showing the content in the style.
        /// </summary>
        internal static Rect DoControl(GUIContent content, GUIStyle style, GUILayoutOption[] options)
        {
            GUIStyle s = style ?? GUIStyle.none;
            return Place(Apply(s.CalcSize(content), s, options));
        }

        /// <summary>
        /// Moves the current group's cursor on by the given pixels.
        /// </summary>
        internal static void Space(float pixels)
        {
            Group g = Current;
            g.cursor += pixels;
        }

        /// <summary>
        /// Starts a vertical or horizontal group (or a scroll view) at the next place of the current group.
        /// </summary>
        internal static void BeginGroup(bool horizontal, GUIStyle style, GUILayoutOption[] options)
        {
            Group parent = Current;
            Group g = new Group();
            g.horizontal = horizontal;
            g.style = style;
            g.options = options;
            g.padding = style != null ? style.padding : new RectOffset();
            g.x = parent.x + (parent.horizontal ? parent.cursor : 0f) + g.padding.left;
            g.y = parent.y + (parent.horizontal ? 0f : parent.cursor) + g.padding.top;
            g.width = parent.horizontal ? 0f : Mathf.Max(0f, parent.width - g.padding.horizontal);
            s_Groups.Add(g);
        }

        /// <summary>
        /// Ends the group begun last and places it in its parent with the size its content took.
        /// </summary>
        internal static void EndGroup()
        {
            if (s_Groups.Count < 2 || Current.area)
            {
                return;
            }
            Group g = Current;
            s_Groups.RemoveAt(s_Groups.Count - 1);
            float width = (g.horizontal ? g.cursor : g.across) + g.padding.horizontal;
            float height = (g.horizontal ? g.across : g.cursor) + g.padding.vertical;
            Place(Apply(new Vector2(width, height), g.style, g.options));
        }

        /// <summary>
        /// Starts an area: a vertical group with its own coordinates, inside the given rectangle.
        /// </summary>
        internal static void BeginArea(Rect rect, GUIStyle style)
        {
            Group g = new Group();
            g.area = true;
            g.padding = style != null ? style.padding : new RectOffset();
            g.x = g.padding.left;
            g.y = g.padding.top;
            g.width = Mathf.Max(0f, rect.width - g.padding.horizontal);
            s_Groups.Add(g);
        }

        /// <summary>
        /// Ends the area begun last (and any group left open inside it).
        /// </summary>
        internal static void EndArea()
        {
            while (s_Groups.Count > 1)
            {
                bool area = Current.area;
                s_Groups.RemoveAt(s_Groups.Count - 1);
                if (area)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Starts the layout of a frame: one area the size of the screen.
        /// </summary>
        internal static void Reset()
        {
            s_Groups.Clear();
            s_LastRect = new Rect(0f, 0f, 0f, 0f);
            BeginArea(new Rect(0f, 0f, Screen.width, Screen.height), null);
        }

        static Group Current
        {
            get
            {
                if (s_Groups.Count == 0)
                {
                    Reset();
                }
                return s_Groups[s_Groups.Count - 1];
            }
        }

        static Vector2 Apply(Vector2 size, GUIStyle style, GUILayoutOption[] options)
        {
            bool stretch = style != null && style.stretchWidth && (style.fixedWidth <= 0f);
            bool fixedWidth = false;
            if (options != null)
            {
                for (int i = 0; i < options.Length; i++)
                {
                    GUILayoutOption o = options[i];
                    if (o == null)
                    {
                        continue;
                    }
                    switch (o.type)
                    {
                        case GUILayoutOption.Type.fixedWidth:
                            size.x = Convert.ToSingle(o.value);
                            fixedWidth = true;
                            break;
                        case GUILayoutOption.Type.fixedHeight:
                            size.y = Convert.ToSingle(o.value);
                            break;
                        case GUILayoutOption.Type.minWidth:
                            size.x = Mathf.Max(size.x, Convert.ToSingle(o.value));
                            break;
                        case GUILayoutOption.Type.maxWidth:
                            size.x = Mathf.Min(size.x, Convert.ToSingle(o.value));
                            break;
                        case GUILayoutOption.Type.minHeight:
                            size.y = Mathf.Max(size.y, Convert.ToSingle(o.value));
                            break;
                        case GUILayoutOption.Type.maxHeight:
                            size.y = Mathf.Min(size.y, Convert.ToSingle(o.value));
                            break;
                        case GUILayoutOption.Type.stretchWidth:
                            stretch = Convert.ToInt32(o.value) != 0;
                            break;
                    }
                }
            }
            Group g = Current;
            if (stretch && !fixedWidth && !g.horizontal && g.width > size.x)
            {
                size.x = g.width;
            }
            return size;
        }

        static Rect Place(Vector2 size)
        {
            Group g = Current;
            Rect rect = g.horizontal ? new Rect(g.x + g.cursor, g.y, size.x, size.y) : new Rect(g.x, g.y + g.cursor, size.x, size.y);
            g.cursor += g.horizontal ? size.x : size.y;
            g.across = Mathf.Max(g.across, g.horizontal ? size.y : size.x);
            s_LastRect = rect;
            return rect;
        }
    }
}
