using System;

namespace JALNERO.Core.Attributes
{
    public enum ShowIfOperation
    {
        Equals,
        NotEquals
    }

    /// <summary>
    /// Shows the field only while the field named by field compares to value; several on one
    /// field pass if any one passes. Values are compared as text (enum names, "True"/"False").
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class EditorShowIfAttribute : Attribute
    {
        public string field;
        public string value;
        public ShowIfOperation operation;
        public bool ignoreCase;
        /// <summary>The result when the other field has no value (null).</summary>
        public bool showIfNull;

        public EditorShowIfAttribute(string field, string value, ShowIfOperation operation, bool ignoreCase, bool showIfNull)
        {
            this.field = field;
            this.value = value;
            this.operation = operation;
            this.ignoreCase = ignoreCase;
            this.showIfNull = showIfNull;
        }

        public bool doOp(string fieldValue)
        {
            if (fieldValue == null)
            {
                return showIfNull;
            }

            bool equal = String.Equals(fieldValue, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
            return operation == ShowIfOperation.Equals ? equal : !equal;
        }
    }
}
