using System;

/// <summary>
/// Marks an int field as an id in the given database, for the editor to pick from.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class IdAttribute : Attribute
{
    public IdAttribute(Type database)
    {
    }
}
