using UnityEngine;

public partial class MenuMain
{
    /// <summary>
    /// The small window is 256 by 256; OnGUI centres it on WindowSmallPosition (128 each way).
    /// </summary>
    static MenuMain()
    {
        WindowSmallRect = new Rect(0, 0, 256, 256);
    }

    /// <summary>
    /// Hands the menu's skin to the menu windows (their settings boxes copy its box style).
    /// </summary>
    public override void Initalize()
    {
        MenuWindows.Initialize(mainSkin);
    }

    /// <summary>
    /// The large window for settings and controls: 640 by 560, centred in ParentRect and never
    /// larger than it.
    /// </summary>
    static Rect GetWindowLargeRect()
    {
        Rect parent = ParentRect;
        WindowLargeRect.width = Mathf.Min(640, parent.width);
        WindowLargeRect.height = Mathf.Min(560, parent.height);
        WindowLargeRect.x = parent.x + (parent.width - WindowLargeRect.width) / 2f;
        WindowLargeRect.y = parent.y + (parent.height - WindowLargeRect.height) / 2f;
        return WindowLargeRect;
    }
}
