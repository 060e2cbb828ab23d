/*
 * Lets the user pick several of a mission's item groups: a dropdown offers the groups not yet
 * chosen, and each chosen group gets a row cloned from a template. init resolves refNames to
 * groups in missionData. After that, the MissionItemGroupDataChange event, a dropdown pick and a
 * row's remove button all run through the same dropdown rebuild and row reconciliation.
 * selectedMissionItemGroups is the state both views are built from, and getValue hands out that
 * list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using JALNERO;
using JALNERO.UI;
using JALNERO.Data;
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements.Replacements;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class ItemGroupSelectorController : BaseFormElement, IMissionItemGroupList
    {
        MissionData missionData;

        public GBDropdown itemGroupsDropDown;
        /// <summary>
        /// Backs dropdown options 1 and up: option i maps to index i - 1, because option 0 is
        /// "&lt;Select&gt;".
        /// </summary>
        List<ItemGroupData> dropDownMissionItemGroups;

        public ItemGroupListItem itemGroupListItemTemplate;
        List<ItemGroupListItem> itemGroupList;
        List<ItemGroupData> selectedMissionItemGroups;

        void Awake()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange += updateItemGroupsListHandler;

            // The template is hidden so it never shows as a row itself; rows are cloned from it in
            // addItemToList.
            itemGroupListItemTemplate.gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange -= updateItemGroupsListHandler;
        }

        public void init(MissionData mission, List<string> selectedMissionItemGroupsStr)
        {
            missionData = mission;
            // The selection and row lists are created only once, so a later init adds to the
            // groups and rows already there rather than starting over.
            if (selectedMissionItemGroups == null)
            {
                selectedMissionItemGroups = new List<ItemGroupData>();
            }
            // Each refName adds every group in mission.itemGroups with that refName; unknown names
            // are skipped.
            for (int i = 0; i < selectedMissionItemGroupsStr.Count; i++)
            {
                for (int j = 0; j < mission.itemGroups.Count; j++)
                {
                    if (mission.itemGroups[j].refName == selectedMissionItemGroupsStr[i])
                    {
                        selectedMissionItemGroups.Add(mission.itemGroups[j]);
                    }
                }
            }

            dropDownMissionItemGroups = new List<ItemGroupData>();
            if (itemGroupList == null)
            {
                itemGroupList = new List<ItemGroupListItem>();
            }
            updateItemGroupsListHandler(null, null);
        }

        public List<ItemGroupData> getValue()
        {
            // The live list is returned, so the caller sees later changes, and any change the
            // caller makes alters the selection.
            return selectedMissionItemGroups;
        }

        public void updateItemGroupsListHandler(object sender, EditorEventArgsItemGroup e)
        {
            // Events that arrive before init are ignored because missionData is still unset.
            if (missionData != null)
            {
                updateItemGroupsDropDownList();
                updateSelectedItemGroupsList();
            }
        }

        public void updateItemGroupsDropDownList()
        {
            List<ItemGroupData> itemGroups = missionData.itemGroups;
            List<string> itemGroupNames = new List<string>();

            itemGroupNames.Add("<Select>");
            dropDownMissionItemGroups.Clear();
            for (int i = 0; i < itemGroups.Count; i++)
            {
                // Only groups not yet chosen are offered: with groups A, B, C and B chosen, the
                // options become "<Select>", A, C.
                if (!selectedMissionItemGroups.Contains(itemGroups[i]))
                {
                    dropDownMissionItemGroups.Add(itemGroups[i]);
                    itemGroupNames.Add(itemGroups[i].displayName);
                }
            }

            itemGroupsDropDown.options.Clear();
            itemGroupsDropDown.AddOptions(itemGroupNames);
            itemGroupsDropDown.value = 0;
        }

        public void updateSelectedItemGroupsList()
        {
            // First drops chosen groups that are no longer in the mission, then collects chosen
            // groups that have no row yet, and finally removes stale rows and adds rows for the
            // new ones.
            List<ItemGroupData> removeSelectedMssionItemGroups = new List<ItemGroupData>();

            for (int i = 0; i < selectedMissionItemGroups.Count; i++)
            {
                if (!missionData.itemGroups.Contains(selectedMissionItemGroups[i]))
                {
                    removeSelectedMssionItemGroups.Add(selectedMissionItemGroups[i]);
                }
            }
            for (int i = 0; i < removeSelectedMssionItemGroups.Count; i++)
            {
                selectedMissionItemGroups.Remove(removeSelectedMssionItemGroups[i]);
            }

            List<ItemGroupData> existingMissionItemGroups = new List<ItemGroupData>();
            for (int i = 0; i < itemGroupList.Count; i++)
            {
                existingMissionItemGroups.Add(itemGroupList[i].missionItemGroup);
            }

            List<ItemGroupData> newMissionItemGroups = new List<ItemGroupData>();
            for (int i = 0; i < selectedMissionItemGroups.Count; i++)
            {
                if (!existingMissionItemGroups.Contains(selectedMissionItemGroups[i]))
                {
                    newMissionItemGroups.Add(selectedMissionItemGroups[i]);
                }
            }

            // A group selected twice has one row; its second removal finds none and is skipped.
            for (int i = 0; i < removeSelectedMssionItemGroups.Count; i++)
            {
                removeMissionItemGroupFromList(removeSelectedMssionItemGroups[i]);
            }
            for (int i = 0; i < newMissionItemGroups.Count; i++)
            {
                addItemToList(newMissionItemGroups[i]);
            }
        }

        public void itemGroupOnSelect()
        {
            int value = itemGroupsDropDown.value;
            // Index 0 is the placeholder and is ignored; with the options above, value 2 picks
            // dropDownMissionItemGroups[1], which is C.
            if (value > 0)
            {
                selectedMissionItemGroups.Add(dropDownMissionItemGroups[value - 1]);
                // Rebuilding the dropdown first removes the chosen group from the options; the
                // reconciliation then adds its row.
                updateItemGroupsDropDownList();
                updateSelectedItemGroupsList();

                fireValueChangedEvent();
            }
        }

        void addItemToList(ItemGroupData missionItemGroup)
        {
            ItemGroupListItem newItemGroupListItem = UIController.createFromTemplate(itemGroupListItemTemplate.gameObject).GetComponent<ItemGroupListItem>();
            itemGroupList.Add(newItemGroupListItem);
            newItemGroupListItem.init(this, missionItemGroup);
        }

        public void removeMissionItemGroupFromList(ItemGroupListItem missionItemGroupItem)
        {
            itemGroupList.Remove(missionItemGroupItem);
            // Removing the group from the selection and rebuilding the dropdown makes it
            // selectable again before the row is destroyed.
            selectedMissionItemGroups.Remove(missionItemGroupItem.missionItemGroup);
            updateItemGroupsDropDownList();
            Destroy(missionItemGroupItem.gameObject);
        }

        public void removeMissionItemGroupFromList(ItemGroupData missionItemGroup)
        {
            ItemGroupListItem missionItemGroupItem = null;
            for (int i = 0; i < itemGroupList.Count; i++)
            {
                // When several rows hold the group, the last one found is removed; when none does,
                // nothing happens.
                if (itemGroupList[i].missionItemGroup == missionItemGroup)
                {
                    missionItemGroupItem = itemGroupList[i];
                }
            }
            if (missionItemGroupItem != null)
            {
                removeMissionItemGroupFromList(missionItemGroupItem);
            }
        }

    }
}
