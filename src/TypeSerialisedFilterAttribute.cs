using System;

/// <summary>
/// Lets the inspector (not here) offer only subclasses of baseType for a TypeSerialized field.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TypeSerialisedFilterAttribute : Attribute
{
    public TypeSerialisedFilterAttribute(Type baseType, bool flag)
    {
    }
}
