/*
 * Event data that pairs a GameData target object with an EditorFunctionAttribute; the sender sets
 * both.
 */
using System;
using JALNERO.Data;
using JALNERO.Core.Attributes;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsFunction : EventArgs
    {
        public GameData targetObject { get; set; }

        public EditorFunctionAttribute attr { get; set; }
    }
}
