using System;

namespace Mimenia.SDK.Tools
{
    /// <summary>
    /// Names a variable of the field's formula for the editor: its name, a default and what it is.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class ExpressionArgumentAttribute : Attribute
    {
        public ExpressionArgumentAttribute(string name, double defaultValue, string description)
        {
        }
    }
}
