/*
 * Event data that carries a mission timer's MissionTimerData.
 */
using System;
using JALNERO.Data;

namespace JALNERO.Core.Events.Args
{
    public class EditorEventArgsTimer : EventArgs
    {
        public MissionData.MissionTimerData missionTimerData { get; set; }
    }
}
