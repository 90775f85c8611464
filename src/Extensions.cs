using UnityEngine;

/// <summary>
/// Small helpers the game's scripts share.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// The vector with its x and z each scaled by a random factor in [min, max]; y is kept.
    /// </summary>
    public static Vector3 RandomXZ(this Vector3 scale, float min, float max)
    {
        return new Vector3(scale.x * Random.Range(min, max), scale.y, scale.z * Random.Range(min, max));
    }
}
