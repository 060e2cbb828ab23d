/*
 * Edits a reward that grants one specific ship preset. configure makes sure a ship is chosen and
 * shows its image and name. The edit button opens the fleet editor on a one-item list holding the
 * preset. recieveFleetData stores the first returned ship as the new preset and redraws.
 */
using JALNERO.Core.Common.DropAwards;
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.Fleet;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.RewardsList
{
    public class ShipRewardListItem : BaseRewardListItem, IFleetRequester
    {
        public Image thumbnailImage;
        public FleetEditorController fleetEditorController;
        
        public override void configure()
        {
            base.configure();

            // An empty ship name is replaced with the first ship in ShipData.list, so a new reward
            // always shows a ship; First throws if that list is empty.
            if (missionRewardData.shipPresetData.shipPrefabName == "")
            {
                missionRewardData.shipPresetData.shipPrefabName = ShipData.list.First().Value.prefabName;
            }

            thumbnailImage.gameObject.SetActive(true);

            var a = GameDataGlobal.find<ShipData>(missionRewardData.shipPresetData.shipPrefabName);
            thumbnailImage.sprite = a.renderedSprite;

            displayNameText.text = a.displayName;

            Service<EditorEvents>.GetInstance().FireScriptControllerDataChange(rewardsListController.missionData);
        }

        public override void init(MissionData.MissionRewardData missionRewardData, RewardsListController rewardsListController)
        {
            this.missionRewardData = missionRewardData;
            this.rewardsListController = rewardsListController;

            initObjectiveSelector(missionRewardData, rewardsListController);

            configure();
        }
        
        public void fleetEditorButtonClickHandler()
        {
            for(int i=0; i<missionRewardData.shipPresetData.turrets.Count; i++)
            {
                Debug.Log(missionRewardData.shipPresetData.turrets[i].turretPrefabName);
            }
            fleetEditorController.init("Edit ship", this, new List<ShipPresetData>() { missionRewardData.shipPresetData }, false, false, true, true, false, false);
        }

        public void recieveFleetData(ItemGroupData ships)
        {
            // Only the first returned item is kept; the returned group must hold at least one
            // item.
            missionRewardData.shipPresetData = ships.items[0].shipPresetData;

            configure();
        }
    }
}
