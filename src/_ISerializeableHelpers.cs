using System.Collections.Generic;
using Mimenia.SDK.Items;

/// <summary>
/// Writes and reads lists of items through their own Serialize and Deserialize.
/// </summary>
public static class _ISerializeableHelpers
{
    /// <summary>
    /// One JsonObject per item, in order; an empty slot is written as null so slot positions
    /// survive.
    /// </summary>
    public static JsonArray Serialize<T>(IList<T> items) where T : Item
    {
        var array = new JsonArray(items.Count);
        foreach (var item in items)
            array.Add(item != null ? item.Serialize() : null);
        return array;
    }

    /// <summary>
    /// A new T for each JsonObject, read by its Deserialize; a null entry stays an empty slot.
    /// </summary>
    public static T[] Deserialize<T>(JsonArray data) where T : Item, new()
    {
        var result = new T[data.Count];
        for (int i = 0; i < result.Length; i++)
        {
            var json = data[i] as JsonObject;
            if (json == null)
                continue;
            result[i] = new T();
            result[i].Deserialize(json);
        }
        return result;
    }
}
