// Stand-in for the Unity engine: the host's side of input and GUI (queues clicks, typing, slider values, keys, axes and the mouse; reads the screen).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// How the host plays: it queues input here between frames and reads what the GUI showed.
    /// </summary>
    public static partial class EngineHost
    {
        /// <summary>
        /// The lines the GUI recorded in the last finished frame, one a control: "label: Start",
        /// "button: Start", "toggle: [x] Windowed", "field: Hans", "grid: [Easy] | Normal",
        /// "slider: Volume = 0.50", "window: Title"; " (disabled)" at the end of disabled controls.
        /// </summary>
        public static IReadOnlyList<string> Screen
        {
            get { return GUI.ScreenLines; }
        }

        /// <summary>
        /// Clicks the control with this text (or image name) in the next frame: the first button,
        /// toggle or toolbar/grid cell drawn with it returns as clicked. Unused clicks are dropped with
        /// a warning. Several clicks are taken one a frame. "TEXT#N" clicks the N-th control with that text.
        /// </summary>
        public static void Click(string text)
        {
            GUI.QueueClick(text);
        }

        /// <summary>
        /// Types text into the next text field drawn in the next frame (it replaces the content).
        /// </summary>
        public static void Type(string text)
        {
            GUI.QueueTyping(text);
        }

        /// <summary>
        /// Sets the next frame's slider whose label (the last label drawn before it) begins with this
        /// text, or the N-th slider of the frame when label is "#N" (from 1), to the value.
        /// </summary>
        public static void Slide(string label, float value)
        {
            GUI.QueueSlide(label, value);
        }

        /// <summary>
        /// Presses a key for one frame (down and held that frame, up the next). The name is a KeyCode
        /// name in any case ("Space", "Escape", "A", "Alpha1", "F1") or a Unity key string ("space",
        /// "left shift", "up", "[enter]").
        /// </summary>
        public static void Key(string name)
        {
            Hold(name, 1);
        }

        /// <summary>
        /// Holds a key for the given frames from the next frame on.
        /// </summary>
        public static void Hold(string name, int frames)
        {
            KeyCode key;
            if (!Input.TryParseKey(name, out key))
            {
                Debug.LogWarning("key: unknown key '" + name + "'");
                return;
            }
            Input.Press(key, frames);
        }

        /// <summary>
        /// Sets what Input.GetAxis(name) returns until it is set again.
        /// </summary>
        public static void Axis(string name, float value)
        {
            Input.SetAxis(name, value);
        }

        /// <summary>
        /// The mouse position in pixels (origin at the bottom left), as Input.mousePosition reads it.
        /// </summary>
        public static Vector3 MousePosition
        {
            get { return Input.s_MousePosition; }
            set { Input.s_MousePosition = value; }
        }

        /// <summary>
        /// Holds a mouse button (0 left, 1 right, 2 middle) for the given frames from the next frame on.
        /// </summary>
        public static void MouseButton(int button, int frames)
        {
            Input.Press(KeyCode.Mouse0 + button, frames);
        }
    }
}
