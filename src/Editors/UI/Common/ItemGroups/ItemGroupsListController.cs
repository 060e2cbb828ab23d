/*
 * Shows the item groups of a DFScriptController as rows built from a hidden template, with the add
 * button kept after the last row. Rows and the controller's itemGroups list change together:
 * adding creates the data and then a row, removing drops the row and its data, and init rebuilds
 * every row from the controller.
 */
using JALNERO.Data;
using JALNERO.Data.DFScript;
using JALNERO.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALNERO.Editors.UI.Common.ItemGroups
{
    public class ItemGroupsListController:MonoBehaviour
    {
        public List<ItemGroupsListItem> itemGroupListItems = new List<ItemGroupsListItem>();
        public GameObject itemGroupTemplate;
        public GameObject addItemGroupButton;
        public DFScriptController dfScriptController;

        void Start()
        {
            itemGroupTemplate.SetActive(false);
        }

        /// <summary>
        /// Destroys all existing rows before rebuilding, so calling it again for another script
        /// leaves no stale rows; one row is made per item group, in list order.
        /// </summary>
        public void init(DFScriptController dfScriptController)
        {
            this.dfScriptController = dfScriptController;
            for (int i = 0; i < itemGroupListItems.Count; i++)
            {
                UnityEngine.Object.Destroy(itemGroupListItems[i].gameObject);
            }
            itemGroupListItems.Clear();
            for (int i = 0; i < dfScriptController.itemGroups.Count; i++)
            {
                addItemGroupEditor(dfScriptController.itemGroups[i]);
            }
        }

        public void addItemGroupButtonClick()
        {
            ItemGroupData itgd = new ItemGroupData();
            this.dfScriptController.itemGroups.Add(itgd);
            ItemGroupsListItem ili = addItemGroupEditor(itgd);
            // The new group's editor opens at once, so the empty group can be filled in straight
            // away.
            ili.editButtonClick();
        }

        ItemGroupsListItem addItemGroupEditor(ItemGroupData mi)
        {
            ItemGroupsListItem tf = UIController.createFromTemplate(itemGroupTemplate,true,true).GetComponent<ItemGroupsListItem>();
            tf.init(mi, this);
            itemGroupListItems.Add(tf);
            // Moves the add button after the new row so it stays at the end of the list.
            this.addItemGroupButton.transform.SetAsLastSibling();
            return tf;
        }

        public void removeItemGroup(ItemGroupsListItem itm)
        {
            itemGroupListItems.Remove(itm);
            UnityEngine.Object.Destroy(itm.gameObject);
            dfScriptController.itemGroups.Remove(itm.missionItemGroupData);
        }
    }
}
