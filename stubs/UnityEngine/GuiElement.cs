// Stand-in for the Unity engine: GUIElement and GUITexture (screen-space images; nothing is drawn).
namespace UnityEngine
{
    /// <summary>
    /// Base class of the screen-space GUI components.
    /// </summary>
    public class GUIElement : Behaviour
    {
    }

    /// <summary>
    /// A texture shown in screen space.
    /// </summary>
    public class GUITexture : GUIElement
    {
    }
}
