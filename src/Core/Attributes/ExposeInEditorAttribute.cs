using System;

namespace JALNERO.Core.Attributes
{
    /// <summary>
    /// Shows a field in the editor forms. On a class, fieldNames lists the members to show.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public class ExposeInEditorAttribute : Attribute
    {
        public string[] fieldNames;

        public ExposeInEditorAttribute(params string[] fieldNames)
        {
            this.fieldNames = fieldNames;
        }
    }
}
