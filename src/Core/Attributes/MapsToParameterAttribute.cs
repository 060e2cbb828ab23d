using System;

namespace JALNERO.Core.Attributes
{
    /// <summary>
    /// The field's value is kept as text in the item's parameterData under the field's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MapsToParameterAttribute : Attribute
    {
    }
}
