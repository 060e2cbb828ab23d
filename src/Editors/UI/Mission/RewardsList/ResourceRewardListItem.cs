/*
 * Edits a resource amount reward. configure shows the record's integer value in the field, and
 * onChange saves each edit that parses as an int and then calls configure, which redraws the field
 * and reports the mission change.
 */
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.RewardsList
{
    public class ResourceRewardListItem : BaseRewardListItem
    {
        public InputField resourceAmount;
        
        void Start()
        {
            resourceAmount.onValueChanged.AddListener((string x) => onChange());
        }

        public override void configure()
        {
            base.configure();
            // The field is refilled from the parsed number, so "005" is normalised to "5".
            resourceAmount.text = missionRewardData.value.ToString();
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(rewardsListController.missionData);
        }

        public void onChange()
        {
            // Text that is not yet a number, such as a cleared field or a lone minus sign, is
            // left as typed and the value kept.
            if (!int.TryParse(resourceAmount.text, out int value))
            {
                // Numbers that overflow an int fail the parse too, so the stored value stays as it
                // was.
                return;
            }
            missionRewardData.value = value;
            configure();
        }

        public override void init(MissionData.MissionRewardData missionRewardData, RewardsListController rewardsListController)
        {
            this.missionRewardData = missionRewardData;
            this.rewardsListController = rewardsListController;

            initObjectiveSelector(missionRewardData, rewardsListController);

            configure();
        }
    }
}
