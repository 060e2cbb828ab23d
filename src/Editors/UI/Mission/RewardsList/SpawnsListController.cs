/*
 * Keeps the mission's item groups and their rows in step. init rebuilds one row per group, adding
 * creates an empty group and its row, and removing drops both.
 */
using JALNERO.Data;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.RewardsList
{
    public class SpawnsListController : MonoBehaviour
    {
        public GameObject spawnTemplate;
        public GameObject addItemGroupButton;

        public List<ItemGroupsListItem> itemGroupListItems = new List<ItemGroupsListItem>();

        public MissionData missionData;

        void Start()
        {
            spawnTemplate.SetActive(false);
        }

        public void init(MissionData missionData)
        {
            this.missionData = missionData;

            // Rows from a previous init are destroyed before rebuilding.
            for (int i = 0; i < itemGroupListItems.Count; i++)
            {
                Destroy(itemGroupListItems[i].gameObject);
            }
            itemGroupListItems.Clear();

            for (int i = 0; i < missionData.itemGroups.Count; i++)
            {
                addSpawnEditor(missionData.itemGroups[i]);
            }
        }

        public void addSpawnButtonClick()
        {
            ItemGroupData igd = new ItemGroupData();

            missionData.itemGroups.Add(igd);
            // The new row's edit action is opened at once, so a freshly added group goes straight
            // to editing.
            addSpawnEditor(igd).editButtonClick();
        }

        private ItemGroupsListItem addSpawnEditor(ItemGroupData mi)
        {
            ItemGroupsListItem e = UIController.createFromTemplate(spawnTemplate).GetComponent<ItemGroupsListItem>();
            e.configure(mi);
            itemGroupListItems.Add(e);

            // Keeps the add button below the last row.
            addItemGroupButton.transform.SetAsLastSibling();

            return e;
        }

        public void removeItemGroup(ItemGroupsListItem itm)
        {
            itemGroupListItems.Remove(itm);
            Destroy(itm.gameObject);
            // The group the row was configured with is removed from the mission data too.
            missionData.itemGroups.Remove(itm.missionItemGroupData);
        }
    }
}
