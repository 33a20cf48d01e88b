using UnityEngine;

/// <summary>
/// One atlas and the textures packed into it.
/// </summary>
[System.Serializable]
public class TextureDatabaseAtlasPackList
{
	/// <summary>
	/// The atlas.
	/// </summary>
	public AtlasTexture atlas;

	/// <summary>
	/// The textures packed into the atlas; null entries are skipped.
	/// </summary>
	public Texture2D[] textures;
}
