using UnityEngine;

/// <summary>
/// Interpolations beyond Mathf's.
/// </summary>
public static class Mathfx
{
    /// <summary>
    /// Eases in and out: moves value of the way with the smoothstep curve value² (3 - 2 value), so
    /// 0.5 lands halfway and 0.1 only 2.8% of the way.
    /// </summary>
    public static Vector3 Hermite(Vector3 start, Vector3 end, float value)
    {
        return Vector3.Lerp(start, end, value * value * (3.0f - 2.0f * value));
    }
}
