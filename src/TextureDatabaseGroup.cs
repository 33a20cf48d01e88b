/// <summary>
/// A group of atlases of an atlas container, one pack list per atlas.
/// </summary>
[System.Serializable]
public class TextureDatabaseGroup
{
	/// <summary>
	/// The atlases of the group with the textures packed into each.
	/// </summary>
	public TextureDatabaseAtlasPackList[] atlasLists;
}
