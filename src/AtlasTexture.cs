using UnityEngine;

/// <summary>
/// A texture atlas: one material whose texture holds several textures side by side. Each packed
/// texture has a named area; meshes drawn with the atlas get their uvs moved into the area of the
/// texture they should show.
/// </summary>
[AddComponentMenu("Atlas and Packing/Atlas Texture")]
public class AtlasTexture : MonoBehaviour
{
	/// <summary>
	/// The material that draws with the atlas.
	/// </summary>
	public Material material;

	/// <summary>
	/// The names of the packed textures, one per area.
	/// </summary>
	public string[] textureNames;

	/// <summary>
	/// The area of each packed texture in uv space (0 to 1), in the order of textureNames.
	/// </summary>
	public Rect[] areas;

	/// <summary>
	/// The index of the area of the named texture, or -1 when the atlas does not hold it.
	/// </summary>
	public int GetAreaByName(string textureName)
	{
		if (textureNames == null)
		{
			return -1;
		}
		for (int i = 0; i < textureNames.Length; i++)
		{
			if (textureNames[i] == textureName)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the uvs moved from the whole texture (0 to 1) into the area: u becomes
	/// x + u * width and v becomes y + v * height. An area that does not exist (such as -1)
	/// leaves them as they are.
	/// </summary>
	public Vector2[] MoveUvsToArea(Vector2[] uv, int area)
	{
		if (uv == null || areas == null || area < 0 || area >= areas.Length)
		{
			return uv;
		}

		Rect r = areas[area];
		Vector2[] moved = new Vector2[uv.Length];
		for (int i = 0; i < uv.Length; i++)
		{
			moved[i] = new Vector2(r.x + uv[i].x * r.width, r.y + uv[i].y * r.height);
		}
		return moved;
	}
}
