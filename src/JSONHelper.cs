using System;
using System.Globalization;
using System.Text.Json;

/// <summary>
/// Reads values out of JsonObjects and hands JSON text to System.Text.Json.
/// </summary>
public static class JSONHelper
{
    /// <summary>
    /// The value under the key converted to T (numbers between numeric types, enums from their
    /// name or number), or defaultValue when the object is null, the key is missing or the value
    /// does not convert.
    /// </summary>
    public static T Get<T>(JsonObject data, string key, T defaultValue = default(T))
    {
        object value;
        if (data == null || key == null || !data.TryGetValue(key, out value) || value == null)
            return defaultValue;
        if (value is T)
            return (T)value;
        try
        {
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum)
                return (T)(value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, Convert.ToInt64(value)));
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
        {
        }
        return defaultValue;
    }

    /// <summary>
    /// Reads JSON text: objects become JsonObject, arrays JsonArray, integral numbers long, other
    /// numbers double.
    /// </summary>
    public static object Parse(string json)
    {
        using (var document = JsonDocument.Parse(json))
            return Read(document.RootElement);
    }

    static object Read(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                var obj = new JsonObject();
                foreach (var property in element.EnumerateObject())
                    obj[property.Name] = Read(property.Value);
                return obj;
            case JsonValueKind.Array:
                var array = new JsonArray(element.GetArrayLength());
                foreach (var item in element.EnumerateArray())
                    array.Add(Read(item));
                return array;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                long l;
                return element.TryGetInt64(out l) ? (object)l : element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }

    /// <summary>
    /// The JSON text of a value (a JsonObject, a JsonArray or a plain value).
    /// </summary>
    public static string Write(object value)
    {
        return JsonSerializer.Serialize(value);
    }
}
