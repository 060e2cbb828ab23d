using System;

namespace JALNERO.Core.Attributes
{
    /// <summary>
    /// Validation reports the field when it is shown and left empty.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ValidationIsRequiredFieldAttribute : Attribute
    {
    }
}
