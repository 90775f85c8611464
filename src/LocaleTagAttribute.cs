using System;

/// <summary>
/// Marks a string field that holds a key of the strings file (for Language.Get).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LocaleTagAttribute : Attribute
{
}
