/// <summary>
/// A grouping rule of the level tools that sorts textures into texture databases
/// (LevelAssets.groupings, AtlasContainer.definitions). Editor data; the game reads nothing from it.
/// </summary>
[System.Serializable]
public class TextureDatabaseGrouping
{
}
