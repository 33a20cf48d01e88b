using UnityEngine;

/// <summary>
/// Navigation data of the loaded level.
/// </summary>
public static class LevelNavigation
{
    /// <summary>
    /// Marks the navigation data as out of date after the level's areas changed.
    /// </summary>
    public static void Invalidate()
    {
        Debug.Log("LevelNavigation.Invalidate()");
    }
}
