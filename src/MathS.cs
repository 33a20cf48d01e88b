using UnityEngine;

/// <summary>
/// Small interpolation helpers. Lerp, Vector3Lerp and ColorLerp clamp t to 0..1;
/// LerpUnclamped goes past the ends.
/// </summary>
public static class MathS
{
    /// <summary>
    /// a + (b - a) * t with t clamped to 0..1.
    /// </summary>
    public static float Lerp(float a, float b, float t)
    {
        return LerpUnclamped(a, b, Clamp01(t));
    }

    /// <summary>
    /// a + (b - a) * t; t below 0 or above 1 extrapolates.
    /// </summary>
    public static float LerpUnclamped(float a, float b, float t)
    {
        return a + (b - a) * t;
    }

    /// <summary>
    /// Component-wise Lerp of two vectors, t clamped to 0..1.
    /// </summary>
    public static Vector3 Vector3Lerp(Vector3 a, Vector3 b, float t)
    {
        t = Clamp01(t);
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    /// <summary>
    /// Component-wise Lerp of two colours (alpha included), t clamped to 0..1.
    /// </summary>
    public static Color ColorLerp(Color a, Color b, float t)
    {
        t = Clamp01(t);
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    static float Clamp01(float t)
    {
        if (t < 0f) return 0f;
        if (t > 1f) return 1f;
        return t;
    }
}
