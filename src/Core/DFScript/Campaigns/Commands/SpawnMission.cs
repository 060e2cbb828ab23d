using JALNERO.Core.Attributes;
using JALNERO.Core.DFScript.Common;
using JALNERO.Core.DFScript.Common.ProxyTypes;
using JALNERO.Data;

namespace JALNERO.Core.DFScript.Campaigns.Commands
{
    /// <summary>
    /// Starts a mission (by refName) in a star system (by refName).
    /// </summary>
    public class SpawnMission : BaseCommand
    {
        [ExposeInEditor, MapsToParameter, ValidationIsRequiredField, EditorFieldName("Mission")]
        public MissionData mission;

        [ExposeInEditor, MapsToParameter, ValidationIsRequiredField, EditorFieldName("Star system")]
        public StarSystemAny starSystem;
    }
}
