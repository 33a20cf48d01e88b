using UnityEngine;

/// <summary>
/// The world map of the level's areas.
/// </summary>
public static class WorldMap
{
    /// <summary>
    /// Brings the map up to date with the areas queued for processing.
    /// </summary>
    public static void Refresh()
    {
        Debug.Log("WorldMap.Refresh()");
    }
}
