// Stand-in for the Unity engine: GUI (immediate-mode controls that record what they show as text lines and take the host's clicks, typing and slider values).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// The immediate-mode GUI. Nothing is drawn: every control adds a line "kind: text" to the
    /// frame's screen (see EngineHost.Screen), and the clicks, typing and slider values the host
    /// queued come back as the controls' results.
    /// </summary>
    public static class GUI
    {
        /// <summary>
        /// The function that draws the contents of a window.
        /// </summary>
        public delegate void WindowFunction(int id);

        static readonly List<string> s_Lines = new List<string>();
        static readonly List<string> s_Screen = new List<string>();
        static readonly Queue<string> s_Clicks = new Queue<string>();
        static readonly Queue<string> s_Typing = new Queue<string>();
        static readonly List<KeyValuePair<string, float>> s_Slides = new List<KeyValuePair<string, float>>();
        static readonly List<KeyValuePair<string, float>> s_FrameSlides = new List<KeyValuePair<string, float>>();
        static string s_Click;
        static int s_ClickSkip;
        static string s_Type;
        static string s_LastLabel = "";
        static int s_SliderCount;
        static GUISkin s_Skin;
        static GUISkin s_DefaultSkin;
        static string s_NextControlName;
        static string s_FocusedControl = "";

        /// <summary>Do controls react to input? Controls drawn while false are recorded as "(disabled)".</summary>
        public static bool enabled = true;
        /// <summary>Did any control change its value (click, toggle, typing, slider) in this frame?</summary>
        public static bool changed;
        /// <summary>Tint of the GUI.</summary>
        public static Color color = Color.white;
        /// <summary>Drawing order of the calling script's GUI (lower is in front).</summary>
        public static int depth;
        /// <summary>The tooltip of the control under the mouse ("" here: there is no hovering).</summary>
        public static string tooltip = "";

        /// <summary>The skin the controls use; the default skin when none is set.</summary>
        public static GUISkin skin
        {
            get
            {
                if (s_Skin != null)
                {
                    return s_Skin;
                }
                if (s_DefaultSkin == null)
                {
                    s_DefaultSkin = new GUISkin();
                    s_DefaultSkin.name = "GameSkin";
                }
                return s_DefaultSkin;
            }
            set { s_Skin = value; }
        }

        /// <summary>
        /// A text label.
        /// </summary>
        public static void Label(Rect position, string text)
        {
            Label(position, new GUIContent(text), skin.label);
        }

        /// <summary>
        /// An image label.
        /// </summary>
        public static void Label(Rect position, Texture image)
        {
            Label(position, new GUIContent(image), skin.label);
        }

        /// <summary>
        /// A label.
        /// </summary>
        public static void Label(Rect position, GUIContent content)
        {
            Label(position, content, skin.label);
        }

        /// <summary>
        /// A text label in a style.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
            Label(position, new GUIContent(text), style);
        }

        /// <summary>
        /// An image label in a style.
        /// </summary>
        public static void Label(Rect position, Texture image, GUIStyle style)
        {
            Label(position, new GUIContent(image), style);
        }

        /// <summary>
        /// A label in a style.
        /// </summary>
        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            DoLabel(content);
        }

        /// <summary>
        /// A text box.
        /// </summary>
        public static void Box(Rect position, string text)
        {
            Box(position, new GUIContent(text), skin.box);
        }

        /// <summary>
        /// An image box.
        /// </summary>
        public static void Box(Rect position, Texture image)
        {
            Box(position, new GUIContent(image), skin.box);
        }

        /// <summary>
        /// A box.
        /// </summary>
        public static void Box(Rect position, GUIContent content)
        {
            Box(position, content, skin.box);
        }

        /// <summary>
        /// A text box in a style.
        /// </summary>
        public static void Box(Rect position, string text, GUIStyle style)
        {
            Box(position, new GUIContent(text), style);
        }

        /// <summary>
        /// An image box in a style.
        /// </summary>
        public static void Box(Rect position, Texture image, GUIStyle style)
        {
            Box(position, new GUIContent(image), style);
        }

        /// <summary>
        /// A box in a style.
        /// </summary>
        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
            DoBox(content);
        }

        /// <summary>
        /// A text button; true in the frame it is clicked.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            return Button(position, new GUIContent(text), skin.button);
        }

        /// <summary>
        /// An image button; true in the frame it is clicked.
        /// </summary>
        public static bool Button(Rect position, Texture image)
        {
            return Button(position, new GUIContent(image), skin.button);
        }

        /// <summary>
        /// A button; true in the frame it is clicked.
        /// </summary>
        public static bool Button(Rect position, GUIContent content)
        {
            return Button(position, content, skin.button);
        }

        /// <summary>
        /// A text button in a style; true in the frame it is clicked.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Button(position, new GUIContent(text), style);
        }

        /// <summary>
        /// An image button in a style; true in the frame it is clicked.
        /// </summary>
        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            return Button(position, new GUIContent(image), style);
        }

        /// <summary>
        /// A button in a style; true in the frame it is clicked.
        /// </summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return DoButton(content);
        }

        /// <summary>
        /// Draws a texture stretched over the rectangle; a picture over the whole screen is recorded.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image)
        {
            DrawTexture(position, image, ScaleMode.StretchToFill, true);
        }

        /// <summary>
        /// Draws a texture fitted into the rectangle; a picture over the whole screen is recorded.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            DrawTexture(position, image, scaleMode, true);
        }

        /// <summary>
        /// Draws a texture fitted into the rectangle, blended or not; a picture over the whole
        /// screen (a splash, nag or loading screen) is recorded as "picture: name".
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            if (image != null && position.width >= Screen.width && position.height >= Screen.height)
            {
                Record("picture", image.name);
            }
        }

        /// <summary>
        /// A window: records its title, runs its function at once with the id and returns the rectangle.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            return Window(id, clientRect, func, new GUIContent(text), skin.window);
        }

        /// <summary>
        /// A window with an image title.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image)
        {
            return Window(id, clientRect, func, new GUIContent(image), skin.window);
        }

        /// <summary>
        /// A window.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content)
        {
            return Window(id, clientRect, func, content, skin.window);
        }

        /// <summary>
        /// A window in a style.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            return Window(id, clientRect, func, new GUIContent(text), style);
        }

        /// <summary>
        /// A window with an image title in a style.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image, GUIStyle style)
        {
            return Window(id, clientRect, func, new GUIContent(image), style);
        }

        /// <summary>
        /// A window in a style: records "window: title" (when it has one), runs func(id) at once inside
        /// the window's area and returns the rectangle.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style)
        {
            string shown = Shown(content);
            if (shown.Length > 0)
            {
                Record("window", shown);
            }
            GUILayoutUtility.BeginArea(clientRect, style);
            try
            {
                if (func != null)
                {
                    func(id);
                }
            }
            finally
            {
                GUILayoutUtility.EndArea();
            }
            return clientRect;
        }

        /// <summary>
        /// Starts a group: the controls inside use its coordinates.
        /// </summary>
        public static void BeginGroup(Rect position)
        {
            GUILayoutUtility.BeginArea(position, null);
        }

        /// <summary>
        /// Ends the group begun last.
        /// </summary>
        public static void EndGroup()
        {
            GUILayoutUtility.EndArea();
        }

        /// <summary>
        /// Names the next control drawn.
        /// </summary>
        public static void SetNextControlName(string name)
        {
            s_NextControlName = name;
        }

        /// <summary>
        /// Gives the keyboard focus to the control of that name.
        /// </summary>
        public static void FocusControl(string name)
        {
            s_FocusedControl = name ?? "";
        }

        /// <summary>
        /// The text a control shows on the screen: its text on one line, or its image's name when it
        /// has no text.
        /// </summary>
        internal static string Shown(GUIContent content)
        {
            if (content == null)
            {
                return "";
            }
            string text = Clean(content.text);
            if (text.Length == 0 && content.image != null)
            {
                return Clean(content.image.name);
            }
            return text;
        }

        static string Clean(string text)
        {
            if (text == null)
            {
                return "";
            }
            return text.Replace("\r", "").Replace("\n", " ").Trim();
        }

        /// <summary>
        /// Adds the line "kind: text" to the frame's screen, with " (disabled)" while GUI.enabled is false.
        /// </summary>
        static void Record(string kind, string text)
        {
            s_Lines.Add(kind + ": " + text + (enabled ? "" : " (disabled)"));
            s_NextControlName = null;
        }

        /// <summary>
        /// True (and the click used up) when this frame's click is on this text and the GUI is enabled.
        /// </summary>
        static bool TakeClick(string shown)
        {
            if (!enabled || s_Click == null || s_Click != shown)
            {
                return false;
            }
            // "TEXT#N" clicks the N-th control drawn with that text, "#N" the N-th with empty text.
            if (s_ClickSkip > 0)
            {
                s_ClickSkip--;
                return false;
            }
            s_Click = null;
            changed = true;
            return true;
        }

        internal static void DoLabel(GUIContent content)
        {
            string shown = Shown(content);
            if (shown.Length > 0)
            {
                Record("label", shown);
            }
            s_LastLabel = shown;
        }

        internal static void DoBox(GUIContent content)
        {
            string shown = Shown(content);
            if (shown.Length > 0)
            {
                Record("box", shown);
            }
        }

        internal static bool DoButton(GUIContent content)
        {
            string shown = Shown(content);
            Record("button", shown);
            return TakeClick(shown);
        }

        internal static bool DoToggle(bool value, GUIContent content)
        {
            string shown = Shown(content);
            if (TakeClick(shown))
            {
                value = !value;
            }
            Record("toggle", (value ? "[x] " : "[ ] ") + shown);
            return value;
        }

        /// <summary>
        /// A row or grid of buttons of which one is selected: records "kind: A | [B] | C" and returns
        /// the index of the clicked cell, else the selected one.
        /// </summary>
        internal static int DoGrid(string kind, int selected, GUIContent[] contents)
        {
            int count = contents != null ? contents.Length : 0;
            string[] cells = new string[count];
            for (int i = 0; i < count; i++)
            {
                cells[i] = Shown(contents[i]);
            }
            for (int i = 0; i < count; i++)
            {
                if (TakeClick(cells[i]))
                {
                    selected = i;
                    break;
                }
            }
            string line = "";
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                {
                    line += " | ";
                }
                line += i == selected ? "[" + cells[i] + "]" : cells[i];
            }
            Record(kind, line);
            return selected;
        }

        /// <summary>
        /// A text field: takes this frame's typing (cut to maxLength when that is above 0), records
        /// "field: text" and returns the text.
        /// </summary>
        internal static string DoTextField(string text, int maxLength)
        {
            if (text == null)
            {
                text = "";
            }
            if (enabled && s_Type != null)
            {
                text = s_Type;
                s_Type = null;
                if (maxLength > 0 && text.Length > maxLength)
                {
                    text = text.Substring(0, maxLength);
                }
                changed = true;
            }
            Record("field", Clean(text));
            return text;
        }

        /// <summary>
        /// A slider: takes a queued value for its label (the last label drawn before it, which may go
        /// on after the queued text, e.g. "Volume: 50%" for "Volume") or for its number "#N" (N-th
        /// slider of the frame, from 1), records "slider: label = value".
        /// </summary>
        internal static float DoSlider(float value, float leftValue, float rightValue)
        {
            s_SliderCount++;
            string number = "#" + s_SliderCount.ToString(CultureInfo.InvariantCulture);
            if (enabled)
            {
                for (int i = 0; i < s_FrameSlides.Count; i++)
                {
                    string key = s_FrameSlides[i].Key;
                    if (key == number || (key.Length > 0 && !key.StartsWith("#", StringComparison.Ordinal) && s_LastLabel.StartsWith(key, StringComparison.Ordinal)))
                    {
                        float min = Mathf.Min(leftValue, rightValue);
                        float max = Mathf.Max(leftValue, rightValue);
                        value = Mathf.Clamp(s_FrameSlides[i].Value, min, max);
                        s_FrameSlides.RemoveAt(i);
                        changed = true;
                        break;
                    }
                }
            }
            Record("slider", s_LastLabel + " = " + value.ToString("0.00", CultureInfo.InvariantCulture));
            return value;
        }

        /// <summary>
        /// Queues a click on the control with that text (one click a frame, in order).
        /// </summary>
        internal static void QueueClick(string text)
        {
            s_Clicks.Enqueue(Clean(text));
        }

        /// <summary>
        /// Queues text for the next text field drawn (one a frame, in order).
        /// </summary>
        internal static void QueueTyping(string text)
        {
            s_Typing.Enqueue(text ?? "");
        }

        /// <summary>
        /// Queues a value for the next frame's slider with that label (or number "#N").
        /// </summary>
        internal static void QueueSlide(string label, float value)
        {
            s_Slides.Add(new KeyValuePair<string, float>(Clean(label), value));
        }

        /// <summary>The lines of the last finished frame.</summary>
        internal static IReadOnlyList<string> ScreenLines
        {
            get { return s_Screen; }
        }

        /// <summary>
        /// Called before the OnGUI pass: takes the next queued click and typing and the queued slider
        /// values, sets this frame's event and resets the GUI state.
        /// </summary>
        internal static void BeginFrame()
        {
            s_Lines.Clear();
            s_Click = s_Clicks.Count > 0 ? s_Clicks.Dequeue() : null;
            s_ClickSkip = 0;
            int hash = s_Click != null ? s_Click.LastIndexOf('#') : -1;
            if (hash >= 0 && int.TryParse(s_Click.Substring(hash + 1), out s_ClickSkip))
            {
                s_Click = s_Click.Substring(0, hash);
                s_ClickSkip--;
            }
            s_Type = s_Typing.Count > 0 ? s_Typing.Dequeue() : null;
            s_FrameSlides.Clear();
            s_FrameSlides.AddRange(s_Slides);
            s_Slides.Clear();
            s_LastLabel = "";
            s_SliderCount = 0;
            s_NextControlName = null;
            enabled = true;
            changed = false;
            color = Color.white;
            tooltip = "";
            Event.s_Current = Event.ForFrame();
            GUILayoutUtility.Reset();
        }

        /// <summary>
        /// Called after the OnGUI pass: drops (with a warning) the click, typing and slider values no
        /// control took, and keeps the frame's lines as the screen.
        /// </summary>
        internal static void EndFrame()
        {
            if (s_Click != null)
            {
                Debug.LogWarning("click: no control '" + s_Click + "'");
                s_Click = null;
            }
            if (s_Type != null)
            {
                Debug.LogWarning("type: no field for '" + s_Type + "'");
                s_Type = null;
            }
            for (int i = 0; i < s_FrameSlides.Count; i++)
            {
                Debug.LogWarning("slide: no slider '" + s_FrameSlides[i].Key + "'");
            }
            s_FrameSlides.Clear();
            s_Screen.Clear();
            s_Screen.AddRange(s_Lines);
            Event.s_Current = new Event();
        }

        /// <summary>
        /// Clears the queues, the screen, the skin and the GUI state, and resets the Screen.
        /// </summary>
        internal static void Reset()
        {
            s_Lines.Clear();
            s_Screen.Clear();
            s_Clicks.Clear();
            s_Typing.Clear();
            s_Slides.Clear();
            s_FrameSlides.Clear();
            s_Click = null;
            s_Type = null;
            s_LastLabel = "";
            s_SliderCount = 0;
            s_Skin = null;
            s_NextControlName = null;
            s_FocusedControl = "";
            enabled = true;
            changed = false;
            color = Color.white;
            depth = 0;
            tooltip = "";
            Event.s_Current = new Event();
            GUILayoutUtility.Reset();
            UnityEngine.Screen.Reset();
        }
    }
}
