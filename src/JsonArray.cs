using System.Collections.Generic;

/// <summary>
/// A JSON array; its elements are the values a JsonObject holds.
/// </summary>
public class JsonArray : List<object>
{
    public JsonArray()
    {
    }

    public JsonArray(int capacity) : base(capacity)
    {
    }

    public override string ToString()
    {
        return JSONHelper.Write(this);
    }
}
