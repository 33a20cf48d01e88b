using UnityEngine;

/// <summary>
/// The glow (bloom) image effect on a camera. It only draws; the game switches it on and off with
/// the post-processing settings through enabled.
/// </summary>
[AddComponentMenu("Image Effects/Glow Threshold")]
public class GlowThresholdEffect : MonoBehaviour
{
}
