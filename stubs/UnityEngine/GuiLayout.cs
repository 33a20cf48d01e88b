// Stand-in for the Unity engine: GUILayout (the automatic-layout controls; they record and react as GUI's controls do).

namespace UnityEngine
{
    /// <summary>
    /// Controls placed by the automatic layout. Each records a line on the frame's screen and takes
    /// the host's clicks, typing and slider values as GUI's controls do.
    /// </summary>
    public static class GUILayout
    {
        /// <summary>
        /// A label of text.
        /// </summary>
        public static void Label(string text, params GUILayoutOption[] options)
        {
            Label(new GUIContent(text), GUI.skin.label, options);
        }

        /// <summary>
        /// A label of an image.
        /// </summary>
        public static void Label(Texture image, params GUILayoutOption[] options)
        {
            Label(new GUIContent(image), GUI.skin.label, options);
        }

        /// <summary>
        /// A label.
        /// </summary>
        public static void Label(GUIContent content, params GUILayoutOption[] options)
        {
            Label(content, GUI.skin.label, options);
        }

        /// <summary>
        /// A label of text in a style.
        /// </summary>
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Label(new GUIContent(text), style, options);
        }

        /// <summary>
        /// A label of an image in a style.
        /// </summary>
        public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            Label(new GUIContent(image), style, options);
        }

        /// <summary>
        /// A label in a style: recorded when it shows a text or image.
        /// </summary>
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayoutUtility.DoControl(content, style, options);
            GUI.DoLabel(content);
        }

        /// <summary>
        /// A box of text.
        /// </summary>
        public static void Box(string text, params GUILayoutOption[] options)
        {
            Box(new GUIContent(text), GUI.skin.box, options);
        }

        /// <summary>
        /// A box of an image.
        /// </summary>
        public static void Box(Texture image, params GUILayoutOption[] options)
        {
            Box(new GUIContent(image), GUI.skin.box, options);
        }

        /// <summary>
        /// A box.
        /// </summary>
        public static void Box(GUIContent content, params GUILayoutOption[] options)
        {
            Box(content, GUI.skin.box, options);
        }

        /// <summary>
        /// A box of text in a style.
        /// </summary>
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Box(new GUIContent(text), style, options);
        }

        /// <summary>
        /// A box of an image in a style.
        /// </summary>
        public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            Box(new GUIContent(image), style, options);
        }

        /// <summary>
        /// A box in a style: recorded when it shows a text or image.
        /// </summary>
        public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayoutUtility.DoControl(content, style, options);
            GUI.DoBox(content);
        }

        /// <summary>
        /// A button of text; true in the frame it is clicked.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return Button(new GUIContent(text), GUI.skin.button, options);
        }

        /// <summary>
        /// A button of an image; true in the frame it is clicked.
        /// </summary>
        public static bool Button(Texture image, params GUILayoutOption[] options)
        {
            return Button(new GUIContent(image), GUI.skin.button, options);
        }

        /// <summary>
        /// A button; true in the frame it is clicked.
        /// </summary>
        public static bool Button(GUIContent content, params GUILayoutOption[] options)
        {
            return Button(content, GUI.skin.button, options);
        }

        /// <summary>
        /// A button of text; true in the frame it is clicked (in a style).
        /// </summary>
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return Button(new GUIContent(text), style, options);
        }

        /// <summary>
        /// A button of an image; true in the frame it is clicked (in a style).
        /// </summary>
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            return Button(new GUIContent(image), style, options);
        }

        /// <summary>
        /// A button; true in the frame it is clicked (in a style).
        /// </summary>
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayoutUtility.DoControl(content, style, options);
            return GUI.DoButton(content);
        }

        /// <summary>
        /// A button of text that repeats while held; true in the frame it is clicked.
        /// </summary>
        public static bool RepeatButton(string text, params GUILayoutOption[] options)
        {
            return RepeatButton(new GUIContent(text), GUI.skin.button, options);
        }

        /// <summary>
        /// A button of an image that repeats while held; true in the frame it is clicked.
        /// </summary>
        public static bool RepeatButton(Texture image, params GUILayoutOption[] options)
        {
            return RepeatButton(new GUIContent(image), GUI.skin.button, options);
        }

        /// <summary>
        /// A button that repeats while held; true in the frame it is clicked.
        /// </summary>
        public static bool RepeatButton(GUIContent content, params GUILayoutOption[] options)
        {
            return RepeatButton(content, GUI.skin.button, options);
        }

        /// <summary>
        /// A button of text that repeats while held; true in the frame it is clicked (in a style).
        /// </summary>
        public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return RepeatButton(new GUIContent(text), style, options);
        }

        /// <summary>
        /// A button of an image that repeats while held; true in the frame it is clicked (in a style).
        /// </summary>
        public static bool RepeatButton(Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            return RepeatButton(new GUIContent(image), style, options);
        }

        /// <summary>
        /// A button that repeats while held; true in the frame it is clicked (in a style).
        /// </summary>
        public static bool RepeatButton(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayoutUtility.DoControl(content, style, options);
            return GUI.DoButton(content);
        }

        /// <summary>
        /// An on/off toggle with a text; flips when clicked.
        /// </summary>
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            return Toggle(value, new GUIContent(text), GUI.skin.toggle, options);
        }

        /// <summary>
        /// An on/off toggle with an image; flips when clicked.
        /// </summary>
        public static bool Toggle(bool value, Texture image, params GUILayoutOption[] options)
        {
            return Toggle(value, new GUIContent(image), GUI.skin.toggle, options);
        }

        /// <summary>
        /// An on/off toggle; flips when clicked.
        /// </summary>
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options)
        {
            return Toggle(value, content, GUI.skin.toggle, options);
        }

        /// <summary>
        /// An on/off toggle with a text in a style; flips when clicked.
        /// </summary>
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return Toggle(value, new GUIContent(text), style, options);
        }

        /// <summary>
        /// An on/off toggle with an image in a style; flips when clicked.
        /// </summary>
        public static bool Toggle(bool value, Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            return Toggle(value, new GUIContent(image), style, options);
        }

        /// <summary>
        /// An on/off toggle in a style: records "toggle: [x] text" and flips when clicked.
        /// </summary>
        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayoutUtility.DoControl(content, style, options);
            return GUI.DoToggle(value, content);
        }

        /// <summary>
        /// A row of buttons of texts, one selected; returns the clicked one, else the selected one.
        /// </summary>
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options)
        {
            return Toolbar(selected, Contents(texts), GUI.skin.button, options);
        }

        /// <summary>
        /// A row of buttons of images, one selected; returns the clicked one, else the selected one.
        /// </summary>
        public static int Toolbar(int selected, Texture[] images, params GUILayoutOption[] options)
        {
            return Toolbar(selected, Contents(images), GUI.skin.button, options);
        }

        /// <summary>
        /// A row of buttons, one selected; returns the clicked one, else the selected one.
        /// </summary>
        public static int Toolbar(int selected, GUIContent[] contents, params GUILayoutOption[] options)
        {
            return Toolbar(selected, contents, GUI.skin.button, options);
        }

        /// <summary>
        /// A row of buttons of texts in a style, one selected; returns the clicked one, else the selected one.
        /// </summary>
        public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options)
        {
            return Toolbar(selected, Contents(texts), style, options);
        }

        /// <summary>
        /// A row of buttons of images in a style, one selected; returns the clicked one, else the selected one.
        /// </summary>
        public static int Toolbar(int selected, Texture[] images, GUIStyle style, params GUILayoutOption[] options)
        {
            return Toolbar(selected, Contents(images), style, options);
        }

        /// <summary>
        /// A row of buttons in a style, one selected: records "toolbar: A | [B] | C" and returns the clicked one, else the selected one.
        /// </summary>
        public static int Toolbar(int selected, GUIContent[] contents, GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayoutUtility.DoControl(GUIContent.none, style, options);
            return GUI.DoGrid("toolbar", selected, contents);
        }

        /// <summary>
        /// A grid of buttons of texts, xCount a row, one selected; returns the clicked one, else the selected one.
        /// </summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            return SelectionGrid(selected, Contents(texts), xCount, GUI.skin.button, options);
        }

        /// <summary>
        /// A grid of buttons of images, xCount a row, one selected; returns the clicked one, else the selected one.
        /// </summary>
        public static int SelectionGrid(int selected, Texture[] images, int xCount, params GUILayoutOption[] options)
        {
            return SelectionGrid(selected, Contents(images), xCount, GUI.skin.button, options);
        }

        /// <summary>
        /// A grid of buttons, xCount a row, one selected; returns the clicked one, else the selected one.
        /// </summary>
        public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, params GUILayoutOption[] options)
        {
            return SelectionGrid(selected, contents, xCount, GUI.skin.button, options);
        }

        /// <summary>
        /// A grid of buttons of texts in a style, xCount a row, one selected; returns the clicked one, else the selected one.
        /// </summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options)
        {
            return SelectionGrid(selected, Contents(texts), xCount, style, options);
        }

        /// <summary>
        /// A grid of buttons of images in a style, xCount a row, one selected; returns the clicked one, else the selected one.
        /// </summary>
        public static int SelectionGrid(int selected, Texture[] images, int xCount, GUIStyle style, params GUILayoutOption[] options)
        {
            return SelectionGrid(selected, Contents(images), xCount, style, options);
        }

        /// <summary>
        /// A grid of buttons in a style, xCount a row, one selected: records "grid: A | [B] | C" and returns the clicked one, else the selected one.
        /// </summary>
        public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayoutUtility.DoControl(GUIContent.none, style, options);
            return GUI.DoGrid("grid", selected, contents);
        }

        /// <summary>
        /// A one-line text field; returns the text (replaced by the host's typing).
        /// </summary>
        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return TextField(text, -1, GUI.skin.textField, options);
        }

        /// <summary>
        /// A one-line text field of at most maxLength characters; returns the text.
        /// </summary>
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            return TextField(text, maxLength, GUI.skin.textField, options);
        }

        /// <summary>
        /// A one-line text field in a style; returns the text.
        /// </summary>
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return TextField(text, -1, style, options);
        }

        /// <summary>
        /// A one-line text field of at most maxLength characters in a style: records "field: text" and returns the text.
        /// </summary>
        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayoutUtility.DoControl(new GUIContent(text), style, options);
            return GUI.DoTextField(text, maxLength);
        }

        /// <summary>
        /// A horizontal slider from leftValue to rightValue; returns the value (set by the host's Slide).
        /// </summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            return HorizontalSlider(value, leftValue, rightValue, GUI.skin.horizontalSlider, GUI.skin.horizontalSliderThumb, options);
        }

        /// <summary>
        /// A horizontal slider in a style: records "slider: label = value" and returns the value.
        /// </summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options)
        {
            GUILayoutUtility.DoControl(GUIContent.none, slider, options);
            return GUI.DoSlider(value, leftValue, rightValue);
        }

        /// <summary>
        /// Empty space of the given pixels in the current group.
        /// </summary>
        public static void Space(float pixels)
        {
            GUILayoutUtility.Space(pixels);
        }

        /// <summary>
        /// Space that takes what is left in the group (nothing in this one-pass layout).
        /// </summary>
        public static void FlexibleSpace()
        {
        }

        /// <summary>
        /// Starts a horizontal group.
        /// </summary>
        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
            BeginHorizontal(GUIContent.none, GUIStyle.none, options);
        }

        /// <summary>
        /// Starts a horizontal group in a style.
        /// </summary>
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
        {
            BeginHorizontal(GUIContent.none, style, options);
        }

        /// <summary>
        /// Starts a horizontal group with a text in a style.
        /// </summary>
        public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            BeginHorizontal(new GUIContent(text), style, options);
        }

        /// <summary>
        /// Starts a horizontal group with an image in a style.
        /// </summary>
        public static void BeginHorizontal(Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            BeginHorizontal(new GUIContent(image), style, options);
        }

        /// <summary>
        /// Starts a horizontal group with a content in a style (a text or image is recorded as a box).
        /// </summary>
        public static void BeginHorizontal(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.DoBox(content);
            GUILayoutUtility.BeginGroup(true, style, options);
        }

        /// <summary>
        /// Ends the horizontal group begun last.
        /// </summary>
        public static void EndHorizontal()
        {
            GUILayoutUtility.EndGroup();
        }

        /// <summary>
        /// Starts a vertical group.
        /// </summary>
        public static void BeginVertical(params GUILayoutOption[] options)
        {
            BeginVertical(GUIContent.none, GUIStyle.none, options);
        }

        /// <summary>
        /// Starts a vertical group in a style.
        /// </summary>
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
        {
            BeginVertical(GUIContent.none, style, options);
        }

        /// <summary>
        /// Starts a vertical group with a text in a style.
        /// </summary>
        public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            BeginVertical(new GUIContent(text), style, options);
        }

        /// <summary>
        /// Starts a vertical group with an image in a style.
        /// </summary>
        public static void BeginVertical(Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            BeginVertical(new GUIContent(image), style, options);
        }

        /// <summary>
        /// Starts a vertical group with a content in a style (a text or image is recorded as a box).
        /// </summary>
        public static void BeginVertical(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.DoBox(content);
            GUILayoutUtility.BeginGroup(false, style, options);
        }

        /// <summary>
        /// Ends the vertical group begun last.
        /// </summary>
        public static void EndVertical()
        {
            GUILayoutUtility.EndGroup();
        }

        /// <summary>
        /// Starts an area: the layout inside uses the rectangle.
        /// </summary>
        public static void BeginArea(Rect screenRect)
        {
            BeginArea(screenRect, GUIContent.none, GUIStyle.none);
        }

        /// <summary>
        /// Starts an area with a text.
        /// </summary>
        public static void BeginArea(Rect screenRect, string text)
        {
            BeginArea(screenRect, new GUIContent(text), GUI.skin.box);
        }

        /// <summary>
        /// Starts an area with an image.
        /// </summary>
        public static void BeginArea(Rect screenRect, Texture image)
        {
            BeginArea(screenRect, new GUIContent(image), GUI.skin.box);
        }

        /// <summary>
        /// Starts an area with a content.
        /// </summary>
        public static void BeginArea(Rect screenRect, GUIContent content)
        {
            BeginArea(screenRect, content, GUI.skin.box);
        }

        /// <summary>
        /// Starts an area in a style.
        /// </summary>
        public static void BeginArea(Rect screenRect, GUIStyle style)
        {
            BeginArea(screenRect, GUIContent.none, style);
        }

        /// <summary>
        /// Starts an area with a text in a style.
        /// </summary>
        public static void BeginArea(Rect screenRect, string text, GUIStyle style)
        {
            BeginArea(screenRect, new GUIContent(text), style);
        }

        /// <summary>
        /// Starts an area with an image in a style.
        /// </summary>
        public static void BeginArea(Rect screenRect, Texture image, GUIStyle style)
        {
            BeginArea(screenRect, new GUIContent(image), style);
        }

        /// <summary>
        /// Starts an area with a content in a style (a text or image is recorded as a box).
        /// </summary>
        public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style)
        {
            GUI.DoBox(content);
            GUILayoutUtility.BeginArea(screenRect, style);
        }

        /// <summary>
        /// Ends the area begun last.
        /// </summary>
        public static void EndArea()
        {
            GUILayoutUtility.EndArea();
        }

        /// <summary>
        /// Starts a scroll view; returns the scroll position.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return BeginScrollView(scrollPosition, false, false, GUI.skin.horizontalScrollbar, GUI.skin.verticalScrollbar, GUI.skin.scrollView, options);
        }

        /// <summary>
        /// Starts a scroll view, its scroll bars always shown or not; returns the scroll position.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options)
        {
            return BeginScrollView(scrollPosition, alwaysShowHorizontal, alwaysShowVertical, GUI.skin.horizontalScrollbar, GUI.skin.verticalScrollbar, GUI.skin.scrollView, options);
        }

        /// <summary>
        /// Starts a scroll view in styles; all its content is laid out (and recorded), and the scroll position is returned as it is.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options)
        {
            GUILayoutUtility.BeginGroup(false, background, options);
            return scrollPosition;
        }

        /// <summary>
        /// Ends the scroll view begun last.
        /// </summary>
        public static void EndScrollView()
        {
            GUILayoutUtility.EndGroup();
        }

        /// <summary>
        /// A fixed width.
        /// </summary>
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption(GUILayoutOption.Type.fixedWidth, width);
        }

        /// <summary>
        /// A fixed height.
        /// </summary>
        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption(GUILayoutOption.Type.fixedHeight, height);
        }

        /// <summary>
        /// A smallest height.
        /// </summary>
        public static GUILayoutOption MinHeight(float minHeight)
        {
            return new GUILayoutOption(GUILayoutOption.Type.minHeight, minHeight);
        }

        /// <summary>
        /// Stretches to the width of the group, or not.
        /// </summary>
        public static GUILayoutOption ExpandWidth(bool expand)
        {
            return new GUILayoutOption(GUILayoutOption.Type.stretchWidth, expand ? 1 : 0);
        }

        static GUIContent[] Contents(string[] texts)
        {
            GUIContent[] contents = new GUIContent[texts != null ? texts.Length : 0];
            for (int i = 0; i < contents.Length; i++)
            {
                contents[i] = new GUIContent(texts[i]);
            }
            return contents;
        }

        static GUIContent[] Contents(Texture[] images)
        {
            GUIContent[] contents = new GUIContent[images != null ? images.Length : 0];
            for (int i = 0; i < contents.Length; i++)
            {
                contents[i] = new GUIContent(images[i]);
            }
            return contents;
        }
    }
}
