using JALNERO.Core.Attributes;
using static JALNERO.Data.MissionData;

namespace JALNERO.Core.DFScript.Missions.Conditions
{
    /// <summary>
    /// Met when one of the mission's timers runs out.
    /// </summary>
    public class TimerCondition : BaseMissionCondition
    {
        [ExposeInEditor, MapsToParameter, EditorFieldName("Timer")]
        public MissionTimerData timer;
    }
}
