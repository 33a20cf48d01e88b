// Stand-in for the Unity engine: the enums of the immediate-mode GUI and its events.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Where text and images sit inside a control.
    /// </summary>
    public enum TextAnchor
    {
        /// <summary>Top left.</summary>
        UpperLeft = 0,
        /// <summary>Top centre.</summary>
        UpperCenter = 1,
        /// <summary>Top right.</summary>
        UpperRight = 2,
        /// <summary>Middle left.</summary>
        MiddleLeft = 3,
        /// <summary>Middle centre.</summary>
        MiddleCenter = 4,
        /// <summary>Middle right.</summary>
        MiddleRight = 5,
        /// <summary>Bottom left.</summary>
        LowerLeft = 6,
        /// <summary>Bottom centre.</summary>
        LowerCenter = 7,
        /// <summary>Bottom right.</summary>
        LowerRight = 8
    }

    /// <summary>
    /// The style of a font.
    /// </summary>
    public enum FontStyle
    {
        /// <summary>Plain.</summary>
        Normal = 0,
        /// <summary>Bold.</summary>
        Bold = 1,
        /// <summary>Italic.</summary>
        Italic = 2,
        /// <summary>Bold and italic.</summary>
        BoldAndItalic = 3
    }

    /// <summary>
    /// How a texture is fitted into a rectangle.
    /// </summary>
    public enum ScaleMode
    {
        /// <summary>Stretches the texture over the whole rectangle.</summary>
        StretchToFill = 0,
        /// <summary>Scales the texture to cover the rectangle and crops it.</summary>
        ScaleAndCrop = 1,
        /// <summary>Scales the texture to fit inside the rectangle.</summary>
        ScaleToFit = 2
    }

    /// <summary>
    /// What happens to text larger than its control.
    /// </summary>
    public enum TextClipping
    {
        /// <summary>The text runs over the edge.</summary>
        Overflow = 0,
        /// <summary>The text is cut at the edge.</summary>
        Clip = 1
    }

    /// <summary>
    /// How image and text of a control are placed.
    /// </summary>
    public enum ImagePosition
    {
        /// <summary>The image to the left of the text.</summary>
        ImageLeft = 0,
        /// <summary>The image above the text.</summary>
        ImageAbove = 1,
        /// <summary>The image only.</summary>
        ImageOnly = 2,
        /// <summary>The text only.</summary>
        TextOnly = 3
    }

    /// <summary>
    /// The kinds of GUI event.
    /// </summary>
    public enum EventType
    {
        /// <summary>A mouse button was pressed.</summary>
        MouseDown = 0,
        /// <summary>A mouse button was released.</summary>
        MouseUp = 1,
        /// <summary>The mouse moved.</summary>
        MouseMove = 2,
        /// <summary>The mouse moved with a button held.</summary>
        MouseDrag = 3,
        /// <summary>A key was pressed.</summary>
        KeyDown = 4,
        /// <summary>A key was released.</summary>
        KeyUp = 5,
        /// <summary>The scroll wheel moved.</summary>
        ScrollWheel = 6,
        /// <summary>The GUI is drawn.</summary>
        Repaint = 7,
        /// <summary>The GUI is laid out.</summary>
        Layout = 8,
        /// <summary>A drag moved over the GUI.</summary>
        DragUpdated = 9,
        /// <summary>A drag ended on the GUI.</summary>
        DragPerform = 10,
        /// <summary>An event to ignore.</summary>
        Ignore = 11,
        /// <summary>An event already used by a control.</summary>
        Used = 12,
        /// <summary>A command to validate.</summary>
        ValidateCommand = 13,
        /// <summary>A command to run.</summary>
        ExecuteCommand = 14,
        /// <summary>A drag left the GUI.</summary>
        DragExited = 15,
        /// <summary>A right click.</summary>
        ContextClick = 16
    }

    /// <summary>
    /// The modifier keys held during an event.
    /// </summary>
    [Flags]
    public enum EventModifiers
    {
        /// <summary>No modifier.</summary>
        None = 0,
        /// <summary>Shift.</summary>
        Shift = 1,
        /// <summary>Control.</summary>
        Control = 2,
        /// <summary>Alt.</summary>
        Alt = 4,
        /// <summary>Command (Windows key).</summary>
        Command = 8,
        /// <summary>A key of the numeric keypad.</summary>
        Numeric = 16,
        /// <summary>Caps lock is on.</summary>
        CapsLock = 32,
        /// <summary>A function key.</summary>
        FunctionKey = 64
    }
}
