using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The population (traffic and pedestrians) of the level's areas.
/// </summary>
public static class WorldPop
{
    /// <summary>
    /// True when every listed area that is loaded has finished its set-up; areas not loaded have
    /// nothing to wait for.
    /// </summary>
    public static bool LoadProgress(List<int> areas)
    {
        if (LevelManager.LevelAreas == null)
            return true;
        foreach (int id in areas)
        {
            if (id < 0 || id >= LevelManager.LevelAreas.Length)
                continue;
            LevelArea area = LevelManager.LevelAreas[id];
            if (area != null && !area.isInitialized)
                return false;
        }
        return true;
    }
}
