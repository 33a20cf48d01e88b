/// <summary>
/// A set of level textures that share one resolution and compression format, from which the
/// level tools build atlases (LevelAssets.textureDatabase, LevelAssets.CollectiveDatabase).
/// Editor data; the game reads nothing from it.
/// </summary>
[System.Serializable]
public class TextureDatabase
{
}
