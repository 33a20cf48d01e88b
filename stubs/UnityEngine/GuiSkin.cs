// Stand-in for the Unity engine: GUISkin (the set of styles the GUI draws with).
using System;

namespace UnityEngine
{
    /// <summary>
    /// A set of styles: one for each kind of control plus custom ones found by name.
    /// </summary>
    [Serializable]
    public class GUISkin : ScriptableObject
    {
        /// <summary>The default font.</summary>
        public Font font;
        /// <summary>Style of boxes.</summary>
        public GUIStyle box = Named("box");
        /// <summary>Style of buttons.</summary>
        public GUIStyle button = Named("button");
        /// <summary>Style of toggles.</summary>
        public GUIStyle toggle = Named("toggle");
        /// <summary>Style of labels.</summary>
        public GUIStyle label = Named("label");
        /// <summary>Style of one-line text fields.</summary>
        public GUIStyle textField = Named("textfield");
        /// <summary>Style of windows.</summary>
        public GUIStyle window = Named("window");
        /// <summary>Style of horizontal sliders.</summary>
        public GUIStyle horizontalSlider = Named("horizontalslider");
        /// <summary>Style of the thumbs of horizontal sliders.</summary>
        public GUIStyle horizontalSliderThumb = Named("horizontalsliderthumb");
        /// <summary>Style of horizontal scroll bars.</summary>
        public GUIStyle horizontalScrollbar = Named("horizontalscrollbar");
        /// <summary>Style of vertical scroll bars.</summary>
        public GUIStyle verticalScrollbar = Named("verticalscrollbar");
        /// <summary>Style of the background of scroll views.</summary>
        public GUIStyle scrollView = Named("scrollview");
        /// <summary>More styles, found by name with GetStyle and FindStyle.</summary>
        public GUIStyle[] customStyles = new GUIStyle[0];

        static GUIStyle Named(string name)
        {
            GUIStyle style = new GUIStyle();
            style.name = name;
            return style;
        }

        /// <summary>
        /// The style of that name (a control style such as "button", or a custom one), or null.
        /// </summary>
        public GUIStyle FindStyle(string styleName)
        {
            if (styleName == null)
            {
                return null;
            }
            GUIStyle[] builtIn = new GUIStyle[] { box, button, toggle, label, textField, window, horizontalSlider,
                horizontalSliderThumb, horizontalScrollbar, verticalScrollbar, scrollView };
            string[] names = new string[] { "box", "button", "toggle", "label", "textfield", "window", "horizontalslider",
                "horizontalsliderthumb", "horizontalscrollbar", "verticalscrollbar", "scrollview" };
            for (int i = 0; i < names.Length; i++)
            {
                if (string.Equals(names[i], styleName, StringComparison.OrdinalIgnoreCase) && builtIn[i] != null)
                {
                    return builtIn[i];
                }
            }
            if (customStyles != null)
            {
                for (int i = 0; i < customStyles.Length; i++)
                {
                    if (customStyles[i] != null && string.Equals(customStyles[i].name, styleName, StringComparison.OrdinalIgnoreCase))
                    {
                        return customStyles[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The style of that name; a warning and GUIStyle.none if there is none.
        /// </summary>
        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle style = FindStyle(styleName);
            if (style == null)
            {
                Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
                return GUIStyle.none;
            }
            return style;
        }
    }
}
