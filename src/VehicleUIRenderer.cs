/*
 * Renders a vehicle or tow preview into a 512×512 Texture2D. An offscreen camera and material come
 * from the VehicleRenderer resource, loaded once on first use and kept across scene loads. Each
 * call tints the shared material with the chosen chassis colour and renders the camera into its
 * target texture by hand. It then copies the pixels out with ReadPixels. The texture is passed by
 * ref, so a null one is allocated and an existing one is reused.
 */
using UnityEngine;

public static class VehicleUIRenderer
{
	private static bool isInitialized;

	private static GameObject container;
	private static Camera camera;
	private static Material material;
	private static RenderTexture texture;

	public static void UpdateUIImage(VehicleDefinition def, ref Texture2D tex, int color)
	{
		if(!isInitialized) { Initialize(); }

		// A negative index such as -1 selects DefaultColor; otherwise the index picks from
		// ChassisColors.
		VehicleColor col = color >= 0 ? GameplayLibrary.ChassisColors[color] : GameplayLibrary.DefaultColor;
		material.color = col.tintColor;
		// Flip colour is the reflect colour for flip-flop paint and the specular colour for
		// metallic paint; otherwise it matches the tint.
		if (col.isFlipflop) {
			material.SetColor("_FlipColor", col.reflectColor);
		} else if (col.isMetallic) {
			material.SetColor("_FlipColor", col.specularColor);
		} else {
			material.SetColor("_FlipColor", col.tintColor);
		}
		material.mainTexture = def.baseImage;
		material.SetTexture("_TintMask", def.mask);
		material.SetTexture("_FlipMask", (Texture)GameplayLibrary.AssetContainer.GetAsset("flipmask"));
		
		camera.Render();

		// Mipmaps are requested only above quality level 2 here, while the tow overload always
		// requests them.
		if (tex == null) { tex = new Texture2D(512, 512, TextureFormat.ARGB32, (int)QualitySettings.currentLevel > 2); }

		// ReadPixels copies from the active render texture, so the camera's target is made active
		// here and reset afterwards.
		RenderTexture.active = texture;

		tex.ReadPixels(new Rect(0, 0, 512, 512), 0, 0);
		// Apply(true) uploads the pixels and rebuilds mipmaps.
		tex.Apply(true);
		
		RenderTexture.active = null;
	}
	
	public static void UpdateUIImage(TowDefinition def, ref Texture2D tex, int color)
	{
		if(!isInitialized) { Initialize(); }
		
		VehicleColor col = color >= 0 ? GameplayLibrary.ChassisColors[color] : GameplayLibrary.DefaultColor;
		material.color = col.tintColor;
		if (col.isFlipflop) {
			material.SetColor("_FlipColor", col.reflectColor);
		} else if (col.isMetallic) {
			material.SetColor("_FlipColor", col.specularColor);
		} else {
			material.SetColor("_FlipColor", col.tintColor);
		}
		material.mainTexture = def.baseImage;
		material.SetTexture("_TintMask", def.mask);
		material.SetTexture("_FlipMask", (Texture)GameplayLibrary.AssetContainer.GetAsset("flipmask"));
		
		camera.Render();

		if (tex == null) { tex = new Texture2D(512, 512, TextureFormat.ARGB32, true); }

		RenderTexture.active = texture;

		tex.ReadPixels(new Rect(0, 0, 512, 512), 0, 0);
		tex.Apply(true);
		
		RenderTexture.active = null;
	}

	private static void Initialize()
	{
		container = RuntimeUtil.InstantiateFromResource("VehicleRenderer");
		Object.DontDestroyOnLoad(container);

		camera = container.GetComponentInChildren<Camera>();
		texture = camera.targetTexture;
		// sharedMaterial is the material asset itself, so each call's tint persists until the next
		// call.
		material = container.GetComponentInChildren<MeshRenderer>().sharedMaterial;

		// Disabled so the camera renders only on the explicit Render calls.
		camera.enabled = false;
		isInitialized = true;
	}
}
