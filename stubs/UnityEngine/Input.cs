// Stand-in for the Unity engine: Input (keys, mouse buttons, axes and mouse position from the host's queue).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keyboard, mouse and axis input. The host fills it through EngineHost.Key, Hold, MouseButton,
    /// Axis and MousePosition; each frame begins with BeginFrame, which moves the queued presses in.
    /// </summary>
    public static class Input
    {
        /// <summary>Frames each key or mouse button is still held for, counting the current frame.</summary>
        static readonly Dictionary<KeyCode, int> s_HoldFrames = new Dictionary<KeyCode, int>();
        /// <summary>Presses queued by the host for the next frame.</summary>
        static readonly List<KeyValuePair<KeyCode, int>> s_Queued = new List<KeyValuePair<KeyCode, int>>();
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Dictionary<string, KeyCode> s_KeyNames;

        internal static Vector3 s_MousePosition;

        /// <summary>
        /// Is the key held this frame? (name as Unity writes it, e.g. "space", "left shift", "a")
        /// </summary>
        public static bool GetKey(string name)
        {
            KeyCode key;
            return TryParseKey(name, out key) && s_Held.Contains(key);
        }

        /// <summary>
        /// Is the key held this frame?
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        /// <summary>
        /// Was the key pressed this frame? (name as Unity writes it)
        /// </summary>
        public static bool GetKeyDown(string name)
        {
            KeyCode key;
            return TryParseKey(name, out key) && s_Down.Contains(key);
        }

        /// <summary>
        /// Was the key pressed this frame?
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        /// <summary>
        /// Was the key released this frame?
        /// </summary>
        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }

        /// <summary>
        /// The value of the named axis as the host last set it (0 if never set).
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        /// <summary>
        /// Is the mouse button (0 left, 1 right, 2 middle) held this frame?
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return s_Held.Contains(KeyCode.Mouse0 + button);
        }

        /// <summary>The mouse position in pixels, origin at the bottom left of the screen.</summary>
        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        /// <summary>Is any key or mouse button held this frame?</summary>
        public static bool anyKey
        {
            get { return s_Held.Count > 0; }
        }

        /// <summary>Was any key or mouse button pressed this frame?</summary>
        public static bool anyKeyDown
        {
            get { return s_Down.Count > 0; }
        }

        /// <summary>
        /// The lowest key in the set, KeyCode.None if there is none; mouse buttons do not count.
        /// </summary>
        static KeyCode FirstKey(HashSet<KeyCode> set)
        {
            KeyCode result = KeyCode.None;
            foreach (KeyCode key in set)
            {
                if (key >= KeyCode.Mouse0)
                {
                    continue;
                }
                if (result == KeyCode.None || key < result)
                {
                    result = key;
                }
            }
            return result;
        }

        /// <summary>The key pressed this frame, or None.</summary>
        internal static KeyCode KeyDownThisFrame
        {
            get { return FirstKey(s_Down); }
        }

        /// <summary>The key released this frame, or None.</summary>
        internal static KeyCode KeyUpThisFrame
        {
            get { return FirstKey(s_Up); }
        }

        /// <summary>
        /// Queues a key or mouse button to be held from the next frame on for the given frames.
        /// </summary>
        internal static void Press(KeyCode key, int frames)
        {
            s_Queued.Add(new KeyValuePair<KeyCode, int>(key, Math.Max(1, frames)));
        }

        /// <summary>
        /// Sets an axis value that stays until set again.
        /// </summary>
        internal static void SetAxis(string name, float value)
        {
            s_Axes[name] = value;
        }

        /// <summary>
        /// Called first in every frame: starts the queued presses, counts down the held keys and
        /// works out which keys went down and up this frame.
        /// </summary>
        internal static void BeginFrame()
        {
            HashSet<KeyCode> previous = new HashSet<KeyCode>(s_Held);
            for (int i = 0; i < s_Queued.Count; i++)
            {
                int left;
                s_HoldFrames.TryGetValue(s_Queued[i].Key, out left);
                s_HoldFrames[s_Queued[i].Key] = Math.Max(left, s_Queued[i].Value);
            }
            s_Queued.Clear();
            s_Held.Clear();
            List<KeyCode> keys = new List<KeyCode>(s_HoldFrames.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                KeyCode key = keys[i];
                s_Held.Add(key);
                int left = s_HoldFrames[key] - 1;
                if (left > 0)
                {
                    s_HoldFrames[key] = left;
                }
                else
                {
                    s_HoldFrames.Remove(key);
                }
            }
            s_Down.Clear();
            s_Up.Clear();
            foreach (KeyCode key in s_Held)
            {
                if (!previous.Contains(key))
                {
                    s_Down.Add(key);
                }
            }
            foreach (KeyCode key in previous)
            {
                if (!s_Held.Contains(key))
                {
                    s_Up.Add(key);
                }
            }
        }

        /// <summary>
        /// Clears keys, queues, axes and the mouse position.
        /// </summary>
        internal static void Reset()
        {
            s_HoldFrames.Clear();
            s_Queued.Clear();
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Axes.Clear();
            s_MousePosition = Vector3.zero;
        }

        /// <summary>
        /// Reads a key name: a KeyCode name in any case ("Space", "LeftShift", "Alpha1") or a key
        /// string as Unity writes it ("space", "left shift", "1", "[enter]", "up", "mouse 0").
        /// </summary>
        internal static bool TryParseKey(string name, out KeyCode key)
        {
            key = KeyCode.None;
            if (name == null)
            {
                return false;
            }
            string text = name.Trim().ToLowerInvariant();
            if (text.Length == 0)
            {
                return false;
            }
            if (s_KeyNames == null)
            {
                s_KeyNames = BuildKeyNames();
            }
            if (s_KeyNames.TryGetValue(text, out key))
            {
                return true;
            }
            if (text.Length == 1)
            {
                char c = text[0];
                if (c >= 'a' && c <= 'z')
                {
                    key = KeyCode.A + (c - 'a');
                    return true;
                }
                if (c >= '0' && c <= '9')
                {
                    key = KeyCode.Alpha0 + (c - '0');
                    return true;
                }
                if (c > ' ' && c < 'a' && Enum.IsDefined(typeof(KeyCode), (int)c))
                {
                    key = (KeyCode)c;
                    return true;
                }
                return false;
            }
            if (text.Length == 3 && text[0] == '[' && text[2] == ']' && text[1] >= '0' && text[1] <= '9')
            {
                key = KeyCode.Keypad0 + (text[1] - '0');
                return true;
            }
            int number;
            if (text.StartsWith("mouse ", StringComparison.Ordinal) && int.TryParse(text.Substring(6), out number) && number >= 0 && number <= 6)
            {
                key = KeyCode.Mouse0 + number;
                return true;
            }
            if (text.StartsWith("joystick button ", StringComparison.Ordinal) && int.TryParse(text.Substring(16), out number) && number >= 0 && number < 20)
            {
                key = KeyCode.JoystickButton0 + number;
                return true;
            }
            if (text.StartsWith("joystick ", StringComparison.Ordinal) && text.Length > 18 && text.Substring(10, 8) == " button ")
            {
                int stick;
                if (int.TryParse(text.Substring(9, 1), out stick) && stick >= 1 && stick <= 4
                    && int.TryParse(text.Substring(18), out number) && number >= 0 && number < 20)
                {
                    key = KeyCode.Joystick1Button0 + (stick - 1) * 20 + number;
                    return true;
                }
                return false;
            }
            if (char.IsDigit(text[0]) || text[0] == '-' || text[0] == '+')
            {
                return false;
            }
            return Enum.TryParse<KeyCode>(text, true, out key) && Enum.IsDefined(typeof(KeyCode), key);
        }

        static Dictionary<string, KeyCode> BuildKeyNames()
        {
            Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>();
            names["backspace"] = KeyCode.Backspace;
            names["tab"] = KeyCode.Tab;
            names["clear"] = KeyCode.Clear;
            names["return"] = KeyCode.Return;
            names["pause"] = KeyCode.Pause;
            names["escape"] = KeyCode.Escape;
            names["space"] = KeyCode.Space;
            names["delete"] = KeyCode.Delete;
            names["enter"] = KeyCode.KeypadEnter;
            names["[enter]"] = KeyCode.KeypadEnter;
            names["[.]"] = KeyCode.KeypadPeriod;
            names["[/]"] = KeyCode.KeypadDivide;
            names["[*]"] = KeyCode.KeypadMultiply;
            names["[-]"] = KeyCode.KeypadMinus;
            names["[+]"] = KeyCode.KeypadPlus;
            names["[=]"] = KeyCode.KeypadEquals;
            names["up"] = KeyCode.UpArrow;
            names["down"] = KeyCode.DownArrow;
            names["right"] = KeyCode.RightArrow;
            names["left"] = KeyCode.LeftArrow;
            names["insert"] = KeyCode.Insert;
            names["home"] = KeyCode.Home;
            names["end"] = KeyCode.End;
            names["page up"] = KeyCode.PageUp;
            names["page down"] = KeyCode.PageDown;
            names["numlock"] = KeyCode.Numlock;
            names["caps lock"] = KeyCode.CapsLock;
            names["scroll lock"] = KeyCode.ScrollLock;
            names["right shift"] = KeyCode.RightShift;
            names["left shift"] = KeyCode.LeftShift;
            names["right ctrl"] = KeyCode.RightControl;
            names["left ctrl"] = KeyCode.LeftControl;
            names["right alt"] = KeyCode.RightAlt;
            names["left alt"] = KeyCode.LeftAlt;
            names["right cmd"] = KeyCode.RightCommand;
            names["left cmd"] = KeyCode.LeftCommand;
            names["alt gr"] = KeyCode.AltGr;
            names["help"] = KeyCode.Help;
            names["sys req"] = KeyCode.SysReq;
            names["break"] = KeyCode.Break;
            names["menu"] = KeyCode.Menu;
            return names;
        }
    }
}
