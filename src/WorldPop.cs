using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The population of the level's areas.
/// </summary>
public static class WorldPop
{
    /// <summary>
    /// True when the level system is done loading and every listed area is loaded and
    /// initialised.
    /// </summary>
    public static bool LoadProgress(List<int> areas)
    {
        if (LevelSystem.isProcessing)
            return false;
        foreach (int id in areas)
        {
            LevelArea area = LevelManager.LevelAreas[id];
            if (area == null || !area.isInitialized)
                return false;
        }
        return true;
    }
}
