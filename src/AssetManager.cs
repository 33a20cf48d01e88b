using UnityEngine;

/// <summary>
/// Loads asset bundles that ship as files beside the game.
/// </summary>
public static class AssetManager
{
    /// <summary>
    /// Starts loading the bundle file at path (relative to BuildManager.ApplicationPath). Yield the
    /// request to wait for it; its assetBundle is null when the file could not be loaded.
    /// </summary>
    public static WWW LoadAssetBundleFromFile(string path)
    {
        return new WWW("file://" + BuildManager.ApplicationPath + path);
    }
}
