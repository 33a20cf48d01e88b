using System.Collections;
using UnityEngine;

/// <summary>
/// Icons of the simple minimap, set up while a level starts (when Settings.showMinimap is on).
/// </summary>
public static class SimpleMiniMapIcons
{
    /// <summary>
    /// Sets the icons up; a coroutine, so the level start waits for it.
    /// </summary>
    public static IEnumerator Initialize()
    {
        Debug.Log("SimpleMiniMapIcons.Initialize()");
        yield break;
    }
}
