using System;

namespace JALNERO.Core.Attributes
{
    /// <summary>
    /// Adds a button to the class's form; pressing it fires EditorFunction with functionInternalName.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EditorFunctionAttribute : Attribute
    {
        public string functionName;
        public string functionInternalName;

        public EditorFunctionAttribute(string functionName, string functionInternalName)
        {
            this.functionName = functionName;
            this.functionInternalName = functionInternalName;
        }
    }
}
