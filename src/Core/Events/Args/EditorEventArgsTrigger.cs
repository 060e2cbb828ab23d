/*
 * Event data that carries a trigger's DFScriptController.TriggerData.
 */
using System;
using JALNERO.Data.DFScript;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsTrigger : EventArgs
    {
        public DFScriptController.TriggerData missionTriggerData { get; set; }
    }
}
