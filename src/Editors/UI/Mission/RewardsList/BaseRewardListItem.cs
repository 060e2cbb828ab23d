/*
 * Shared base for one row of the mission rewards list. Each subclass's init stores the reward
 * record and the owning RewardsListController, then calls initObjectiveSelector and configure. The
 * handlers here write toggle and objective changes straight into that record, which is the same
 * object held in the mission's rewards list, and then announce that the mission changed.
 */
using JALNERO.Core;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Mission.Forms;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.RewardsList
{
    public abstract class BaseRewardListItem : MonoBehaviour
    {
        public MissionData.MissionRewardData missionRewardData;
        protected RewardsListController rewardsListController;
        
        public TextMeshProUGUI displayNameText;

        public ObjectiveSelectorController objectiveSelectorController;
        
        public Toggle showRewardBefore;
        
        public abstract void init(MissionData.MissionRewardData missionRewardData, RewardsListController rewardsListController);

        public virtual void configure()
        {
            // Each row's configure calls this first, so the toggle shows the saved flag.
            showRewardBefore.isOn = missionRewardData.showRewardBefore;
        }
        
        /// <summary>
        /// The list controller removes both this row and its reward record from the mission.
        /// </summary>
        public void removeButtonHandler()
        {
            rewardsListController.removeReward(this);
        }

        /// <summary>
        /// Lists the mission's objectives in the selector and selects the one named by the record's
        /// objectiveLink.
        /// </summary>
        public void initObjectiveSelector(MissionData.MissionRewardData missionRewardData, RewardsListController rewardsListController)
        {
            objectiveSelectorController.init("Link to objective", rewardsListController.missionData);
            objectiveSelectorController.setValue(missionRewardData.objectiveLink);
        }

        public void objectiveLinkSetHandler()
        {
            var objectiveSelected = objectiveSelectorController.getValue<DFScriptController.ObjectiveData>();
            // With no selection, an empty link is stored rather than null.
            if(objectiveSelected != null)
            {
                missionRewardData.objectiveLink = objectiveSelected.refName;
            }
            else
            {
                missionRewardData.objectiveLink = "";
            }
            // Editor views that react to script data changes are told the mission changed.
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(rewardsListController.missionData);
        }

        public void showRewardBeforeChangeHandler()
        {
            missionRewardData.showRewardBefore = showRewardBefore.isOn;
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(rewardsListController.missionData);
        }
    }
}
