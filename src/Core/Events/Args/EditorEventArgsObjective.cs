/*
 * Event data that carries one objective's DFScriptController.ObjectiveData.
 */
using System;
using JALNERO.Data.DFScript;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsObjective : EventArgs
    {
        public DFScriptController.ObjectiveData objectiveData { get; set; }
    }
}
