using System;

namespace JALNERO.Core.Attributes
{
    /// <summary>
    /// Extra display options for a field's control.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EditorFieldOptions : Attribute
    {
        public enum EditorFieldOption
        {
            MultiLine
        }

        public EditorFieldOption[] options;

        public EditorFieldOptions(params EditorFieldOption[] options)
        {
            this.options = options;
        }
    }
}
