/*
 * Builds and maintains the rows of the mission rewards editor. Start fills the add-reward dropdown
 * with reward type names. init clears any old rows and creates one row for each entry in
 * missionData.rewards. addRewardButtonClick appends a new record of the chosen type along with its
 * row, and removeReward drops both. Rows share their record objects with missionData.rewards, so
 * edits made in a row are already in the mission data.
 */
using JALNERO.Core.Common.DropAwards;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;
using JALNERO.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.RewardsList
{
    public class RewardsListController : MonoBehaviour
    {
        public GameObject resourceRewardTemplate;
        public GameObject researchRewardTemplate;
        public GameObject protomatterRewardTemplate;
        public GameObject shipRewardTemplate;
        public GameObject blueprintRewardTemplate;
        
        /// <summary>
        /// Live rows, kept parallel to missionData.rewards by init, addRewardEditor and
        /// removeReward.
        /// </summary>
        public List<BaseRewardListItem> rewardListItems = new List<BaseRewardListItem>();
        public GameObject addRewardButtonContainer;
        public MissionData missionData;

        public Dropdown addRewardDropDown;

        void Start()
        {
            resourceRewardTemplate.SetActive(false);
            shipRewardTemplate.SetActive(false);
            blueprintRewardTemplate.SetActive(false);
            
            List<string> options = new List<string>();

            // Every AwardType name except Random becomes an option, in enum order.
            foreach(var rewardName in (AwardFactory.AwardType[])Enum.GetValues(typeof(AwardFactory.AwardType)))
            {
                string rewardNameStr = rewardName.ToString();
                if (rewardNameStr != AwardFactory.AwardType.Random.ToString()) options.Add(rewardNameStr);
            }

            addRewardDropDown.AddOptions(options);
        }

        public void init(MissionData missionData)
        {
            this.missionData = missionData;

            for (int i = 0; i < rewardListItems.Count; i++)
            {
                // Old rows are destroyed first so that re-initialising does not leave stale rows
                // behind.
                Destroy(rewardListItems[i].gameObject);
            }
            rewardListItems.Clear();

            for (int i = 0; i < missionData.rewards.Count; i++)
            {
                addRewardEditor(missionData.rewards[i]);
            }
        }

        public void addRewardButtonClick()
        {
            MissionData.MissionRewardData mr = new MissionData.MissionRewardData();
            // The option text is parsed back to the enum, so it must be the exact enum name; for
            // example, option "Resource" yields AwardType.Resource. Text that is not an enum name
            // makes Enum.Parse throw.
            mr.rewardType = (AwardFactory.AwardType)Enum.Parse(typeof(AwardFactory.AwardType), addRewardDropDown.options[addRewardDropDown.value].text);

            missionData.rewards.Add(mr);
            addRewardEditor(mr);
        }

        private BaseRewardListItem addRewardEditor(MissionData.MissionRewardData mr)
        {
            GameObject template = null;

            switch (mr.rewardType)
            {
                case AwardFactory.AwardType.Turret:
                case AwardFactory.AwardType.Ship:
                case AwardFactory.AwardType.Module:
                    // Turret, ship and module rewards share one row type, which then lists only
                    // items of the record's type.
                    template = blueprintRewardTemplate;
                    break;
                case AwardFactory.AwardType.Resource:
                    template = resourceRewardTemplate;
                    break;
                case AwardFactory.AwardType.Research:
                    template = researchRewardTemplate;
                    break;
                case AwardFactory.AwardType.Protomatter:
                    template = protomatterRewardTemplate;
                    break;
                case AwardFactory.AwardType.SpecificShip:
                    template = shipRewardTemplate;
                    break;
            }

            BaseRewardListItem ce = UIController.createFromTemplate(template).GetComponent<BaseRewardListItem>();
            ce.init(mr, this);
            rewardListItems.Add(ce);

            // Keeps the add button after the newest row.
            addRewardButtonContainer.transform.SetAsLastSibling();

            return ce;
        }

        public void removeReward(BaseRewardListItem itm)
        {
            rewardListItems.Remove(itm);
            Destroy(itm.gameObject);
            // The record is removed from the mission along with the row, and then listeners are
            // told the mission changed.
            missionData.rewards.Remove(itm.missionRewardData);
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(missionData);
        }
    }
}
