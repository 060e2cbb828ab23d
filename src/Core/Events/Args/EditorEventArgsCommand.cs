/*
 * Event data that carries one command's DFScriptController.CommandData.
 */
using System;
using JALNERO.Data.DFScript;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsCommand : EventArgs
    {
        public DFScriptController.CommandData commandData { get; set; }
    }
}
