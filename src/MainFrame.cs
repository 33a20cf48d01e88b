/// <summary>
/// Older name for the game's frame; its Language table is LocManager's.
/// </summary>
public static class MainFrame
{
    /// <summary>
    /// The language texts by key, the same table as LocManager.loc.
    /// </summary>
    public static LocManager.LocTable Language
    {
        get { return LocManager.loc; }
    }
}
