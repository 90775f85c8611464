using System;
using System.Collections.Generic;
using Mimenia.SDK;
using UnityEngine;
using Random = UnityEngine.Random;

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

    /// <summary>
    /// The vector with its x and z rounded up; y is kept.
    /// </summary>
    public static Vector3 CeilXZ(this Vector3 v)
    {
        return new Vector3(Mathf.CeilToInt(v.x), v.y, Mathf.CeilToInt(v.z));
    }

    /// <summary>
    /// The mouse position in the camera's viewport coordinates (0..1).
    /// </summary>
    public static Vector3 MouseViewport(Camera camera)
    {
        return camera.ScreenToViewportPoint(Input.mousePosition);
    }

    public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue defaultValue = default(TValue))
    {
        TValue value;
        return dict.TryGetValue(key, out value) ? value : defaultValue;
    }

    /// <summary>
    /// The entry at index, or defaultValue for a missing list or an index out of range.
    /// </summary>
    public static T Get<T>(this IList<T> list, int index, T defaultValue = default(T))
    {
        return list.IsInRange(index) ? list[index] : defaultValue;
    }

    /// <summary>
    /// The entry at index, clamped to the last one; defaultValue for an empty list.
    /// </summary>
    public static T GetClamped<T>(this IList<T> list, int index, T defaultValue)
    {
        return list == null || list.Count == 0 ? defaultValue : list[Math.Clamp(index, 0, list.Count - 1)];
    }

    public static bool IsInRange<T>(this IList<T> list, int index)
    {
        return list != null && index >= 0 && index < list.Count;
    }

    public static int IndexOf<T>(this IList<T> list, T item)
    {
        for (int i = 0; i < list.Count; i++)
            if (Equals(list[i], item))
                return i;
        return -1;
    }

    public static bool Contains<T>(this IList<T> list, T item)
    {
        return list.IndexOf(item) >= 0;
    }

    /// <summary>
    /// The last entry, or defaultValue for an empty list.
    /// </summary>
    public static T Last<T>(this IList<T> list, T defaultValue)
    {
        return list.Count > 0 ? list[list.Count - 1] : defaultValue;
    }

    /// <summary>
    /// The count, 0 for a missing collection.
    /// </summary>
    public static int CountSafe<T>(this ICollection<T> collection)
    {
        return collection == null ? 0 : collection.Count;
    }

    /// <summary>
    /// Null-checked invoke.
    /// </summary>
    public static void Execute(this Action action)
    {
        if (action != null)
            action();
    }

    public static void Execute<T>(this Action<T> action, T arg)
    {
        if (action != null)
            action(arg);
    }
}
