/*
 * When its object awakes, boots the system service and starts a ScriptMission match, unless the
 * game is playing and the scene's MissionDataHolder has runMission set.
 */
using UnityEngine;

using JALNERO.Core.Supervisor;
using JALNERO.Sys;
using JALNERO.Editors.Unity.Mission;

namespace JALNERO.Editors.Unity
{
    public class QuickBoot : MonoBehaviour
    {
        private void Awake()
        {
            MissionDataHolder mdh = FindObjectOfType<MissionDataHolder>();
            // Outside play mode this always boots; in play mode it boots when no holder exists or
            // the holder's runMission is false.
            if (!Application.isPlaying || (Application.isPlaying && (mdh == null || (mdh != null && mdh.runMission == false))))
            {
                SystemService.GetInstance().boot();
                SupervisorService.GetInstance().matchInit(Core.GameType.ScriptMission);
            }
        }
    }
}
