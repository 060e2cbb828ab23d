using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.RewardsList
{
    /// <summary>
    /// Reward row holding a protomatter amount typed into an input field.
    /// </summary>
    public class ProtomatterRewardListItem : BaseRewardListItem
    {
        public InputField protomatterAmount;

        void Start()
        {
            protomatterAmount.onValueChanged.AddListener((string x) => onChange());
        }

        public override void configure()
        {
            base.configure();
            protomatterAmount.text = missionRewardData.value.ToString();
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(rewardsListController.missionData);
        }

        public void onChange()
        {
            // int.Parse throws on empty or non-numeric text, such as a cleared field, and leaves
            // the value unchanged.
            missionRewardData.value = int.Parse(protomatterAmount.text);
            // Writing the text back inside configure raises onValueChanged again; it stops once
            // the text matches.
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
