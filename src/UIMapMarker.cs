/*
 * Sets up a map marker: it is placed under the map container, given the icon material looked up by
 * the texture's name, and named and given text meshes according to isDetailedIcon.
 */
using UnityEngine;

[AddComponentMenu("UI/UI Marker")]
public class UIMapMarker : MonoBehaviour {

    [HideInInspector]
    public TextMesh title;
    [HideInInspector]
    public TextMesh text;

    public bool isDetailedIcon;

    public static Material GetMaterialForTexture(Texture tex){
        return (Material)GameplayLibrary.UIIcons.GetAsset(tex.name);
	}

    public bool Visible { set { gameObject.SetActiveRecursively(value); } }


	public void Initialize(string str, Texture icon){
        transform.parent = UIMap.uiMapContainer.transform;
        renderer.sharedMaterial = GetMaterialForTexture(icon);

        // Detailed icons keep their title and text for the caller to fill. Plain markers get a
        // localized, hidden title, and return early if they have no TextMesh.
        if (isDetailedIcon)
        {
            name = "icon_" + str;
            title = transform.FindChild("title").GetComponent<TextMesh>();
            title.gameObject.layer = 28;

            text = transform.FindChild("text").GetComponent<TextMesh>();
            text.gameObject.layer = 28;
        }
        else
        {
            name = "uimrk_" + str;

            title = GetComponentInChildren<TextMesh>();
            if (title == null) return;
            title.gameObject.layer = 28;
            title.text = LocManager.loc[str];
            title.gameObject.active = false;
        }

		
	}
}
