using UnityEngine;

namespace JALNERO.Editors.Unity.Mission
{
    /// <summary>
    /// Scene holder of the reference names the map works on. With runMission set, QuickBoot
    /// leaves starting the mission to the scene.
    /// </summary>
    public class MissionDataHolder : MonoBehaviour
    {
        public string starSystemData = "";
        public string missionData = "";
        public string campaignData = "";
        public bool runMission = false;
    }
}
