/*
 * Holds id-tagged assets. GetAsset finds one by a linear search, and LoadContainer loads a prefab
 * from Resources and returns its ResourceContainer component.
 */
using UnityEngine;

[AddComponentMenu("Assets/Resource Container")]
public class ResourceContainer : MonoBehaviour {
	public Resource[] contents;
    private int count = -1;

	public Object GetAsset(string id) {
        count = contents.Length;
        for(int i =0; i < count; i++) {
            // An empty id is overwritten with the asset's name, so the asset can be found by that
            // name on this call and later ones.
            if (contents[i].id == "")
            {
                contents[i].id = contents[i].asset.name;
            }

            if (contents[i].id == id)
                return contents[i].asset;
        }
        return null;
	}

	public static ResourceContainer LoadContainer(string path) {
		GameObject g = Resources.Load(path, typeof(GameObject)) as GameObject;
		if (g == null) {
			Debug.LogError("ResourceContainer.LoadContainer() no container at " + path);
			return null;
		}
		ResourceContainer r = g.GetComponent(typeof(ResourceContainer)) as ResourceContainer;
		return r;
	}


}
