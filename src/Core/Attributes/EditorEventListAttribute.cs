using System;

namespace JALNERO.Core.Attributes
{
    /// <summary>
    /// Marks a List of Output field as an event that commands can be wired to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EditorEventListAttribute : Attribute
    {
    }
}
