// Stand-in for the Unity engine: Event (the GUI event of the frame: a key pressed or released, else Layout).
using System;

namespace UnityEngine
{
    /// <summary>
    /// A GUI event. The GUI pass runs once a frame with one event: KeyDown in the frame a key goes
    /// down, KeyUp in the frame it is released, Layout otherwise.
    /// </summary>
    public sealed class Event
    {
        internal static Event s_Current = new Event();

        /// <summary>The kind of event.</summary>
        public EventType type = EventType.Layout;
        /// <summary>The key of a key event.</summary>
        public KeyCode keyCode;
        /// <summary>The character typed by a key event, or 0.</summary>
        public char character;
        /// <summary>The modifier keys held.</summary>
        public EventModifiers modifiers;

        /// <summary>The event being handled now.</summary>
        public static Event current
        {
            get { return s_Current; }
        }

        /// <summary>Is shift held?</summary>
        public bool shift
        {
            get { return (modifiers & EventModifiers.Shift) != 0; }
        }

        /// <summary>Is control held?</summary>
        public bool control
        {
            get { return (modifiers & EventModifiers.Control) != 0; }
        }

        /// <summary>Is alt held?</summary>
        public bool alt
        {
            get { return (modifiers & EventModifiers.Alt) != 0; }
        }

        /// <summary>Is this a key event?</summary>
        public bool isKey
        {
            get { return type == EventType.KeyDown || type == EventType.KeyUp; }
        }

        /// <summary>
        /// Marks the event as used, so that later controls ignore it.
        /// </summary>
        public void Use()
        {
            type = EventType.Used;
        }

        /// <summary>
        /// A KeyDown event from a key string as Unity writes it: modifiers "&amp;" alt, "^" control,
        /// "%" command, "#" shift, then a key name ("return", "[enter]", "a", "f1", "escape").
        /// </summary>
        public static Event KeyboardEvent(string key)
        {
            Event e = new Event();
            e.type = EventType.KeyDown;
            string name = key ?? "";
            int i = 0;
            while (i < name.Length - 1 && "&^%#".IndexOf(name[i]) >= 0)
            {
                switch (name[i])
                {
                    case '&': e.modifiers |= EventModifiers.Alt; break;
                    case '^': e.modifiers |= EventModifiers.Control; break;
                    case '%': e.modifiers |= EventModifiers.Command; break;
                    case '#': e.modifiers |= EventModifiers.Shift; break;
                }
                i++;
            }
            KeyCode code;
            if (Input.TryParseKey(name.Substring(i), out code))
            {
                e.keyCode = code;
                if (code >= KeyCode.Keypad0 && code <= KeyCode.KeypadEquals)
                {
                    e.modifiers |= EventModifiers.Numeric;
                }
            }
            return e;
        }

        /// <summary>
        /// The same kind of event with the same modifiers and, for key events, the same key.
        /// </summary>
        public override bool Equals(object obj)
        {
            Event other = obj as Event;
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (type != other.type || (modifiers & ~EventModifiers.CapsLock) != (other.modifiers & ~EventModifiers.CapsLock))
            {
                return false;
            }
            return !isKey || keyCode == other.keyCode;
        }

        /// <summary>
        /// A hash of the kind, modifiers and key.
        /// </summary>
        public override int GetHashCode()
        {
            return ((int)type * 397) ^ ((int)(modifiers & ~EventModifiers.CapsLock) * 31) ^ (isKey ? (int)keyCode : 0);
        }

        /// <summary>
        /// The event of this frame's GUI pass, from the keys that went down or up this frame.
        /// </summary>
        internal static Event ForFrame()
        {
            Event e = new Event();
            KeyCode down = Input.KeyDownThisFrame;
            KeyCode up = Input.KeyUpThisFrame;
            if (down != KeyCode.None)
            {
                e.type = EventType.KeyDown;
                e.keyCode = down;
                e.character = Character(down);
            }
            else if (up != KeyCode.None)
            {
                e.type = EventType.KeyUp;
                e.keyCode = up;
            }
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                e.modifiers |= EventModifiers.Shift;
            }
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                e.modifiers |= EventModifiers.Control;
            }
            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
            {
                e.modifiers |= EventModifiers.Alt;
            }
            if (e.isKey && e.keyCode >= KeyCode.Keypad0 && e.keyCode <= KeyCode.KeypadEquals)
            {
                e.modifiers |= EventModifiers.Numeric;
            }
            return e;
        }

        static char Character(KeyCode key)
        {
            if (key >= KeyCode.A && key <= KeyCode.Z)
            {
                return (char)('a' + (key - KeyCode.A));
            }
            if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9)
            {
                return (char)('0' + (key - KeyCode.Alpha0));
            }
            if (key == KeyCode.Space || key == KeyCode.Return || key == KeyCode.Tab)
            {
                return key == KeyCode.Return ? '\n' : (char)key;
            }
            return (char)0;
        }
    }
}
