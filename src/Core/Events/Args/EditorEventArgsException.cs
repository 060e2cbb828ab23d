/*
 * Event data that carries an error message together with its exception.
 */
using System;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsException : EventArgs
    {
        public string message { get; set; }
        public Exception e { get; set; }
    }
}
