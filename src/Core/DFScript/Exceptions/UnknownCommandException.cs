using System;

namespace JALNERO.Core.DFScript.Exceptions
{
    /// <summary>
    /// A command names a class that does not exist.
    /// </summary>
    public class UnknownCommandException : Exception
    {
        public UnknownCommandException(string message) : base(message)
        {
        }
    }
}
