/// <summary>
/// Checks on the running game's profile.
/// </summary>
public static class GameProfile
{
    /// <summary>
    /// True when debugging is allowed: the debug manager is active (a debug.use file is present or
    /// the game runs in the editor).
    /// </summary>
    public static bool IsValidDebugMode()
    {
        return DebugManager.isEnabled;
    }
}
