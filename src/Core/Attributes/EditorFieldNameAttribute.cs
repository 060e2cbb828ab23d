using System;

namespace JALNERO.Core.Attributes
{
    /// <summary>
    /// Gives the field a display name; such fields make up an item's summary.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EditorFieldNameAttribute : Attribute
    {
        public string fieldName;

        public EditorFieldNameAttribute(string fieldName)
        {
            this.fieldName = fieldName;
        }
    }
}
