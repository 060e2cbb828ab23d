/*
 * Event data that carries a DFScriptController and a CommandData; checkSpawns stays true unless
 * the sender sets it false.
 */
using System;
using JALNERO.Data.DFScript;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsScriptControllerData : EventArgs
    {
        public DFScriptController scriptController { get; set; }
        public DFScriptController.CommandData commandData { get; set; }
        public bool checkSpawns = true;
    }
}
