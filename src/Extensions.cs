using Mimenia.SDK;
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

    /// <summary>
    /// The key's text (Language.Get) with its first letter in capitals.
    /// </summary>
    public static string CapitalLocalize(this string key)
    {
        string text = Language.Get(key);
        return text.Length == 0 ? text : char.ToUpper(text[0]) + text.Substring(1);
    }
}
