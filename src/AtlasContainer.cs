/*
 * Maps textures to the atlases they were packed into by walking each group's pack lists in order.
 * GetAtlasLookup returns a dictionary from each texture to its atlas, and GetAtlasList returns a
 * flat array holding every list's atlas.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Atlas and Packing/Atlas Container")]
public class AtlasContainer : MonoBehaviour {

	public static string texturePath = "Assets/LevelData/Textures";
	public static string levelPath = "Assets/GameData/Levels";

	public TextureDatabaseGrouping[] definitions;

	public TextureDatabaseGroup[] atlasGroups;

	public bool HasGroups {
		get {
			return atlasGroups != null && atlasGroups.Length > 0;
		}
	}
	public bool useExclusionListFromLevelAssets = false;

    /// <summary>
    /// Both this and GetAtlasList read atlasGroups without a null check, so it must be set;
    /// HasGroups reports whether any groups exist.
    /// </summary>
    public Dictionary<Texture2D, AtlasTexture> GetAtlasLookup() {
        Dictionary<Texture2D, AtlasTexture> lookup = new Dictionary<Texture2D, AtlasTexture>(1024);

        for (int i = 0; i < atlasGroups.Length; i++)
        {
            TextureDatabaseGroup group = atlasGroups[i];
            foreach (TextureDatabaseAtlasPackList list in group.atlasLists)
            {
                if (list.textures == null)
                    continue;
                AtlasTexture atlasTex = list.atlas;
                foreach (Texture2D texture in list.textures)
                {
                    if (texture == null)
                        continue;

                    // If a texture appears in two lists, the first list visited keeps it and later
                    // ones are only logged.
                    if (lookup.ContainsKey(texture))
                    {
                        Debug.LogError("texture already in lookup " + texture.name);
                        continue;
                    }
                    lookup.Add(texture, atlasTex);

                }
            }
        }


        return lookup;
    }


    public AtlasTexture[] GetAtlasList()
    {
        List<AtlasTexture> lookup = new List<AtlasTexture>(32);

        for (int i = 0; i < atlasGroups.Length; i++)
        {
            TextureDatabaseGroup group = atlasGroups[i];
            foreach (TextureDatabaseAtlasPackList list in group.atlasLists)
            {
                // The atlas is added even when the list has no textures, and repeats are kept, so
                // one atlas can appear more than once.
                lookup.Add(list.atlas);
            }
        }
        return lookup.ToArray();
    }

}
