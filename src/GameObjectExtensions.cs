using UnityEngine;

/// <summary>
/// Extension methods for GameObject.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// Destroys the object with its children at once (not at the end of the frame); a null or
    /// already destroyed object is skipped.
    /// </summary>
    public static void BetterDestroy(this GameObject go)
    {
        if (go == null) return;
        Object.DestroyImmediate(go);
    }
}
