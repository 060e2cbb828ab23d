/*
 * Edits a reward that unlocks one turret, ship or module blueprint. populateOptions fills the
 * dropdown with every unlockable item of the reward's type after a leading placeholder, and keeps
 * a parallel list so that a dropdown index maps straight to its data object. onChange turns the
 * picked index into the stored prefab name, and configure maps the stored name back to a thumbnail
 * and a dropdown index. init must run populateOptions before configure, because configure looks
 * indices up in that parallel list.
 */
using JALNERO.Core.Common.DropAwards;
using JALNERO.Data;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements.Replacements;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.RewardsList
{
    public class BlueprintRewardListItem : BaseRewardListItem
    {
        public GBDropdown blueprintDropDown;
        public Image thumbnailImage;

        /// <summary>
        /// Parallel to the dropdown options: index 0 is null for the placeholder, and index n is
        /// the object shown as option n.
        /// </summary>
        List<GameDataLootable> optionsToObjects = new List<GameDataLootable>();

        void Start()
        {
            // The lambda ignores the index; onChange reads the dropdown's current value instead.
            blueprintDropDown.onValueChanged.AddListener((int x) => onChange());
        }

        public override void configure()
        {
            base.configure();

            // An empty prefab name means nothing is chosen yet, so the thumbnail is hidden and the
            // placeholder is shown.
            if (missionRewardData.rewardPrefabName == "")
            {
                thumbnailImage.gameObject.SetActive(false);
                blueprintDropDown.value = 0;
            }
            else
            {
                thumbnailImage.gameObject.SetActive(true);

                if (missionRewardData.rewardType == AwardFactory.AwardType.Turret)
                {
                    var a = GameDataGlobal.find<TurretData>(missionRewardData.rewardPrefabName);
                    thumbnailImage.sprite = a.largeIcon;
                    // IndexOf gives -1 when the saved turret is not among the unlockable options.
                    blueprintDropDown.value = optionsToObjects.IndexOf(a);
                }
                else if (missionRewardData.rewardType == AwardFactory.AwardType.Ship)
                {
                    var a = GameDataGlobal.find<ShipData>(missionRewardData.rewardPrefabName);
                    thumbnailImage.sprite = a.renderedSprite;
                    blueprintDropDown.value = optionsToObjects.IndexOf(a);
                }
                else if (missionRewardData.rewardType == AwardFactory.AwardType.Module)
                {
                    var a = GameDataGlobal.find<ModuleData>(missionRewardData.rewardPrefabName);
                    thumbnailImage.sprite = a.icon;
                    blueprintDropDown.value = optionsToObjects.IndexOf(a);
                }
            }
            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(rewardsListController.missionData);
        }

        public void onChange()
        {
            // Index 0 is the placeholder, so choosing it clears the reward.
            if(blueprintDropDown.value == 0)
            {
                missionRewardData.rewardPrefabName = "";
            }
            else if (missionRewardData.rewardType == AwardFactory.AwardType.Turret)
            {
                // The cast matches the type populateOptions loaded for this reward type. For
                // example, with options [null, A, B], value 2 stores B's prefab name.
                var t = (TurretData)optionsToObjects[blueprintDropDown.value];
                missionRewardData.rewardPrefabName = t.prefabName;
            }
            else if (missionRewardData.rewardType == AwardFactory.AwardType.Ship)
            {
                var t = (ShipData)optionsToObjects[blueprintDropDown.value];
                missionRewardData.rewardPrefabName = t.prefabName;
            }
            else if (missionRewardData.rewardType == AwardFactory.AwardType.Module)
            {
                var t = (ModuleData)optionsToObjects[blueprintDropDown.value];
                missionRewardData.rewardPrefabName = t.prefabName;
            }
            // Re-running configure refreshes the thumbnail for the new choice and fires the change
            // event.
            configure();
        }

        public override void init(MissionData.MissionRewardData missionRewardData, RewardsListController rewardsListController)
        {
            this.missionRewardData = missionRewardData;
            this.rewardsListController = rewardsListController;

            // Options must exist before configure so the saved prefab can be found in
            // optionsToObjects.
            populateOptions();
            
            initObjectiveSelector(missionRewardData, rewardsListController);

            configure();
        }

        void populateOptions()
        {
            var options = new List<GameDataLootable>();
            // Only entries flagged canBeUnlocked are offered, in the order the type's list
            // enumerates them.
            if (missionRewardData.rewardType == AwardFactory.AwardType.Turret)
            {
                foreach (var i in TurretData.list)
                {
                    if (i.Value.canBeUnlocked) options.Add(i.Value);
                }
            }
            else if (missionRewardData.rewardType == AwardFactory.AwardType.Ship)
            {
                foreach (var i in ShipData.list)
                {
                    if (i.Value.canBeUnlocked) options.Add(i.Value);
                }
            }
            else if (missionRewardData.rewardType == AwardFactory.AwardType.Module)
            {
                foreach (var i in ModuleData.list)
                {
                    if (i.Value.canBeUnlocked) options.Add(i.Value);
                }
            }

            List<string> newOptions = new List<string>();
            optionsToObjects.Clear();

            // The placeholder goes into both lists at once so their indices stay aligned.
            newOptions.Add("<none selected>");
            optionsToObjects.Add(null);

            for (int i = 0; i < options.Count; i++)
            {
                newOptions.Add(options[i].displayName);
                optionsToObjects.Add(options[i]);
            }
            // Old options are cleared so repeated calls do not append duplicates.
            blueprintDropDown.options.Clear();
            blueprintDropDown.AddOptions(newOptions);
        }
    }
}
