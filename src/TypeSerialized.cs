using System;

/// <summary>
/// A type chosen in the inspector, kept by its name; it converts to the Type, null for an
/// unknown name.
/// </summary>
[Serializable]
public class TypeSerialized
{
    public string typeName = "";

    public static implicit operator Type(TypeSerialized value)
    {
        return Type.GetType(value.typeName);
    }
}
