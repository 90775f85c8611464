using System.Collections.Generic;

/// <summary>
/// A JSON object: keys to values, where a value is a string, a bool, a long (integral numbers),
/// a double (other numbers), a JsonObject, a JsonArray or null. Written values may be any of
/// these or an int or float.
/// </summary>
public class JsonObject : Dictionary<string, object>
{
    /// <summary>
    /// The value under the key converted to T, or defaultValue when the key is missing or its
    /// value does not convert.
    /// </summary>
    public T Get<T>(string key, T defaultValue)
    {
        return JSONHelper.Get(this, key, defaultValue);
    }

    /// <summary>
    /// Reads a JSON text whose root is an object.
    /// </summary>
    public static JsonObject Parse(string json)
    {
        return JSONHelper.Parse(json) as JsonObject;
    }

    /// <summary>
    /// The JSON text of this object.
    /// </summary>
    public override string ToString()
    {
        return JSONHelper.Write(this);
    }
}
