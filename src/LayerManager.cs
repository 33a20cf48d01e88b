using UnityEngine;

public static class LayerManager 
{
    /// <summary>
    /// Converts the given array of layers to a LayerMask that contains these layers.
    /// </summary>
    /// <param name="layers">The layers to include.</param>
    /// <returns>The LayerMask to use for the given layers.</returns>
    public static LayerMask CreateInclusiveMask(params int[] layers)
    {
        int layerMask = 0;

        foreach (int l in layers)
        {
            // Masking with 0x1F keeps the shift in 0..31, so layer 33 maps to bit 1 rather than
            // shifting out.
            layerMask |= (1 << (l & 0x1F));
        }

        return layerMask;
    }

    /// <summary>
    /// Converts the given array of layers to a LayerMask that contains these layers.
    /// </summary>
    /// <param name="layers">The layers to include.</param>
    /// <returns>The LayerMask to use for the given layers.</returns>
    public static LayerMask CreateInclusiveMask(params Layers[] layers)
    {
        int layerMask = 0;

        foreach (Layers l in layers)
        {
            layerMask |= (1 << ((int)l & 0x1F));
        }

        return layerMask;
    }

    /// <summary>
    /// Converts the given array of layers to a LayerMask that excludes these layers.
    /// </summary>
    /// <param name="layers">The layers to exclude.</param>
    /// <returns>The LayerMask to use for the given layers.</returns>
    public static LayerMask CreateExclusiveMask(params int[] layers)
    {
        int layerMask = 0;

        foreach (int l in layers)
        {
            layerMask |= (1 << (l & 0x1F));
        }

        // The complement sets every other bit, so an empty array gives a mask of all layers.
        return ~layerMask;
    }

    /// <summary>
    /// Converts the given array of layers to a LayerMask that excludes these layers.
    /// </summary>
    /// <param name="layers">The layers to exclude.</param>
    /// <returns>The LayerMask to use for the given layers.</returns>
    public static LayerMask CreateExclusiveMask(params Layers[] layers)
    {
        int layerMask = 0;

        foreach (Layers l in layers)
        {
            layerMask |= (1 << ((int)l & 0x1F));
        }

        return ~layerMask;
    }

    /// <summary>
    /// Applies targetLayer to the given GameObject and its children.
    /// </summary>
    /// <param name="goParent">The parent GameObject</param>
    /// <param name="targetLayer">The target layer to apply</param>
    public static void ApplyLayer(GameObject goParent, Layers targetLayer)
    {
        // Recurses depth-first over every descendant, not only direct children.
        goParent.layer = (int)targetLayer;
        for (int i = 0; i < goParent.transform.GetChildCount(); i++)
        {
            ApplyLayer(goParent.transform.GetChild(i).gameObject, targetLayer);
        }
    }

    /// <summary>
    /// Applies targetTag to the given GameObject and its children.
    /// </summary>
    /// <param name="goParent">The parent GameObject</param>
    /// <param name="stringTag">The target string tag to apply</param>
    public static void ApplyTag(GameObject goParent, string stringTag)
    {
        goParent.tag = stringTag;
        for (int i = 0; i < goParent.transform.GetChildCount(); i++)
        {
            ApplyTag(goParent.transform.GetChild(i).gameObject, stringTag);
        }
    }
}
